/*
 * Handles a falling enemy: below the floor line it is removed and any collision destroys it, while
 * a worm or projectile hit either scores or, when too low, costs a heart, and NextStateParts
 * pieces spawn on either outcome.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public List<GameObject> NextStateParts;
    public int Points;
    // Use this for initialization
    public void Start()
    {
        

    }
    // Update is called once per frame
    public void Update()
    {
        if(transform.position.y < LevelManager.Instance.Floor.transform.position.y){
            Destroy(gameObject);
        }
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Worm" || coll.gameObject.tag == "Projectile")
        {
            // The hit counts as a kill only when the hitting object is more than half a unit above
            // the floor; lower hits hurt the player instead.
            if (coll.transform.position.y > LevelManager.Instance.Floor.transform.position.y + 0.5f)
            {
                LevelManager.Instance.AddScore(Points);
                if (NextStateParts == null || NextStateParts.Count == 0)
                {
                    Instantiate(LevelManager.Instance.EnemyDeathPrefab, transform.position, transform.rotation);
                }
                else
                {
                    Explode();

                }
            }
            else
            {
                Instantiate(LevelManager.Instance.ExplosionPrefab, transform.position, transform.rotation);
                AudioSource.PlayClipAtPoint(LevelManager.Instance.Awa, transform.position);
                WormController.Instance.ReplaceToAngryHead();
                Destroy(gameObject);
                LevelManager.Instance.LoseHeart();
                if (NextStateParts != null && NextStateParts.Count > 0)
                {
                    Explode();
                }
            }
        }

        Destroy(gameObject);
    }

    void Explode()
    {
        for (int i = 0; i < NextStateParts.Count; i++)
        {
            // Pieces share this enemy's parent, so the spawner still counts them before completing
            // the level.
            var enemy = Instantiate(NextStateParts[i], new Vector2(transform.position.x, transform.position.y + 1), transform.rotation, transform.parent);
            // Integer division fans the pieces out: i = 0, 1, 2, 3, 4 give x velocities 0, 1, -1,
            // 2, -2, each with upward speed 10.
            enemy.GetComponent<Rigidbody2D>().velocity = new Vector2((i+1)/2 * (i %2 == 0? -1: 1),10);
        }
    }
}
