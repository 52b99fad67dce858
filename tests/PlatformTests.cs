/*
 * Checks the platform features reached from the menu: cloud save and load through the confirm and
 * progress popups, the bug-report mail, screenshot sharing, local notifications and the
 * single-instance rule for popups. Click and Shown use GameObject.Find, which skips inactive
 * objects, so Shown is false once a panel closes. Msg uses transform.Find, which reaches inactive
 * children, so a closed panel's message can still be read. Cloud tests sign in through the logo
 * and main-menu scenes first.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : GameTest
{
	const string Popup = "ConfirmPopup/Panel", Progress = "ProgressMessage/Panel";

	static void Click(string path) => GameObject.Find("Canvas/" + path).GetComponent<Button>().onClick.Invoke();
	static bool Shown(string path) => GameObject.Find("Canvas/" + path) != null;
	static string Msg(string panel) => GameObject.Find("Canvas").transform.Find(panel + "/Message").GetComponent<Text>().text;

	// Signs in as the game does: the logo sets Play Games up, the main menu signs in.
	static void MainMenuSignedIn()
	{
		Load(Scenes.Logo);
		Load(Scenes.MainMenu);
		Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
	}

	[Fact]
	public void CloudSaveThenLoadBringsProgressBack()
	{
		MainMenuSignedIn();
		Assert.False(GoogleCloud.Background.activeSelf);
		PlayerPrefs.SetInt(Key, 9);

		// Saving writes the slot file and leaves the progress panel closed with a non-empty
		// message; a one-button popup then reports success, and Button1 dismisses it.
		Click("CloudSaveButton");
		Assert.True(File.Exists(PlayGamesPlatform.SlotPath));
		Assert.False(Shown(Progress));
		Assert.NotEqual("", Msg(Progress));
		Assert.Equal("Saved to the cloud.", Msg(Popup));
		Assert.False(Shown(Popup + "/Button2"));
		Click(Popup + "/Button1");
		Assert.False(Shown(Popup));

		// Local data and the save file are wiped so that only the cloud copy can bring level 9
		// back. The load asks first with two buttons and changes nothing until Button1 confirms.
		PlayerPrefs.DeleteAll();
		File.Delete(SaveFile);
		Click("CloudLoadButton");
		Assert.True(Shown(Popup + "/Button2"));
		Assert.False(PlayerPrefs.HasKey(Key));
		Click(Popup + "/Button1");

		Assert.Equal(9, PlayerPrefs.GetInt(Key));
		Assert.True(File.Exists(SaveFile));
		Assert.False(Shown(Progress));
		Assert.Equal("Loaded from the cloud.", Msg(Popup));
	}

	[Fact]
	public void CloudLoadDeclinedOrEmptyKeepsLocalData()
	{
		MainMenuSignedIn();
		PlayerPrefs.SetInt(Key, 4);

		// Declining with Button2 closes the popup and leaves the progress message empty.
		Click("CloudLoadButton");
		Click(Popup + "/Button2");
		Assert.False(Shown(Popup));
		Assert.Equal("", Msg(Progress));

		// Nothing was saved to the cloud in this test, so a confirmed load must report failure and
		// leave level 4 and the missing save file as they were.
		Click("CloudLoadButton");
		Click(Popup + "/Button1");
		Assert.Contains("failed", Msg(Popup));
		Assert.False(Shown(Progress));
		Assert.False(File.Exists(SaveFile));
		Assert.Equal(4, PlayerPrefs.GetInt(Key));
	}

	[Fact]
	public void CloudSaveWithoutSignInIsToldNotThrown()
	{
		Load(Scenes.Logo);
		// Sign-in is refused before the menu loads, so the save button must report failure in the
		// popup rather than throw or write the slot.
		PlayGamesPlatform.Instance.user.succeeds = false;
		Load(Scenes.MainMenu);
		Click("CloudSaveButton");
		Assert.Contains("failed", Msg(Popup));
		Assert.False(File.Exists(PlayGamesPlatform.SlotPath));
	}

	[Fact]
	public void BugReportMailCarriesTextsAndSaveData()
	{
		PlayerPrefs.SetInt(Key, 6);
		// The mail texts must equal the localized strings, and the subject must not be just its
		// key. The attachment is then written as the save file and loaded to show it carries level
		// 6.
		PlatformReport.ReportBugByMailSaveFileOnUiThread();

		var m = MailService.LastMail;
		Assert.Equal(TextHelper.GetText("platform_report_popup_title"), m.title);
		Assert.Contains("@", m.to);
		Assert.Equal(TextHelper.GetText("platform_report_subject"), m.subject);
		Assert.Equal(TextHelper.GetText("platform_report_text"), m.text);
		Assert.NotEqual("platform_report_subject", m.subject);
		PlayerPrefs.DeleteAll();
		File.WriteAllBytes(SaveFile, m.attachment);
		SaveLoadManager.Load();
		Assert.Equal(6, PlayerPrefs.GetInt(Key));
	}

	[Fact]
	public void ScreenshotIsSharedAtFrameEndThenEventFires()
	{
		var shot = Scenes.Obj("Screenshot").AddComponent<PlatformScreenshot>();
		var late = shot.gameObject.AddComponent<Late>();
		string seen = "none";
		System.Action onShot = () => seen = ShareService.LastPath;
		PlatformScreenshot.screenShotEvent += onShot;
		shot.SharePngByteArrayOnUiThread();
		Assert.Null(ShareService.LastPath);
		Host.Step();
		PlatformScreenshot.screenShotEvent -= onShot;

		// Late.path starts as "none", so a null here means LateUpdate ran during the step and saw
		// nothing shared yet. The share and the event therefore come after LateUpdate, and the
		// event sees the shared path.
		Assert.Null(late.path);
		Assert.Equal(ShareService.LastPath, seen);
		var png = File.ReadAllBytes(seen);
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4));
	}

	/// <summary>
	/// Records ShareService.LastPath during LateUpdate, which Unity runs before end-of-frame work
	/// in the same frame.
	/// </summary>
	class Late : MonoBehaviour
	{
		public string path = "none";
		void LateUpdate() => path = ShareService.LastPath;
	}

	[Fact]
	public void RemoveAllNotificationsEmptiesPending()
	{
		NotificationService.Schedule("a", "once", 10);
		NotificationService.Schedule("b", "daily", 10, 86400);
		// Both a one-shot and a repeating notification are scheduled, and nothing may remain
		// pending afterwards.
		PlatformLocalNotification.RemoveAllRepeatingNotifications();
		Assert.Empty(NotificationService.Pending);
	}

	[Fact]
	public void PopupsAreSingleAndButtonsRunTheirActions()
	{
		Load(Scenes.MainMenu);
		var popup = ConfirmPopup.instance;
		var progress = ProgressMessage.instance;
		// Extra ConfirmPopup and ProgressMessage components must not replace the first instances;
		// each only logs an error.
		Scenes.Obj("Popup2").AddComponent<ConfirmPopup>();
		Scenes.Obj("Progress2").AddComponent<ProgressMessage>();
		Assert.Same(popup, ConfirmPopup.instance);
		Assert.Same(progress, ProgressMessage.instance);
		Assert.Contains("Error: ConfirmPopup instance is not unique", Host.Logs);
		Assert.Contains("Error: ProgressMessage instance is not unique", Host.Logs);

		progress.Open("wait", true);
		Assert.True(Shown(Progress));
		Assert.Equal("wait", Msg(Progress));
		progress.Close();
		Assert.False(Shown(Progress));

		int yes = 0, no = 0;
		// Yes/no buttons run their callbacks without closing the popup, so both can be clicked and
		// Close is still needed.
		popup.OpenYesNoPopup("sure?", () => yes++, () => no++);
		Assert.Equal("sure?", Msg(Popup));
		Click(Popup + "/Button1");
		Click(Popup + "/Button2");
		Assert.Equal((1, 1), (yes, no));
		Assert.True(Shown(Popup));
		popup.Close();
		Assert.False(Shown(Popup));

		// After a plain Open, Button1 closes the popup and no longer runs the earlier yes
		// callback.
		popup.Open("done");
		Click(Popup + "/Button1");
		Assert.False(Shown(Popup));
		Assert.Equal(1, yes);
	}
}
