/*
 * Lays its child tiles in a row and scrolls them left at ScrollSpeed, moving any tile that passes
 * -1.5 widths to +1.5 widths so the row loops endlessly.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{

    public float ScrollSpeed = 0.2f;

    private Transform[] background;

    private float backgroundWidth;
    public void Start()
    {

        // The result also holds this object's own transform, which both loops skip; the width
        // comes from the first renderer found under it.
        background = GetComponentsInChildren<Transform>();
        // Subtracting 0.02 makes neighbouring tiles overlap slightly.
        backgroundWidth = background[0].gameObject.GetComponentInChildren<Renderer>().bounds.size.x - 0.02f;
        Vector3 pos = Vector3.right * -backgroundWidth * 0.5f;
        for (int i = 0; i < background.Length; i++)
        {
            if (background[i] != this.transform)
            {
                background[i].position = pos;
                pos += Vector3.right * backgroundWidth;
            }
        }
    }
    public void Update()
    {
        for (int i = 0; i < background.Length; i++)
        {
            if (background[i] != this.transform)
            {
                if (background[i].position.x < -backgroundWidth * 1.5)
                {
                    background[i].position = Vector3.right * backgroundWidth * 1.5f;
                }
                background[i].position += Vector3.left * ScrollSpeed * Time.deltaTime;
            }
        }
    }
}
