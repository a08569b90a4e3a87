/*
 * Plays the Nooo clip once, at this object's position, when the scene starts.
 */
using UnityEngine;

public class GameOverManager : MonoBehaviour
{ 
    public AudioClip Nooo;
    public void Start()
    {
        AudioSource.PlayClipAtPoint(Nooo, transform.position);
    }
}
