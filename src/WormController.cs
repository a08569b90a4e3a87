/*
 * Drives the player's worm in one of two modes. In Wave mode a chain of ring rigidbodies between a
 * tail and a head is pulled together by spring-like forces each frame, one ring is highlighted in
 * a timed cycle, and releasing a press kicks a ring past it upward, harder the longer the hold. In
 * Fire mode a gun head sweeps back and forth and each press fires a projectile along its angle.
 */
using System.Collections.Generic;
using UnityEngine;

public class WormController : Simpleton<WormController>
{
    public enum Mode { Wave, Fire }
    public int CurrentAngle { get; private set; }

    public Mode GameMode;
    public GameObject Head1Prefab;
    public GameObject Head2Prefab;

    public GameObject RingPrefab;
    public GameObject TailPrefab;
    public Sprite SelectedWormTexture;
    public int NumRings;
    public float WaveSpeed;
    public float RingsDistnace = 0.7f;
    public float WaveForwardInflunceSpeed;
    public float MinWaveHeight;
    public float MaxWaveForce = 1800;
    public float TimeToPassAllRings = 5;
    float spaceDownTime;
    int preLunchableRing;
    GameObject tail;
    Vector3 headPosition;
    GameObject[] rings;


    List<Rigidbody2D> wormParts;

    GameObject head;
    public GameObject FireWormPrefab;
    public GameObject ProjectilePrefab;
    public int Steps = 100;
    int currentStep;

    // Use this for initialization
    public void Start()
    {
        if (GameMode == Mode.Wave)
        {
            // Both collections must exist before SpawnRings fills them, and the head is placed
            // from the last ring, so this order matters.
            rings = new GameObject[NumRings];

            wormParts = new List<Rigidbody2D>();

            SpawnRings();

            SpawnHeadAndTail();

        }
        else
        {
            head = Instantiate(FireWormPrefab, Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 10)), transform.rotation, transform);
            head.transform.localScale *= 0.5f;
            InvokeRepeating("RotateGun", 0f, 0.01f);
        }
    }

    void SpawnHeadAndTail()
    {
        var tailStart = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, 0.1f, 10));


        tail = Instantiate(TailPrefab, tailStart, transform.rotation, transform);
        tail.GetComponent<SpriteRenderer>().sortingOrder = -1;
        // headPosition is kept as the anchor for the head end and the head height in every later
        // frame.
        headPosition = rings[rings.Length - 1].transform.position + Vector3.up * 0.7f + Vector3.right * (RingsDistnace + 1);
        head = Instantiate(Head1Prefab, headPosition, transform.rotation, transform);
        // Sorting order NumRings draws the head over every ring, as the tail's -1 draws it behind
        // them.
        head.GetComponent<SpriteRenderer>().sortingOrder = NumRings;
    }

    public void ReplaceToAngryHead()
    {
        head.GetComponent<SpriteRenderer>().sprite = Head2Prefab.GetComponent<SpriteRenderer>().sprite;
        Invoke("ReplaceToNormalHead", 1f);
    }

    public void ReplaceToNormalHead()
    {
        head.GetComponent<SpriteRenderer>().sprite = Head1Prefab.GetComponent<SpriteRenderer>().sprite;
    }

    void SpawnRings()
    {
        for (int i = 0; i < NumRings; i++)
        {
            // Ring x runs across the viewport: with RingsDistnace 0.7 and 10 rings, from 0.13 to
            // 0.76.
            var ringStart = Camera.main.ViewportToWorldPoint(new Vector3(0.06f + RingsDistnace * (i + 1) / NumRings, 0.1f, 10));
            rings[i] = Instantiate(RingPrefab, ringStart, transform.rotation, transform);
            rings[i].GetComponent<SpriteRenderer>().sortingOrder = i;
            wormParts.Add(rings[i].GetComponent<Rigidbody2D>());
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (GameMode == Mode.Wave)
        {
            UpdateWave();
        }
        else
        {
            UpdateFire();
        }
    }

    int UpdateLunchableRing()
    {
        rings[preLunchableRing].GetComponent<SpriteRenderer>().sprite = RingPrefab.GetComponent<SpriteRenderer>().sprite;
        // The highlight sweeps all rings once every TimeToPassAllRings seconds: with 10 rings and
        // 5 seconds, time 7.3 gives 10 × 2.3 / 5 = 4.6, so ring 4.
        preLunchableRing = (int) (NumRings * (Time.fixedTime % TimeToPassAllRings) / TimeToPassAllRings);
        rings[preLunchableRing].GetComponent<SpriteRenderer>().sprite = SelectedWormTexture;
        return preLunchableRing;
    }

    void UpdateWave()
    {

        float tailDiff = (tail.transform.position.y - wormParts[0].transform.position.y);
        // The end rings are pulled at twice the link strength, toward the tail's height and toward
        // 2 below the head anchor.
        wormParts[0].AddForce(new Vector2(0, tailDiff * Time.deltaTime * WaveSpeed * 2));

        float headDiff = (headPosition.y - 2 - wormParts[wormParts.Count - 1].transform.position.y);
        wormParts[wormParts.Count - 1].AddForce(new Vector2(0, headDiff * Time.deltaTime * WaveSpeed * 2));

        float sumDiffs = 0;

        for (int i = 1; i < wormParts.Count; i++)
        {
            var diff = (wormParts[i - 1].transform.position.y - wormParts[i].transform.position.y);
            sumDiffs += Mathf.Abs(diff);
            wormParts[i - 1].AddForce(new Vector2(0, -diff * Time.deltaTime * WaveSpeed));
            // Each link pushes its two rings toward equal height; the later ring also gets a kick
            // from the earlier ring's vertical velocity, which carries motion from tail toward
            // head.
            wormParts[i].AddForce(new Vector2(0, diff * Time.deltaTime * WaveSpeed + wormParts[i - 1].velocity.y * WaveForwardInflunceSpeed));
        }
        // Rings are respaced in x from the first one each frame; spacing shrinks as height
        // differences grow: sumDiffs 4 over 10 rings gives 0.32.
        for (int i = 0; i < wormParts.Count; i++)
        {
            wormParts[i].position = new Vector2(wormParts[0].position.x + (0.36f - sumDiffs / wormParts.Count * 0.1f) * i, wormParts[i].position.y);
        }

        head.transform.position = new Vector3(rings[rings.Length - 1].transform.position.x + 0.2f, headPosition.y - 0.8f, head.transform.position.z);


        if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
        {
            spaceDownTime = Time.fixedTime;
        }

        UpdateLunchableRing();
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0))
        {


            StartWave();
        }
    }

    void StartWave()
    {
        // Force grows with hold time, then caps: with MinWaveHeight 0.5, a 0.6 s hold gives 1000 ×
        // 1.1 = 1100 and a 2 s hold gives 2500, limited to MaxWaveForce. The target is three rings
        // past the highlight, clamped to the last ring.
        wormParts[Mathf.Clamp(preLunchableRing + 3, 0, NumRings - 1)].AddForce(Vector2.up * Mathf.Min(MaxWaveForce, 1000 * (MinWaveHeight + Time.fixedTime - spaceDownTime)));
    }

    void RotateGun()
    {
        currentStep = (currentStep + 1) % Steps;
        // The sine runs 0 to 1 and back over Steps ticks, so CurrentAngle sweeps from -45 up to 45
        // degrees and down again.
        float sin = Mathf.Sin(Mathf.PI / Steps * currentStep);
        CurrentAngle = (int)(sin * 90.0f - 45);
        Debug.Log(CurrentAngle);
        head.transform.rotation = Quaternion.AngleAxis(CurrentAngle + 70, Vector3.forward);
    }

    void UpdateFire()
    {

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
        {
            var projectile = Instantiate(ProjectilePrefab, head.transform.position, Quaternion.AngleAxis(CurrentAngle+45, Vector3.forward), transform);
            // The shot travels at CurrentAngle + 90 from the x axis: -45 gives 45 degrees, up and
            // right; 0 straight up; 45 up and left.
            projectile.GetComponent<Rigidbody2D>().AddForce(Quaternion.AngleAxis(CurrentAngle + 90, Vector3.forward) * Vector3.right * 1000);
        }
    }

}
