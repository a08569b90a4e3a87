/*
 * Builds a worm from a row of ring rigidbodies across the bottom of the camera view, plus a tail
 * and a head sprite. Each frame, forces pull neighbouring rings' heights toward each other, so a
 * vertical bump travels along the body. The end rings are pulled toward the tail height and toward
 * a level below the head's spawn height. A highlighted ring sweeps along the body, and releasing
 * space or the mouse pushes a ring near it upward.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WormController2 : Simpleton<WormController>
{

	public float RingsDistnace = 0.7f;
	public GameObject Head1Prefab;
	public GameObject Head2Prefab;
	public GameObject RingPrefab;
	public GameObject TailPrefab;
	public int NumRings = 0;

	private GameObject[] rings;
	private List<Rigidbody2D> WormParts;
	private GameObject tail;
	private GameObject head;

	public float WaveSpeed;
	public float WaveForwardInflunceSpeed;
	public float MinWaveHeight;
	public float MaxWaveForce = 1800;

	float spaceDownTime;

	Vector3 headPosition;

	public float TimeToPassAllRings = 3;
	public Color32 LuncableRingColor = new Color32(255, 25, 255, 255);
	int preLunchableRing;
	public int UpdateLunchableRing()
	{
		// The previous highlight is reset to white before the new ring is picked, so only one ring
		// stays coloured.
		rings[preLunchableRing].GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
		// The result is always in 0..NumRings-1; with NumRings 10, TimeToPassAllRings 3 and
		// fixedTime 4.5, (4.5 % 3) is 1.5 and 10 * 1.5 / 3 gives ring 5.
		preLunchableRing = (int)(NumRings * (Time.fixedTime % TimeToPassAllRings) / TimeToPassAllRings);
		rings[preLunchableRing].GetComponent<SpriteRenderer>().color = this.LuncableRingColor;

		return preLunchableRing;
	}

	public void Awake()
	{
		rings = new GameObject[NumRings];
		WormParts = new List<Rigidbody2D>();
	}

	// Use this for initialization
	public void Start()
	{
		SpawnRings();
		SpawnHeadAndTail();
	}

	private void SpawnHeadAndTail()
	{
		var tailStart = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, 0.1f, 10));

		tail = Instantiate(TailPrefab, tailStart, transform.rotation, transform);
		tail.GetComponent<SpriteRenderer>().sortingOrder = -1;

		// The head is placed from the last ring, so SpawnRings must run first, as Start does.
		headPosition = rings[rings.Length - 1].transform.position + Vector3.up * .7f + Vector3.right * (RingsDistnace + 1);
		head = Instantiate(Head1Prefab, headPosition, transform.rotation, transform);
		head.GetComponent<SpriteRenderer>().sortingOrder = NumRings;
	}

	public void ReplaceToAngryHead()
	{
		head.GetComponent<SpriteRenderer>().sprite = Head2Prefab.GetComponent<SpriteRenderer>().sprite;
		// The angry sprite is swapped back to the normal one after one second.
		Invoke("ReplaceToNormalHead", 1);
	}

	public void ReplaceToNormalHead()
	{
		head.GetComponent<SpriteRenderer>().sprite = Head1Prefab.GetComponent<SpriteRenderer>().sprite;
	}

	private void SpawnRings()
	{
		for (int i = 0; i < NumRings; i++)
		{
			// Viewport x runs from just past 0.06 up to 0.06 + RingsDistnace, which is 0.76 with
			// the default.
			var ringStart = Camera.main.ViewportToWorldPoint(new Vector3(.06f + RingsDistnace * (i+1) / (NumRings ), .1f, 10));

			rings[i] = Instantiate(RingPrefab, ringStart, transform.rotation, transform);
			rings[i].GetComponent<SpriteRenderer>().sortingOrder = i;

			WormParts.Add(rings[i].GetComponent<Rigidbody2D>());
		}
	}

	// Update is called once per frame
	public void Update()
	{
		// Indexes 6 and 7 require at least eight rings.
		if(WormParts[6].velocity.y < 0)
		{
			if(WormParts[7].velocity.y > 0)
			{
				WormParts[6].AddForce(Vector2.up * 17 );
			}
		}

		var tailDiff = tail.transform.position.y - WormParts[0].transform.position.y;
		WormParts[0].AddForce(new Vector2(0, tailDiff * Time.deltaTime * WaveSpeed * 2));

		var headDiff = headPosition.y - 2 - WormParts[WormParts.Count - 1].transform.position.y;
		WormParts[WormParts.Count - 1].AddForce(new Vector2(0, headDiff * Time.deltaTime * WaveSpeed * 2));

		var sumDiffs = 0f;
		for (int i = 1; i < WormParts.Count; i++)
		{
			var prevPart = WormParts[i - 1];
			var currentPart = WormParts[i];


			var diff = (prevPart.transform.position.y - currentPart.transform.position.y);
			sumDiffs += Mathf.Abs(diff);
			// Each pair gets equal and opposite forces, and the current ring also takes the
			// previous ring's velocity, carrying motion toward the head.
			prevPart.AddForce(new Vector2(0, -diff * Time.deltaTime * WaveSpeed));
			currentPart.AddForce(new Vector2(0, diff * Time.deltaTime * WaveSpeed + prevPart.velocity.y * WaveForwardInflunceSpeed));
		}

		//joint to screen
		for (int i = 0; i < WormParts.Count; i++)
		{
			var currentPart = WormParts[i];

			// Spacing shrinks as the body bends: a sumDiffs of 2 over 10 parts gives 0.36 - 0.02 =
			// 0.34.
			currentPart.position = new Vector2(
				WormParts[0].position.x + (.36f - sumDiffs/WormParts.Count * 0.1f) * i,
				currentPart.position.y);
		}

		head.transform.position = rings[rings.Length - 1].transform.position + Vector3.up * 1 + Vector3.right * (RingsDistnace + 1);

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
		// The force is 1000 times (MinWaveHeight plus seconds held), capped at MaxWaveForce; for
		// 0.2 and 0.5 s this gives 700. The index is clamped to the last ring.
		WormParts[Mathf.Clamp(preLunchableRing + 3, 0, NumRings - 1)].AddForce(Vector2.up * Mathf.Min(this.MaxWaveForce, 1000 * (MinWaveHeight + Time.fixedTime - spaceDownTime)));
	}

}
