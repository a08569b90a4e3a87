/*
 * Polls the attached particle system every delaytime seconds and deactivates the game object, not
 * destroys it, once no particles remain alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestory : MonoBehaviour
{
    public float delaytime = 0.5f;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(delaytime); // start with a wait, no need to check alive instantly

            // IsAlive(true) also counts particles in child particle systems.
            if (!GetComponent<ParticleSystem>().IsAlive(true))
            {
                gameObject.SetActive(false);
            }
        }
    }
}
