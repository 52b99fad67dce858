/*
 * A pushable cube that counts as switched once it settles within 0.30 units of a collider tagged
 * Switch. It then plays the SoundManager sound and shows "Squareobj2", and on exit it reverts to
 * "Squareobj". InitializeStart restores its Awake-time position, collider, MoveEngine and sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class MCube : CubeBase
{
	public bool bSwitch;
	public Vector3 v3InitPos;
	public SpriteRenderer Ssprite;
	private List<GameObject> BatteryHoles = new List<GameObject>();
	public override void InitializeStart()
	{
		gameObject.SetActive(true);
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
		Ssprite.sprite = Singleton<ResourceManager>.Instance.Source["Squareobj"];
	}
	void Awake()
	{
		Ssprite = gameObject.GetComponent<SpriteRenderer>();
		v3InitPos = gameObject.transform.position;
		InitSelect();
	}
	void OnTriggerStay2D(Collider2D col)
	{
		float dis = Vector3.Distance(col.transform.position, transform.position);
		// bSwitch makes the sound play once per press although stays fire every physics step.
		if (!bSwitch && col.gameObject.tag == "Switch" && dis <= 0.30f)
		{
			SoundManager.me.UnenableElecHole();
			bSwitch = true;
			Ssprite.sprite = Singleton<ResourceManager>.Instance.Source["Squareobj2"];
		}
	}
	void OnTriggerExit2D(Collider2D col)
	{
		float dis = Vector3.Distance(col.transform.position, transform.position);
		// An exit that still measures 0.30 units or less leaves the cube switched.
		if (bSwitch && col.gameObject.tag == "Switch" && dis > 0.30f)
		{
			bSwitch = false;
			Ssprite.sprite = Singleton<ResourceManager>.Instance.Source["Squareobj"];
		}

	}
}
