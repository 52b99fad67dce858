using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The example host: does Unity's part for the game's scripts. It builds the scenes (Scenes.cs),
/// loads scene 0 and runs the stand-in's loop at 60 frames a second, feeding the terminal's keys to
/// Input and printing the log, each scene load and, once a second, the state a player needs.
/// </summary>
public static class Program
{
	const int HoldFrames = 8; // a terminal sends no key-up: a key counts as held this many frames
	static readonly ConcurrentQueue<ConsoleKey> keys = new ConcurrentQueue<ConsoleKey>();
	static volatile bool inputEnded;
	static readonly int[] held = new int[Enum.GetValues<KeyCode>().Length];
	static int pointed = 1; // the stage select's button that the pointer is moved to

	public static void Main()
	{
		Host.Reset();
		Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PuzzleGame");
		Application.systemLanguage = Language(CultureInfo.CurrentUICulture);
		Host.Echo = true;
		Scenes.RegisterAll();
		Host.SceneLoaded += i => Console.WriteLine($"== scene {i} ({SceneManager.GetActiveScene().name}) loaded");
		new Thread(ReadKeys) { IsBackground = true }.Start();

		Console.WriteLine("Keys: arrows/WASD move and select, Space fire, G targeted shot, F pull a cube (team 2: IJKL, O, U, P), Enter submit (a click in the stage select), Escape quit (menu) or back to the menu (stage), R+T all clear, F4 delete progress.");
		Host.LoadScene(Scenes.Logo);
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 1; !Host.QuitRequested && !(inputEnded && keys.IsEmpty && AllReleased()); frame++)
		{
			Feed();
			Host.Step();
			if (frame % 60 == 0) PrintState();
			int wait = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
		}
		Console.WriteLine(Host.QuitRequested ? "== the game quit" : "== input ended");
	}

	static SystemLanguage Language(CultureInfo c)
	{
		switch (c.TwoLetterISOLanguageName)
		{
			case "ja": return SystemLanguage.Japanese;
			case "ko": return SystemLanguage.Korean;
			case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			default: return SystemLanguage.English;
		}
	}

	static void ReadKeys()
	{
		try
		{
			while (true)
			{
				if (!Console.IsInputRedirected) { keys.Enqueue(Console.ReadKey(true).Key); continue; }
				int c = Console.In.Read();
				if (c < 0) break;
				if (c == 27) keys.Enqueue(ConsoleKey.Escape);
				else if (c == '\n' || c == '\r') keys.Enqueue(ConsoleKey.Enter);
				else if (c == ' ') keys.Enqueue(ConsoleKey.Spacebar);
				else if (char.IsLetter((char)c)) keys.Enqueue(Enum.Parse<ConsoleKey>(char.ToUpperInvariant((char)c).ToString()));
			}
		}
		catch (InvalidOperationException) { }
		inputEnded = true;
	}

	static KeyCode ToKeyCode(ConsoleKey k)
	{
		switch (k)
		{
			case ConsoleKey.UpArrow: return KeyCode.UpArrow;
			case ConsoleKey.DownArrow: return KeyCode.DownArrow;
			case ConsoleKey.LeftArrow: return KeyCode.LeftArrow;
			case ConsoleKey.RightArrow: return KeyCode.RightArrow;
			case ConsoleKey.Enter: return KeyCode.Return;
			case ConsoleKey.Escape: return KeyCode.Escape;
			case ConsoleKey.Spacebar: return KeyCode.Space;
			case ConsoleKey.F4: return KeyCode.F4;
			default: return k >= ConsoleKey.A && k <= ConsoleKey.Z ? KeyCode.A + (k - ConsoleKey.A) : KeyCode.None;
		}
	}

	static bool Held(params KeyCode[] codes) => Array.Exists(codes, c => held[(int)c] > 0);
	static bool AllReleased() => Array.TrueForAll(held, h => h == 0);

	/// <summary>Holds each pressed key for a few frames and maps it to the scenes' axes and buttons.</summary>
	static void Feed()
	{
		for (int i = 0; i < held.Length; i++) if (held[i] > 0) held[i]--;
		bool select = SceneManager.GetActiveScene().buildIndex == Scenes.StageSelect;
		Input.SetMouseButton(0, false); // a click is pressed for one frame, then released
		while (keys.TryDequeue(out var k))
		{
			var code = ToKeyCode(k);
			if (code != KeyCode.None) held[(int)code] = HoldFrames;
			// The stage select has a pointer: the arrows/WASD move it from button to button, Enter clicks.
			if (select) pointed = Math.Clamp(pointed + PointerStep(code), 1, 30);
			if (select && code == KeyCode.Return) Input.SetMouseButton(0, true);
			// No mouse here: Escape clicks a stage's button back to the main menu.
			var back = GameObject.Find("MainMenuButton");
			if (code == KeyCode.Escape && back) back.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}
		foreach (KeyCode code in Enum.GetValues<KeyCode>()) Input.SetKey(code, held[(int)code] > 0);
		var button = select ? GameObject.Find("Menu_" + pointed) : null;
		if (button && Camera.main) Input.SetMousePosition(Camera.main.WorldToScreenPoint(button.transform.position));

		float h = (Held(KeyCode.RightArrow, KeyCode.D) ? 1 : 0) - (Held(KeyCode.LeftArrow, KeyCode.A) ? 1 : 0);
		float v = (Held(KeyCode.DownArrow, KeyCode.S) ? 1 : 0) - (Held(KeyCode.UpArrow, KeyCode.W) ? 1 : 0);
		Input.SetAxis("P1_Horizontal", h);
		Input.SetAxis("P1_Vertical", v);
		Input.SetAxis("Menu_Vertical", v);
		Input.SetAxis("P1_Fire", Held(KeyCode.Space) ? 1 : 0);
		Input.SetButton("P1_Target", Held(KeyCode.G));
		Input.SetButton("P1_Pick", Held(KeyCode.F));
		// A second player at the same keyboard: IJKL move team 2, O fires, U aims at team 1's collector, P pulls.
		Input.SetAxis("P2_Horizontal", (Held(KeyCode.L) ? 1 : 0) - (Held(KeyCode.J) ? 1 : 0));
		Input.SetAxis("P2_Vertical", (Held(KeyCode.K) ? 1 : 0) - (Held(KeyCode.I) ? 1 : 0));
		Input.SetAxis("P2_Fire", Held(KeyCode.O) ? 1 : 0);
		Input.SetButton("P2_Target", Held(KeyCode.U));
		Input.SetButton("P2_Pick", Held(KeyCode.P));
		Input.SetButton("Submit", Held(KeyCode.Return));
	}

	// Buttons are in rows of ten, Menu_1 at the top left.
	static int PointerStep(KeyCode code)
	{
		switch (code)
		{
			case KeyCode.LeftArrow: case KeyCode.A: return -1;
			case KeyCode.RightArrow: case KeyCode.D: return 1;
			case KeyCode.UpArrow: case KeyCode.W: return -10;
			case KeyCode.DownArrow: case KeyCode.S: return 10;
			default: return 0;
		}
	}

	static void PrintState()
	{
		var scene = SceneManager.GetActiveScene();
		string line = $"[t={Time.time:F0}s scene {scene.buildIndex}]";
		if (GameManager.me)
		{
			line += $" {GameManager.me.GS} stage {GameManager.nLevel - 1} deaths {GameManager.me.Die}";
			for (int no = 1; no <= (scene.buildIndex == Scenes.Multi ? 2 : 1); no++)
			{
				var gunner = GameObject.Find("T" + no + "gunner");
				var collector = GameObject.Find("T" + no + "collector");
				if (no == 2) line += " | team 2";
				line += gunner ? $" gunner {gunner.transform.position} ammo {gunner.GetComponent<Gunner>().nBullet_cnt}" : " gunner out";
				line += collector ? $" collector {collector.transform.position}" : " collector out";
			}
		}
		else if (scene.buildIndex == Scenes.StageSelect && Camera.main)
			line += " pointer on " + (Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition))?.name ?? "nothing");
		else if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
			line += " selected " + EventSystem.current.currentSelectedGameObject.name;
		Console.WriteLine(line);
	}
}
