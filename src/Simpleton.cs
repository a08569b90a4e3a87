/*
 * Gives a component type a static Instance found by scene search on first use, then cached until
 * it compares null.
 */
using UnityEngine;

public abstract class Simpleton<T> : MonoBehaviour where T: MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
