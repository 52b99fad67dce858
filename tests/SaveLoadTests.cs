/*
 * Checks SaveLoadManager: a round trip of the stored level between PlayerPrefs and the save file,
 * refusal of a foreign file, a missing file logged without error, deletion followed by a main-menu
 * reload, and Clamp's bounds.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveLoadTests : GameTest
{
	[Fact]
	public void SavedLevelComesBackIntoPlayerPrefs()
	{
		PlayerPrefs.SetInt(Key, 7);
		SaveLoadManager.Save(SaveLoadManager.SaveReason.Quit);
		PlayerPrefs.DeleteAll();

		SaveLoadManager.Load();

		Assert.Equal(7, PlayerPrefs.GetInt(Key));
		Assert.Contains("Load lastlevel = 7", Host.Logs);
	}

	[Fact]
	public void ForeignTypeIsRefusedAndMissingFileIsOnlyLogged()
	{
		// A BinaryFormatter ArrayList is a readable file of the wrong type, so Load must log an
		// error naming it and leave PlayerPrefs empty.
		using (var fs = File.Create(SaveFile))
			new BinaryFormatter().Serialize(fs, new System.Collections.ArrayList { 5 });
		SaveLoadManager.Load();
		Assert.Contains(Host.Logs, l => l.StartsWith("Error: Load: Unknown exception") && l.Contains("Unexpected type"));
		Assert.False(PlayerPrefs.HasKey(Key));

		File.Delete(SaveFile);
		Host.Logs.Clear();
		SaveLoadManager.Load();
		Assert.Contains(Host.Logs, l => l.StartsWith("Load: Save file not found"));
		Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Error"));
	}

	[Fact]
	public void DeleteRemovesTheFileAndReloadsTheMainMenu()
	{
		SaveLoadManager.Save(SaveLoadManager.SaveReason.Quit);
		Assert.True(File.Exists(SaveFile));

		SaveLoadManager.DeleteSaveFileAndReloadScene();
		// The main-menu reload only shows as the active scene after one step.
		Host.Step();

		Assert.False(File.Exists(SaveFile));
		Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void ClampKeepsValuesInRange()
	{
		// 12 is cut to the upper bound 10, 0 is raised to the lower bound 1, and 5 passes through
		// unchanged.
		Assert.Equal(10, SaveLoadManager.Clamp(12, 1, 10));
		Assert.Equal(1, SaveLoadManager.Clamp(0, 1, 10));
		Assert.Equal(5, SaveLoadManager.Clamp(5, 1, 10));
	}
}
