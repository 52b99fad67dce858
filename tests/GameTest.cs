using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a fresh world of the engine stand-in, with the build's scenes registered and
/// the game's static state back at its start.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
		Scenes.RegisterAll();
		GameManager.GM = GameMode.SINGLE;
		Player.bPlayable = true;
		Gunner.Goal_On = false;
		Collector.Goal_On = false;
		CameraScript.CameraToPlayerActive = true;
	}

	protected static readonly string Key = SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY;
	protected static string SaveFile => Path.Combine(Application.persistentDataPath, PlatformSaveUtil.localSaveFileList[0]);

	public void Dispose() => Assert.Empty(Host.Exceptions);

	/// <summary>Loads a scene as the host does and runs its first frame.</summary>
	protected static void Load(int buildIndex)
	{
		Host.LoadScene(buildIndex);
		Host.Step();
	}

	/// <summary>Loads a stage (1vs1 for the multi scene) with extra objects built into it, and runs it to Play.</summary>
	protected static void Play(int scene = 3, Action build = null)
	{
		if (scene == Scenes.Multi) GameManager.GM = GameMode.MULTI1vs1;
		Host.LoadScene(scene);
		if (build != null) Host.Build(build);
		for (int i = 0; i < 400 && GameManager.me.GS != GameState.Play; i++) Host.Step();
		Assert.Equal(GameState.Play, GameManager.me.GS);
	}

	/// <summary>Holds team 1's axes for a while, then lets go.</summary>
	protected static void Move(float h, float v, float secs)
	{
		Input.SetAxis("P1_Horizontal", h);
		Input.SetAxis("P1_Vertical", v);
		Host.Run(secs);
		Input.SetAxis("P1_Horizontal", 0);
		Input.SetAxis("P1_Vertical", 0);
	}

	/// <summary>Pulls team 1's trigger fully for one frame.</summary>
	protected static void Fire()
	{
		Input.SetAxis("P1_Fire", 1);
		Host.Step();
		Input.SetAxis("P1_Fire", 0);
	}

	protected static Bullet Shoot(string tag, Direction d, float x, float y) =>
		UnityEngine.Object.Instantiate(Scenes.BulletPrefab(tag, d), new Vector3(x, y, 0), Quaternion.identity).GetComponent<Bullet>();

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
