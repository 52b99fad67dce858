/*
 * A collectible that adds one to GameManager.me.HiddenItems and deactivates itself when a Player
 * touches it; InitializeStart shows it again.
 */
using UnityEngine;

public class HiddenItems : InitializeBase
{
	public Vector3 v3InitPos;

	void Awake()
	{
	}
	public override void InitializeStart()
	{
		v3InitPos = gameObject.transform.position;
		gameObject.SetActive(true);
		gameObject.transform.position = v3InitPos;
	}
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.tag == "Player")
		{
			GameManager.me.HiddenItems++;
			gameObject.SetActive(false);
		}
	}
}
