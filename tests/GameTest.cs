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
		MsgDirector.nStage_count = 0;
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

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
