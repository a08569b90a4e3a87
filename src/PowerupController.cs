/*
 * A falling heart pickup: removed once it drops within 3 units above the floor, while a worm or
 * projectile hit restores a heart, capped by LevelManager, shows the death effect and removes it;
 * other collisions are ignored.
 */
using UnityEngine;

public class PowerupController : MonoBehaviour
{
    // Use this for initialization
    public void Start()
    {


    }

    // Update is called once per frame
    public void Update()
    {
        if (transform.position.y < LevelManager.Instance.Floor.transform.position.y + 3)
        {
            Destroy(gameObject);
        }
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Worm" || coll.gameObject.tag == "Projectile")
        {
            LevelManager.Instance.InstantiateHeart();
            Instantiate(LevelManager.Instance.EnemyDeathPrefab, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
}
