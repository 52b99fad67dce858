/*
 * Pressure pads that switch Laserbox beams on for LaserTime seconds. Each pad lists the MCube,
 * BatteryHole or Player colliders on it in obj and stays On while any remain. On each entry, the
 * pad counts how many pads in laserTrigger are On. If all of them are, it and every listed pad
 * start their timers. DestroyBox clears everything but players off the pad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LaserTrigger : InitializeBase
{
	public Laserbox[] lasersBox;
	public LaserTrigger[] laserTrigger;
	public bool On;
	public float LaserTime;
	float TempTime;
	public bool IsLaser;
	public bool IsBox;
	public List<GameObject> obj = new List<GameObject>();
	public override void InitializeStart()
	{
		obj.Clear();
		On = false;
		IsLaser = false;
		IsBox = false;
	}
	// 레이저 작동
	public void FireLaser()
	{
		// Stopping first keeps a single timer coroutine per pad; the cleared timer gives it the full
		// LaserTime.
		StopCoroutine("OnLaser");
		TempTime = 0;
		StartCoroutine("OnLaser");
	}

	/// <summary>
	/// Adds Time.smoothDeltaTime each frame. With LaserTime 2 the beams stay on until about two
	/// seconds of smoothed frame time pass. With LaserTime 0 they turn off in the same frame they
	/// turned on.
	/// </summary>
	IEnumerator OnLaser()
	{
		LaserBoxSet(true);
		while (true)
		{
			TempTime += Time.smoothDeltaTime;
			if (LaserTime <= TempTime)
			{
				TempTime = 0;
				LaserBoxSet(false);
				break;
			}
			yield return null;
		}
	}

	// 레이저 상자 설정
	void LaserBoxSet(bool set)
	{
		for (int i = 0; i < lasersBox.Length; i++)
		{
			lasersBox[i].On = set;
		}
	}
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("MCube") || col.CompareTag("BatteryHole")||col.CompareTag("Player"))
		{
			obj.Add(col.gameObject);
			On = true;
			int i = 0;
			for (int j = 0; j < laserTrigger.Length; j++)
			{
				if (laserTrigger[j].On)
				{
					i++;
				}
			}
			// With an empty laserTrigger array, i stays 0 and matches Length, so any qualifying
			// entry fires this pad alone.
			if (laserTrigger.Length == i)
			{
				if (col.CompareTag("MCube") || col.CompareTag("BatteryHole"))
				{
					IsBox = true;
				}
				IsLaser = true;
				FireLaser();

				for (int j = 0; j < laserTrigger.Length; j++)
				{
					laserTrigger[j].IsLaser = true;
					laserTrigger[j].FireLaser();
					// Linked pads get IsBox set whatever entered this pad.
					laserTrigger[j].IsBox = true;
				}
			}
		}
	}
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.CompareTag("MCube") || col.CompareTag("BatteryHole")||col.CompareTag("Player"))
		{
			obj.Remove(col.gameObject);
		}
		if (obj.Count == 0)
		{
			On = false;
		}
	}
	public void DestroyBox()
	{
		IsLaser = false;
		IsBox = false;
		int i = 0;
		// Only Player entries advance i; any other entry is removed at i, so the loop ends once
		// only players remain.
		while (obj.Count != i)
		{
			if (obj[i].CompareTag("Player"))
			{
				i++;
			}
			else
			{
				bool isinit = false;
				for (int j = 0; j < Singleton<GameManager>.Instance.initBaseObjs.Length; j++)
				{
					// Objects listed in initBaseObjs are only deactivated and dropped from the
					// list, while the rest are destroyed; both get an "Effect_PlayerCrush" that is
					// removed after one second.
					if (obj[i] == Singleton<GameManager>.Instance.initBaseObjs[j].gameObject)
					{
						obj[i].SetActive(false);
						isinit = true;
						break;
					}
				}
				GameObject gameob = Instantiate(Singleton<ResourceManager>.Instance.GameObjectSource["Effect_PlayerCrush"], obj[i].transform.position, Quaternion.identity);
				Destroy(gameob, 1.0f);
				if (!isinit)
				{
					Destroy(obj[i]);
					obj.RemoveAt(i);
				}
				else
				{
					obj.RemoveAt(i);
				}
			}
		}
		if (obj.Count == 0)
		{
			On = false;
		}
	}
}
