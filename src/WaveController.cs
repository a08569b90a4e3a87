/*
 * Shows a row of rings along the bottom of the screen whose heights follow a sample array shifted
 * one slot every 0.01 seconds; a press or click writes a half-sine pulse into its start. Heights
 * are in viewport units, so MaxHeight is a fraction of the screen height.
 */
using UnityEngine;

public class WaveController : MonoBehaviour
{
    public GameObject RingPrefab;
    public int NumRings;
    public int TotalPoints;
    public int WaveLength;
    public float MaxHeight;
    float[] wave;
    GameObject[] rings;



    // Use this for initialization
    public void Start()
    {
        InitializeWave();
        InvokeRepeating("UpdateWave", 0, 0.01f);

    }
    // Update is called once per frame
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
        {
            CreateWave();
        }
    }

    void InitializeWave()
    {
        wave = new float[TotalPoints];
        for (int i = 0; i < wave.Length; i++)
        {
            wave[i] = 0;
        }

        rings = new GameObject[NumRings];

        for (int i = 0; i < NumRings; i++)
        {
            rings[i] = Instantiate(RingPrefab, transform);
            rings[i].GetComponent<SpriteRenderer>().sortingOrder = i;
        }
    }

    void CreateWave()
    {
        // A new pulse waits until the previous one has shifted WaveLength-1 slots, when its zero
        // leading sample reaches this index.
        if (wave[WaveLength - 1] > 0)
        {
            return;
        }
        float step = Mathf.PI / WaveLength;
        float angle = 0;
        for (int i = 0; i < WaveLength; i++)
        {
            wave[i] = Mathf.Sin(angle) * MaxHeight;
            angle += step;
        }
    }

    void UpdateWave()
    {
        for (int i = TotalPoints - 1; i > 0; i--)
        {
            wave[i] = wave[i - 1];
            if (i > TotalPoints - WaveLength / 2)
            {
                // Near the end the pulse is flattened: with TotalPoints 100 and WaveLength 20,
                // slots 91 to 99 are capped from about 0.99 down to 0.16 of MaxHeight.
                float cap = Mathf.Sin((i - TotalPoints - WaveLength) * Mathf.PI / WaveLength) * MaxHeight;
                wave[i] = Mathf.Min(wave[i], cap);
            }
        }


        wave[0] = 0;
        for (int i = 0; i < NumRings; i++)
        {
            float x = 0.09f + 0.677f * i / NumRings;
            float y = 0.06f + wave[i * TotalPoints / NumRings];
            float z = Mathf.Abs(Camera.main.transform.position.z);
            rings[i].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(x, y, z));
        }

    }
}
