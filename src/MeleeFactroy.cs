/*
 * While g_Creating is set, adds up time. After ResurrectionTime seconds it plays the gate
 * animation on the first two child factories, so at least two are needed, then clears the flag and
 * timer.
 */
using UnityEngine;

public class MeleeFactroy : Singleton<MeleeFactroy>
{
	Attack_melee_Factroy[] g_Factroy;
	[SerializeField]
	float CountDown;

	public bool g_Creating = false;
	public float ResurrectionTime = 5f;
	private void Start()
	{
		g_Factroy = GetComponentsInChildren<Attack_melee_Factroy>();
	}

	private void Update()
	{
		if (g_Creating)
		{
			CountDown += Time.smoothDeltaTime;
			if (ResurrectionTime <= CountDown)
			{
				print("Enemy Regen complete!");
				Resurrection();
				g_Creating = false;
				CountDown = 0;
			}
		}
	}

	void Resurrection()
	{
		for (int i = 0; i < 2; i++)
		{
			g_Factroy[i].PlayAni();
		}
	}
}
