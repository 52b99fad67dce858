using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum GameState { INTRO, Play, INGAMEMENUPLAY, MultiWin }
public enum GameMode { SINGLE, MULTI1vs1 }

/// <summary>
/// Runs a stage: resets every InitializeBase after all Starts, restarts it on a death (SINGLE) or
/// starts the next round (MULTI1vs1), and loads the next stage (after the last, the main menu) once
/// both characters reach the goal.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	public static GameManager me;
	public static GameMode GM = GameMode.SINGLE;
	public static int nLevel;

	public GameState GS = GameState.INTRO;
	public bool PowerFull;
	public bool PlayerAndMeleeAttackerMoveOff;

	// 도전과제용 기록
	public int KillEnemy;
	public int HiddenItems;
	public int UseBullet;
	public int Die;
	public float fGametime;

	// 총알이 이 범위를 벗어나면 사라진다
	public float LeftLimit = -50f;
	public float RightLimit = 50f;
	public float TopLimit = 50f;
	public float BottomLimit = -50f;

	public InitializeBase[] initBaseObjs = new InitializeBase[0];

	// 같은 죽음(라운드)을 여러 곳에서 알려도 한 번만 처리
	bool bGameOver;
	bool bStarted;
	const float fRestartDelay = 1f;
	const float fNextRoundDelay = 2f;
	const int nLastLevel = 31;

	void Awake()
	{
		me = this;
		nLevel = SceneManager.GetActiveScene().buildIndex;
		// Each stage's tutorial starts at its first step (a death restart keeps the step).
		MsgDirector.nStage_count = 0;
	}

	void InitializeAll()
	{
		for (int i = 0; i < initBaseObjs.Length; i++)
		{
			if (initBaseObjs[i] != null)
			{
				initBaseObjs[i].InitializeStart();
			}
		}
		GS = GameState.INTRO;
	}

	void Update()
	{
		// The first Update comes after every object's Start (start positions) and, the manager being
		// the scene's first object, before any other Update (Artillery needs its sprite from it).
		if (!bStarted)
		{
			bStarted = true;
			initBaseObjs = FindObjectsOfType<InitializeBase>();
			InitializeAll();
		}

		if (GS == GameState.Play)
		{
			fGametime += Time.deltaTime;
		}

		if (Gunner.Goal_On && Collector.Goal_On)
		{
			StageClear();
		}
	}

	void StageClear()
	{
		Gunner.Goal_On = false;
		Collector.Goal_On = false;
		if (PlayerPrefs.GetInt(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY, 0) < nLevel)
		{
			PlayerPrefs.SetInt(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY, nLevel);
			PlayerPrefs.Save();
		}
		// After the last stage (build index 31) the game goes back to the main menu.
		if (nLevel == nLastLevel)
		{
			SceneManager.LoadScene("mainmenu");
		}
		else
		{
			SceneManager.LoadScene(nLevel + 1);
		}
	}

	public void GameOver()
	{
		if (bGameOver)
		{
			return;
		}
		bGameOver = true;

		if (GM == GameMode.SINGLE)
		{
			Die++;
			StartCoroutine(Restart());
		}
		else if (GM == GameMode.MULTI1vs1)
		{
			GS = GameState.MultiWin;
			StartCoroutine(NextRound());
		}
	}

	// SINGLE: after a short beat everything goes back to its start; MsgDirector shows the black
	// screen and, the intro having been seen, returns to Play at once.
	IEnumerator Restart()
	{
		yield return new WaitForSeconds(fRestartDelay);
		Gunner.Goal_On = false;
		Collector.Goal_On = false;
		InitializeAll();
		bGameOver = false;
	}

	// MULTI1vs1: the result is shown, then the next round starts from the start positions.
	IEnumerator NextRound()
	{
		MsgDirector director = FindObjectOfType<MsgDirector>();
		if (director != null)
		{
			yield return director.StartCoroutine(director.StageOpening());
		}
		yield return new WaitForSeconds(fNextRoundDelay);
		InitializeAll();
		bGameOver = false;
	}
}
