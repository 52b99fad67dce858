/*
 * While On, this laser emitter casts a 2D ray from its LaserStartPos child in Laser_direction,
 * skipping the Laser layer. It stretches LaserLine and places tower_energy_Fx at the first hit.
 * The object hit decides the side effect: an MB218 takes damage, a Player without PowerFull dies,
 * and a BatteryHole struck near its centre gets TakeLaser set. Each hole it powers is kept in
 * BatteryHoles so the flag can be cleared on the next frame or when the beam goes off.
 */
using UnityEngine;
using System.Collections.Generic;

public class Laserbox : InitializeBase
{
	public Vector3 v3InitPos;
	// 레이저 구현

	public Transform tower_energy_Fx;
	public Direction Laser_direction;
	public Transform LaserStartPos;
	public Transform LaserLine;
	public bool On = true;
	public SpriteRenderer Ssprite;

	private List<GameObject> BatteryHoles = new List<GameObject>();

	public override void InitializeStart()
	{
		// Found by child name on each initialization; Update uses it every frame while On.
		LaserStartPos = transform.Find("LaserStartPos");
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		gameObject.GetComponent<BoxCollider2D>().enabled = true;
		if (gameObject.GetComponent<MoveEngine>() != null)
		{
			gameObject.GetComponent<MoveEngine>().enabled = true;
		}
		gameObject.transform.position = v3InitPos;
	
	}
	void Awake()
	{
		Ssprite = gameObject.GetComponent<SpriteRenderer>();
		// Records the scene position before anything moves, so InitializeStart can return the box
		// there.
		v3InitPos = gameObject.transform.position;
	}
	public void Update()
	{
		if (On)
		{
			LaserLine.gameObject.SetActive(true);
			tower_energy_Fx.gameObject.SetActive(true);
			// Down stays the default for any direction outside the four cases.
			Vector2 dire = Vector2.down;
			switch (Laser_direction)
			{
				case Direction.DOWN:
					dire = Vector2.down;
					break;
				case Direction.LEFT:
					dire = Vector2.left;
					break;
				case Direction.RIGHT:
					dire = Vector2.right;
					break;
				case Direction.UP:
					dire = Vector2.up;
					break;
			}

			// Shifting 1 by the layer index and then inverting the bits gives a mask that hits
			// every layer except "Laser".
			int layerMask = 1 << LayerMask.NameToLayer("Laser");
			layerMask = ~layerMask;
	
			Ray2D ray = new Ray2D(LaserStartPos.position, dire);
			RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, layerMask);
			// With no hit, the beam keeps last frame's length and effect position, and held holes
			// stay powered.
			if (hit.collider != null)
			{
				if (GameObject.FindGameObjectWithTag("MB218") && hit.collider.CompareTag("MB218"))
				{
					hit.collider.GetComponent<MB218>().Damaged(1, true);
				}

				if (hit.collider.CompareTag("Player")  && !GameManager.me.PowerFull)
				{
					hit.collider.GetComponent<Player>().Playerdie();
					// Returning here skips the hole update and resizing for this frame.
					return;
				}
				// Last frame's holes are unpowered before re-marking, so a hole keeps TakeLaser
				// only while the beam still strikes it.
				foreach (GameObject obj in BatteryHoles)
				{
					obj.GetComponent<BatteryHole>().TakeLaser = false;
				}
				BatteryHoles.Clear();

				if (hit.collider.GetComponent<BatteryHole>())
				{
					// Only the x offset is tested. A hole at x 3.0 accepts a hit at 2.85 but not
					// at 3.25.
					if (((hit.collider.transform.position.x - 0.2f < hit.point.x) && (hit.collider.transform.position.x + 0.2f > hit.point.x)))
					{
						hit.collider.GetComponent<BatteryHole>().TakeLaser = true;
						BatteryHoles.Add(hit.collider.transform.gameObject);
					}
				}
				Vector3 v3ini = LaserStartPos.position;
				Vector3 v3 = LaserLine.localScale;
				float size = 0.2f;
				if (Laser_direction == Direction.DOWN)
				{
					// Beam length times 0.2 becomes the x scale; a hit 5 units away gives scale
					// 1.0. Every direction measures to hit.point.
					float y = Vector2.Distance(v3ini, hit.point) * size;
					v3.x = y;
					LaserLine.localScale = v3;

					Vector3 loc = hit.point;
					// The effect sits one unit past the hit point along the beam.
					loc.y -= 1;
					tower_energy_Fx.position = loc;
				}
				else if (Laser_direction == Direction.UP)
				{
					float y = Vector2.Distance(v3ini, hit.point) * size;
					v3.x = y;
					LaserLine.localScale = v3;

					Vector3 loc = hit.point;
					loc.y += 1;
					tower_energy_Fx.position = loc;
				}
				else if (Laser_direction == Direction.LEFT)
				{
					float x = Vector2.Distance(v3ini, hit.point) * size;
					v3.x = x;
					LaserLine.localScale = v3;

					Vector3 loc = hit.point;
					loc.x -= 1;
					tower_energy_Fx.position = loc;
				}
				else if (Laser_direction == Direction.RIGHT)
				{
					float x = Vector2.Distance(v3ini, hit.point) * size;
					v3.x = x;
					LaserLine.localScale = v3;

					Vector3 loc = hit.point;
					loc.x += 1;
					tower_energy_Fx.position = loc;
				}
			}
		}
		else
		{
			LaserLine.gameObject.SetActive(false);
			tower_energy_Fx.gameObject.SetActive(false);
			// A switched-off beam powers no hole.
			foreach (GameObject obj in BatteryHoles)
			{
				obj.GetComponent<BatteryHole>().TakeLaser = false;
			}
			BatteryHoles.Clear();
		}
	}
}
