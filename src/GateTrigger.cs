/*
 * Drives either a pressure button or a gate, depending on TriggerType. For ButtonTriggers, the
 * object's children are its wiring visuals. A collider resting within 0.30 units dims the
 * "BatteryLine" sprites and hides the other children and TriggerObj. The same object leaving
 * restores them. For the other types, InitializeStart plays "gate_close" on a child Animation.
 * Update then runs only in GameState.Play: it opens the gate once ConnectObject goes inactive
 * (EnemyKillTriggers) or makes it follow the connected BatteryHole's TakeLaser flag
 * (LaserTriggers). All gate motion goes through GateOpen.
 */
using UnityEngine;
using System.Collections.Generic;

public enum Triggers { ButtonTriggers, LaserTriggers, EnemyKillTriggers, BossTirigger, CommonButton }

public class GateTrigger : InitializeBase
{
	/// <summary>
	/// Becomes true when GateOpen starts the "gate" clip and false when it starts "gate_close";
	/// GateOpen reads it to ignore requests for the state the gate already has.
	/// </summary>
	public bool bOpenGate;

	public List<GameObject> LightningTriggerChilds = new List<GameObject>();
	public Triggers TriggerType;
	public GameObject ConnectObject;
	public GameObject TriggerObj;
	/// <summary>
	/// Holds at most one object, the one pressing the button, because a press is only accepted
	/// while this list is empty.
	/// </summary>
	List<GameObject> Listcubeonbutton = new List<GameObject>();
	Color batteryLineColor;
	/// <summary>
	/// True while the wiring is dimmed. It blocks a second press and makes the laser pad's sound
	/// and sprite swap happen once.
	/// </summary>
	bool bElecDisable;
	public Animation gate_ani;
	public override void InitializeStart()
	{
		switch (TriggerType)
		{
			case Triggers.ButtonTriggers:
			// Cleared before refilling so a second initialization does not list each child twice.
			LightningTriggerChilds.Clear();
			for (int i = 0; i < this.transform.childCount; i++)
			{
				LightningTriggerChilds.Add(transform.GetChild(i).gameObject);
			}
			for (int i = 0; i < LightningTriggerChilds.Count; i++)
			{
				SpriteRenderer sprite = LightningTriggerChilds[i].GetComponent<SpriteRenderer>();
				// Battery lines turn green while other children are only re-enabled; this split is
				// the same as in the press and release handlers.
				if (sprite != null && sprite.sprite.name == "BatteryLine")
				{
					sprite.color = Color.green;
				}
				LightningTriggerChilds[i].SetActive(true);
			}
			
			if (TriggerObj != null)
			{
				TriggerObj.SetActive(true);
			}
			bElecDisable = false;
			Listcubeonbutton.Clear();
			break;
			case Triggers.LaserTriggers:
			if (gameObject.name == "LaserTriggers")
			{
				for (int i = 0; i < this.transform.childCount; i++)
				{
					LightningTriggerChilds.Add(transform.GetChild(i).gameObject);
					SpriteRenderer sprite = transform.GetChild(i).GetComponent<SpriteRenderer>();
					if (sprite != null && sprite.sprite.name == "BatteryLine")
					{
						batteryLineColor = Color.green;
					}

				}
			}
			bOpenGate = false;
			// The Animation must be found among the children, since Play is called on it
			// immediately.
			gate_ani = GetComponentInChildren<Animation>();
			gate_ani.Play("gate_close");
			break;
			case Triggers.EnemyKillTriggers:
			case Triggers.BossTirigger:
			case Triggers.CommonButton:
			bOpenGate = false;
			gate_ani = GetComponentInChildren<Animation>();
			gate_ani.Play("gate_close");
			break;

		}
	}
	/// <summary>
	/// Each open or close request passes two checks. It returns early if bOpenGate already matches.
	/// It is also dropped without changing bOpenGate while any clip is still playing, so Update
	/// retries it on the next frame. For ButtonTriggers nothing ever plays.
	/// </summary>
	public void GateOpen(bool open)
	{
		if (open)
		{
			if (bOpenGate)
				return;

			if (TriggerType != Triggers.ButtonTriggers)
			{
				if (!GetComponentInChildren<Animation>().isPlaying)
				{
					GetComponentInChildren<Animation>().Play("gate");
					bOpenGate = true;
				}
			}
		}
		else
		{
			if (!bOpenGate)
				return;
			if (TriggerType != Triggers.ButtonTriggers)
			{
				if (!GetComponentInChildren<Animation>().isPlaying)
				{
					GetComponentInChildren<Animation>().Play("gate_close");
					bOpenGate = false;
				}
			}
		}
	}
	/// <summary>
	/// Mirrors the BatteryHole on ConnectObject each frame: TakeLaser true opens the gate, false
	/// closes it. ConnectObject must carry a BatteryHole.
	/// </summary>
	public void LaserTriggers()
	{
		if (ConnectObject != null)
		{
			if (ConnectObject.GetComponent<BatteryHole>().TakeLaser)
			{
				GateOpen(true);
			}
			else
			{
				GateOpen(false);
			}
		}
	}
	public void Update()
	{
		if (GameManager.me.GS == GameState.Play)
		{
			switch (TriggerType)
			{
				case Triggers.BossTirigger:
				break;
				case Triggers.EnemyKillTriggers:
				if (ConnectObject != null)
				{
					// The gate opens once ConnectObject is deactivated and is never closed from
					// here.
					if (!ConnectObject.activeSelf)
					{
						GateOpen(true);
					}
				}
				break;
				case Triggers.LaserTriggers:
				LaserTriggers();
				break;
				case Triggers.ButtonTriggers:
				break;
				default:
				Debug.Log("트리거 구현중");
				break;
			}
		}
	}
	void OnTriggerStay2D(Collider2D col)
	{
		switch (TriggerType)
		{
			case Triggers.ButtonTriggers:
			// Compares centre distances, so a cube 0.25 units away presses the button and one 0.35
			// away does not yet. Because this runs on every stay, a cube that slides closer
			// presses it later. Any collider counts, whatever its tag.
			float dis = Vector3.Distance(col.transform.position, transform.position);
			if (Listcubeonbutton.Count <= 0 && dis <= 0.30f && !bElecDisable)
			{
				Listcubeonbutton.Add(col.gameObject);

				if (TriggerObj != null)
				{
					TriggerObj.SetActive(false);
				}

				for (int i = 0; i < LightningTriggerChilds.Count; i++)
				{
					SpriteRenderer sprite = LightningTriggerChilds[i].GetComponent<SpriteRenderer>();
					if (sprite != null && sprite.sprite.name == "BatteryLine")
					{
						// A semi-transparent dark grey marks the line as unpowered.
						sprite.color = new Color(0.3f, 0.3f, 0.3f, 0.8f);
					}
					else
					{
						// Children that are not battery lines are hidden outright.
						LightningTriggerChilds[i].SetActive(false);
					}
				}
				bElecDisable = true;
			}
			break;
			case Triggers.LaserTriggers:
			// Only colliders tagged MCube press the laser pad.
			if (col.gameObject.tag == "MCube")
			{
				dis = Vector3.Distance(col.transform.position, transform.position);
				if (dis <= 0.30f)
				{

					if (TriggerObj != null)
					{
						TriggerObj.SetActive(false);
					}

					SpriteRenderer sprite = col.gameObject.GetComponent<SpriteRenderer>();
					for (int i = 0; i < LightningTriggerChilds.Count; i++)
					{
						SpriteRenderer tempSprite = LightningTriggerChilds[i].GetComponent<SpriteRenderer>();
						if (tempSprite != null && tempSprite.sprite.name == "BatteryLine")
						{
							tempSprite.color = new Color(0.3f, 0.3f, 0.3f, 0.8f);
						}
						else
						{
							LightningTriggerChilds[i].SetActive(false);
						}
					}
					// The dimming above repeats on every stay, but the sound and the cube's
					// "Squareobj2" sprite happen only on the first press.
					if (!bElecDisable)
					{
						SoundManager.me.UnenableElecHole();
						sprite.sprite = Singleton<ResourceManager>.Instance.Source["Squareobj2"];
					}
					bElecDisable = true;
				}
			}
			break;
		}
	}
	/// <summary>
	/// Only the object recorded in Listcubeonbutton undoes a press. It restores the wiring and sets
	/// that object's sprite to "Squareobj".
	/// </summary>
	void OnTriggerExit2D(Collider2D col)
	{
		switch (TriggerType)
		{
			case Triggers.ButtonTriggers:
			if (bElecDisable)
			{
				for (int i = 0; i < Listcubeonbutton.Count; i++)
				{
					if (Listcubeonbutton[i] == col.gameObject)
					{
						for (int j = 0; j < LightningTriggerChilds.Count; j++)
						{
							SpriteRenderer sprite = LightningTriggerChilds[j].GetComponent<SpriteRenderer>();
							if (sprite != null && sprite.sprite.name == "BatteryLine")
							{
								sprite.color = Color.green;
							}
							else
							{
								LightningTriggerChilds[j].SetActive(true);
							}
						}
						if (TriggerObj != null)
						{
							TriggerObj.SetActive(true);
						}
						bElecDisable = false;

						SpriteRenderer tempSprite = col.gameObject.GetComponent<SpriteRenderer>();
						tempSprite.sprite = Singleton<ResourceManager>.Instance.Source["Squareobj"];
						Listcubeonbutton.Clear();
						// Leaves the search as soon as the pressing object is matched, since the
						// list has just been cleared.
						break;
					}
				}
			}
			break;
			// Leaving a laser pad changes nothing, so its wiring stays dimmed once pressed.
			case Triggers.LaserTriggers:
			break;
		}
	}
}
