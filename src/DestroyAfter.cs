/*
 * Destroys its own game object Seconds seconds after Start, through a named Invoke.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour {
    public int Seconds;

	// Use this for initialization
	public void Start () {
        Invoke("Destroy", Seconds);

	}

    void Destroy()
    {
        Destroy(gameObject);
    }

}
