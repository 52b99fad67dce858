/*
 * Drives the logo and main-menu scenes with simulated input and time, and checks scene changes,
 * localized labels, key navigation, the loading screen, Play Games sign-in and UI calls, shortcut
 * keys and the credits scroll. Menu loads a scene and returns its Mainmenu component. Press and
 * Submit hold an input for one step and then release it, so each use counts as a single press.
 * Tests read shared state through Active, Selected and the PlayGamesPlatform singleton, so each
 * assertion depends on the loads and presses before it.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static int Active => SceneManager.GetActiveScene().buildIndex;
	static GameObject Selected => EventSystem.current.currentSelectedGameObject;
	static PlayGamesPlatform Play => PlayGamesPlatform.Instance;

	static Mainmenu Menu(bool viaLogo = false)
	{
		// With viaLogo, the logo scene runs 2.1 seconds so that it hands over to the main menu by
		// itself, which is the path the sign-in tests need; otherwise the main menu loads
		// directly.
		if (viaLogo) { Load(Scenes.Logo); Host.Run(2.1f); }
		else Load(Scenes.MainMenu);
		return Find<Mainmenu>("Canvas");
	}

	static void Press(params KeyCode[] keys)
	{
		// All keys go down in one step and come up in the next, so R and T passed together are
		// seen in the same frame, and the release step lets the next Press register a fresh
		// key-down.
		foreach (var k in keys) Input.SetKey(k, true);
		Host.Step();
		foreach (var k in keys) Input.SetKey(k, false);
		Host.Step();
	}

	static void Submit()
	{
		Input.SetButton("Submit", true);
		Host.Step();
		// Unlike Press, the release gets no step of its own, so Submit only reads as up from the
		// caller's next step.
		Input.SetButton("Submit", false);
	}

	[Fact]
	public void LogoLeavesAfterTwoSecondsOrAtOnceOnInput()
	{
		Load(Scenes.Logo);
		Assert.Same(Play, Social.Active);
		Assert.True(Play.Configuration.SavedGamesEnabled);
		// 1.9 s is just short of the hand-over and the extra 0.2 s crosses it, which pins the logo
		// timeout between those two bounds.
		Host.Run(1.9f);
		Assert.Equal(Scenes.Logo, Active);
		Host.Run(0.2f);
		Assert.Equal(Scenes.MainMenu, Active);

		System.Action click = () => { Input.SetMouseButton(0, true); Host.Step(); Input.SetMouseButton(0, false); };
		// Escape, a left click and Submit must each leave the logo after one step, long before the
		// timeout.
		foreach (var input in new[] { () => Press(KeyCode.Escape), click, Submit })
		{
			Load(Scenes.Logo);
			input();
			Assert.Equal(Scenes.MainMenu, Active);
		}
	}

	[Fact]
	public void MenuSpeaksTheSystemLanguageAndBlackScreenGoes()
	{
		// Labels follow Application.systemLanguage when the scene loads, so the menu is reloaded
		// after each language change.
		Application.systemLanguage = SystemLanguage.Japanese;
		var m = Menu();
		Assert.Equal(new[] { "シングルプレイ", "マルチプレイ", "エグジット", "クレジット" },
			new[] { m.SingleButtonText, m.MultiButtonText, m.ExitButtonText, m.CreditButtonText }.Select(t => t.text));

		Application.systemLanguage = SystemLanguage.English;
		m = Menu();
		Assert.Equal("Single Play", m.SingleButtonText.text);
		var black = m.blackScreen.GetComponent<Image>();
		// Half a second in, the black screen is still active and partly transparent; by 1.1 s it
		// has been deactivated.
		Host.Run(0.5f);
		Assert.True(m.blackScreen.activeSelf);
		Assert.InRange(black.color.a, 0.1f, 0.9f);
		Host.Run(0.6f);
		Assert.False(m.blackScreen.activeSelf);
	}

	[Fact]
	public void KeysMoveTheSelectionAndSubmitRunsIt()
	{
		var m = Menu();
		// Nothing is selected until the first key. The traced moves (W to Multi, S to Single, Down
		// to Exit, Up back to Single) give a vertical order of Multi, Single, Exit.
		Assert.Null(Selected);
		Press(KeyCode.W);
		Assert.Same(m.MultiButton.gameObject, Selected);
		Press(KeyCode.S);
		Assert.Same(m.SingleButton.gameObject, Selected);
		Press(KeyCode.DownArrow);
		Assert.Same(m.ExitButton.gameObject, Selected);
		Press(KeyCode.UpArrow);
		Assert.Same(m.SingleButton.gameObject, Selected);
		Press(KeyCode.W);
		Assert.Same(m.MultiButton.gameObject, Selected);

		Submit();
		Assert.Equal(GameMode.MULTI1vs1, GameManager.GM);
		Assert.True(m.loadingScreen.activeSelf);
	}

	/// <summary>
	/// Three steps after start, the loading screen must show a slider between 0.5 and 0.9 and a
	/// percent label while the main menu is still the active scene; the result is whatever scene is
	/// active two steps later.
	/// </summary>
	static int LoadedBy(System.Action<Mainmenu> start)
	{
		var m = Menu();
		Assert.False(m.loadingScreen.activeSelf);
		start(m);
		Host.Step(3);
		Assert.True(m.loadingScreen.activeSelf);
		Assert.InRange(m.slider.value, 0.5f, 0.9f);
		Assert.EndsWith("%", m.progressText.text);
		Assert.Equal(Scenes.MainMenu, Active);
		Host.Step(2);
		return Active;
	}

	[Fact]
	public void SingleAndMultiLoadTheirScenes()
	{
		Assert.Equal(Scenes.Multi, LoadedBy(m => m.MoveMulti()));
		Assert.Equal(GameMode.MULTI1vs1, GameManager.GM);
		// MoveSinge goes to the first stage while the stored level is unset and to stage select
		// once it is 5.
		Assert.Equal(Scenes.FirstStage, LoadedBy(m => m.MoveSinge()));
		Assert.Equal(GameMode.SINGLE, GameManager.GM);
		PlayerPrefs.SetInt(Key, 5);
		Assert.Equal(Scenes.StageSelect, LoadedBy(m => m.MoveSinge()));
	}

	[Fact]
	public void MenuSignsInReportsLevelAndShowsUi()
	{
		var m = Menu(viaLogo: true);
		Assert.True(Play.user.authenticated);
		Assert.Contains("Authentication successful", Host.Logs);
		// Across the reloads, only levels 2 and 31 are expected as reported scores, not 1 or 32,
		// and sign-in is called once in total.
		foreach (int level in new[] { 1, 2, 31, 32 })
		{
			PlayerPrefs.SetInt(Key, level);
			m = Menu();
		}
		Assert.Equal(new long[] { 2, 31 }, Play.Scores.Select(s => s.score));
		Assert.Equal(1, Play.user.AuthenticateCalls);

		m.ShowLeaderBoard();
		m.ShowAchievementUI();
		Assert.Equal(1, Play.LeaderboardShows);
		Assert.Equal(1, Play.AchievementShows);
	}

	[Fact]
	public void RefusedSignInIsRetriedByTheButtons()
	{
		Load(Scenes.Logo);
		// With sign-in refused, the leaderboard button shows nothing; once sign-in is allowed
		// again, the achievement button signs in and the achievement count must read 2.
		Play.user.succeeds = false;
		var m = Menu();
		Assert.Contains("Authentication failed", Host.Logs);
		m.ShowLeaderBoard();
		Assert.Equal(0, Play.LeaderboardShows);

		Play.user.succeeds = true;
		m.ShowAchievementUI();
		Assert.True(Play.user.authenticated);
		Assert.Equal(2, Play.AchievementShows);
		m.SocialLogin2();
		Assert.Equal(4, Play.user.AuthenticateCalls);
	}

	[Fact]
	public void ShortcutsToggleProgressAndQuit()
	{
		var m = Menu();
		var btn = m.AllclearBtn;
		PlayerPrefs.SetInt(Key, 7);
		// Pressed one at a time, T and R leave the stored level at 7, though the all-clear button
		// is shown.
		Press(KeyCode.T);
		Press(KeyCode.R);
		Assert.True(btn.activeSelf);
		Assert.Equal(7, PlayerPrefs.GetInt(Key));

		// Held together, R and T act as a toggle: this time they hide the button and delete the
		// level, and the next time they show it and set 29.
		Press(KeyCode.R, KeyCode.T);
		Assert.False(btn.activeSelf);
		Assert.False(PlayerPrefs.HasKey(Key));
		// R held, then T: the two need not go down in the same frame.
		Input.SetKey(KeyCode.R, true);
		Host.Step();
		Press(KeyCode.T);
		Input.SetKey(KeyCode.R, false);
		Assert.True(btn.activeSelf);
		Assert.Equal(29, PlayerPrefs.GetInt(Key));
		// F4 deletes the stored level, and the all-clear button's click writes 29 back.
		Press(KeyCode.F4);
		Assert.False(PlayerPrefs.HasKey(Key));
		btn.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(29, PlayerPrefs.GetInt(Key));

		Assert.False(Host.QuitRequested);
		Press(KeyCode.Escape);
		Assert.True(Host.QuitRequested);
		// The quit flag is reset so that the Exit button's request is checked apart from Escape's.
		Host.QuitRequested = false;
		m.ExitButton.onClick.Invoke();
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void CreditsScrollWrapAndExit()
	{
		var m = Menu();
		m.CreditButton.onClick.Invoke();
		var c = m.CreditScreen.GetComponent<CreditProc>();
		var t = c.trTexts;
		Host.Step();
		// y is read after a first step, so the one-second run measures scrolling alone: trTexts
		// rises by speed units per second.
		float y = t.localPosition.y;
		Host.Run(1f);
		Assert.Equal(y + c.speed, t.localPosition.y, 2);
		Assert.Same(c.ExitButton.gameObject, Selected);

		// x is set to 3 so the wrap is shown to reset x to 0 as well as y to moveMinY; closing the
		// credits also leaves the text there and selects Multi.
		t.localPosition = new Vector3(3, c.moveMaxY, 0);
		Host.Step();
		Assert.Equal(new Vector3(0, c.moveMinY, 0), t.localPosition);
		Host.Step(10);
		c.ExitButton.onClick.Invoke();
		Assert.Equal(new Vector3(0, c.moveMinY, 0), t.localPosition);
		Assert.False(m.CreditScreen.activeSelf);
		Assert.Same(m.MultiButton.gameObject, Selected);
	}
}
