/*
 * Plays stage scenes with simulated time and input and checks the intro, the tutorial, deaths,
 * goals, 1vs1 rounds, achievement conditions, movement and the on-screen joystick. GM, Dir, Gun
 * and Col look up live objects on every use, so they still work after a scene reload. Static flags
 * on Gunner, Collector, Player and MsgDirector carry state across steps and scenes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class StageFlowTests : GameTest
{
	static GameManager GM => GameManager.me;
	static MsgDirector Dir => Find<MsgDirector>("Canvas");
	static Transform Gun => GameObject.Find("T1gunner").transform;
	static Transform Col => GameObject.Find("T1collector").transform;

	[Fact]
	public void IntroShowsStageThenPlays()
	{
		// Scene 3 shows stage number 2 with the second description. The intro lasts about three
		// seconds, which the 2.9 s and the further 0.2 s runs bracket.
		Load(3);
		Host.Step();
		Assert.Equal("2", Dir.stage_num.text);
		Assert.Equal(Dir.stage_num_texts[1], Dir.stage_desc.text);
		Host.Run(2.9f);
		Assert.Equal(GameState.INTRO, GM.GS);
		Assert.True(Dir.blackScreen.activeSelf);
		Host.Run(0.2f);
		Assert.Equal(GameState.Play, GM.GS);
		Assert.False(Dir.blackScreen.activeSelf);
		Assert.False(Dir.stage.gameObject.activeSelf);
		Assert.False(Dir.AchievementsDesc.activeSelf);
	}

	[Fact]
	public void KeySkipsIntroAnd1vs1StartsAfterOneSecond()
	{
		Load(3);
		Host.Step();
		Input.SetKey(KeyCode.Space, true);
		Host.Step();
		Input.SetKey(KeyCode.Space, false);
		// One key press hides the stage number at once, yet play still starts within 2.85 s and
		// fOpeningtime stays 2.
		Assert.Equal(0f, Dir.stage_num.color.a);
		Host.Run(2.85f);
		Assert.Equal(GameState.Play, GM.GS);
		Assert.Equal(2f, Dir.fOpeningtime);

		// In 1vs1 the intro ends after about one second.
		GameManager.GM = GameMode.MULTI1vs1;
		Load(Scenes.Multi);
		Host.Run(0.9f);
		Assert.Equal(GameState.INTRO, GM.GS);
		Host.Run(0.2f);
		Assert.Equal(GameState.Play, GM.GS);
	}

	[Fact]
	public void Level6TutorialStepsOnAFiredBullet()
	{
		Play(6);
		Assert.True(Dir.Tuto_msg1.activeSelf);
		// On level 6 moving alone leaves the tutorial at step 0. A fired bullet advances it to 1
		// and freezes the player; message 2 follows about a second later, and step 2 restores
		// control with message 3.
		Move(0, -1, 0.3f);
		Host.Run(1.5f);
		Assert.Equal(0, MsgDirector.nStage_count);

		Fire();
		Host.Step();
		Assert.Equal(1, MsgDirector.nStage_count);
		Assert.False(Dir.Tuto_msg1.activeSelf);
		Assert.False(Player.bPlayable);
		Host.Run(1.1f);
		Assert.True(Dir.Tuto_msg2.activeSelf);
		Host.Run(4f);
		Assert.Equal(2, MsgDirector.nStage_count);
		Assert.True(Player.bPlayable);
		Assert.True(Dir.Tuto_msg3.activeSelf);
	}

	[Fact]
	public void TutorialStartsAtItsFirstStepAfterStage1Intro()
	{
		// Finishing the level 2 intro must leave no tutorial state behind, so level 6 still opens
		// on its first message.
		Play(2);
		Host.Run(20.5f);
		Assert.True(Player.bPlayable);
		Play(6);
		Assert.True(Dir.Tuto_msg1.activeSelf);
	}

	[Fact]
	public void DeathCountsOnceAndResetsStage()
	{
		Play();
		// Start positions are kept to check the reset; the cube is moved aside so the reset must
		// put it back too.
		Vector3 gun0 = Gun.position, col0 = Col.position;
		var cube = GameObject.Find("Cube").transform;
		Vector3 cube0 = cube.position;
		Move(0, -1, 0.3f);
		var ammo = Find<SpriteRenderer>("Ammo");
		// After the move the ammo sprite is hidden, and the reset must show it again.
		Assert.False(ammo.enabled);
		cube.position += Vector3.right;

		var gunner = Gun.gameObject;
		Shoot("EBullet", Direction.DOWN, Gun.position.x, Gun.position.y + 0.6f);
		Host.Run(0.2f);
		Assert.False(gunner.activeSelf);
		Assert.Equal(1, GM.Die);
		// A second death call during the same death leaves the count at 1.
		Col.GetComponent<Collector>().Playerdie();
		Assert.Equal(1, GM.Die);

		Host.Run(1f);
		Assert.Equal(1, GM.Die);
		Assert.True(gunner.activeSelf);
		Assert.Equal(gun0, Gun.position);
		Assert.Equal(col0, Col.position);
		Assert.Equal(cube0, cube.position);
		Assert.True(ammo.enabled);
		Assert.Equal(GameState.Play, GM.GS);
	}

	[Fact]
	public void BothAtGoalClearStageKeepingHighestProgress()
	{
		Play();
		Col.position += Vector3.down * 0.5f;
		var warp = GameObject.Find("GoalArea").transform.Find("Goal_Warp").gameObject;
		var gunner = Gun.gameObject;
		Input.SetAxis("P1_Vertical", -1);
		while (gunner.activeSelf && Time.time < 10) Host.Step();
		Assert.True(warp.activeSelf);
		Assert.True(Gunner.Goal_On);
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		Host.Run(0.5f);
		Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(4, GameManager.nLevel);
		// Clearing scene 3 loads scene 4 half a second later and stores 3. With the stored value
		// already 10, setting both goal flags by hand clears scene 4 and keeps 10, so stored
		// progress never goes down.
		Assert.Equal(3, PlayerPrefs.GetInt(Key));
		Assert.False(Gunner.Goal_On || Collector.Goal_On);

		PlayerPrefs.SetInt(Key, 10);
		Gunner.Goal_On = Collector.Goal_On = true;
		Host.Step();
		Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(10, PlayerPrefs.GetInt(Key));
	}

	[Fact]
	public void ClearingLastStageReturnsToMainMenu()
	{
		Play(Scenes.LastStage);
		Input.SetAxis("P1_Vertical", -1);
		while (SceneManager.GetActiveScene().buildIndex == Scenes.LastStage && Time.time < 20) Host.Step();
		Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(31, PlayerPrefs.GetInt(Key));
	}

	[Fact]
	public void Death1vs1EndsRoundThenNextStarts()
	{
		Play(Scenes.Multi);
		Vector3 gun0 = Gun.position;
		var gunner = Gun.gameObject;
		// A P2 bullet that hits the gunner in 1vs1 ends the round as MultiWin without counting a
		// death, and the next round starts within 4 s with the gunner back at its start.
		Shoot("P2Bullet", Direction.DOWN, gun0.x, gun0.y + 0.6f);
		Host.Run(0.2f);
		Assert.False(gunner.activeSelf);
		Assert.Equal(GameState.MultiWin, GM.GS);
		Assert.True(Dir.Result_Multi.activeSelf);
		Assert.Equal(0, GM.Die);
		Host.Run(4f);
		Assert.Equal(GameState.Play, GM.GS);
		Assert.True(gunner.activeSelf);
		Assert.Equal(gun0, Gun.position);
	}

	[Fact]
	public void ConditionsShownAndScoreBallsFollowPlayTime()
	{
		Load(3);
		var desc = Dir.AchievementsDesc.transform;
		string T(string n) => desc.Find(n).GetComponent<Text>().text;
		Assert.Equal("Min Play Time", T("Achievement1Title"));
		Assert.Equal("60", T("Achievement1Value"));
		Assert.Equal("Min Die", T("Achievement2Title"));
		var am = Find<AchievementsManager>("AchievementsManager");
		// Three balls stay while the play time meets condition 1. After the value drops to 2, one
		// ball goes once fGametime passes about 2 s, and game over takes another.
		Host.Run(3.5f);
		Assert.Equal(3, am.ScoreBallCnt);
		Assert.InRange(GM.fGametime, 0.1f, 0.6f);
		am.AchievementsCondition1.value = 2;
		Host.Run(1.3f);
		Assert.Equal(3, am.ScoreBallCnt);
		Host.Run(0.4f);
		Assert.Equal(2, am.ScoreBallCnt);
		GM.GameOver();
		Host.Step();
		Assert.Equal(1, am.ScoreBallCnt);

		Host.LoadScene(4);
		// Condition 2 is set to NotUse before scene 4's first step, so its title and value are
		// blanked, overwriting "x", and two balls show.
		Find<AchievementsManager>("AchievementsManager").AchievementsCondition2.condition = AchievementsCondition.Conditions.NotUse;
		desc = Dir.AchievementsDesc.transform;
		desc.Find("Achievement2Value").GetComponent<Text>().text = "x";
		Host.Step();
		Assert.Equal("", T("Achievement2Title"));
		Assert.Equal("", T("Achievement2Value"));
		Assert.Equal(2, Find<AchievementsManager>("AchievementsManager").ScoreBallCnt);
	}

	[Fact]
	public void TeamMovesOnlyWhenPlayable()
	{
		// During the level 2 intro, input moves nobody. Once playable, the gunner moves 2 units in
		// 0.5 s (4 per second) on either axis, and the collector moves by the same amount.
		Play(2);
		Vector3 g0 = Gun.position;
		Input.SetAxis("P1_Horizontal", 1);
		Host.Run(1f);
		Assert.Equal(g0, Gun.position);
		Host.Run(20f);
		Assert.True(Player.bPlayable);
		g0 = Gun.position;
		Vector3 c0 = Col.position;
		Host.Run(0.5f);
		Assert.Equal(2f, Gun.position.x - g0.x, 1);
		Assert.Equal(Gun.position.x - g0.x, Col.position.x - c0.x, 3);
		Input.SetAxis("P1_Horizontal", 0);
		Input.SetAxis("P1_Vertical", -1);
		g0 = Gun.position;
		Host.Run(0.25f);
		Assert.Equal(1f, Gun.position.y - g0.y, 1);

		// PlayerAndMeleeAttackerMoveOff and the INGAMEMENUPLAY state each stop movement.
		GM.PlayerAndMeleeAttackerMoveOff = true;
		g0 = Gun.position;
		Host.Run(0.5f);
		Assert.Equal(g0, Gun.position);
		GM.PlayerAndMeleeAttackerMoveOff = false;
		GM.GS = GameState.INGAMEMENUPLAY;
		Host.Run(0.5f);
		Assert.Equal(g0, Gun.position);
	}

	[Fact]
	public void JoystickMovesTeamAndRigMakesEventSystem()
	{
		Play();
		// The joystick rig must leave an EventSystem in the scene.
		Assert.NotNull(Object.FindObjectOfType<EventSystem>());
		var joy = Find<Joystick_back>("Joystick");
		Assert.True(joy.gameObject.activeSelf);
		var stick = joy.joystickImg.transform;
		// The release shows the rest position is (150,150), so the press offset is (300,400), of
		// length 500. Cut to length 100, it puts the knob at (210,230), and the team then moves
		// 0.5 s × 4 × (0.6,0.8) = (1.2,1.6).
		joy.OnPointerDown(new PointerEventData(null) { position = new Vector2(450, 550) });
		Assert.Equal(new Vector3(210, 230, 0), stick.position);
		Vector3 g0 = Gun.position;
		Host.Run(0.5f);
		Assert.Equal(1.2f, Gun.position.x - g0.x, 2);
		Assert.Equal(1.6f, Gun.position.y - g0.y, 2);

		// An offset of (0,50) is within the limit of 100, so the knob goes straight there; release
		// recentres it and stops the team.
		joy.OnDrag(new PointerEventData(null) { position = new Vector2(150, 200) });
		Assert.Equal(new Vector3(150, 200, 0), stick.position);
		joy.OnPointerUp(null);
		Assert.Equal(new Vector3(150, 150, 0), stick.position);
		g0 = Gun.position;
		Host.Run(0.5f);
		Assert.Equal(g0, Gun.position);

		// A horizontal-only stick takes only the horizontal part of a press.
		joy.axesToUse = Joystick_back.AxisOption.OnlyHorizontal;
		// Start is sent again so the new axis option takes effect; the horizontal part, 300, is
		// then capped at 100, giving (250,150).
		joy.SendMessage("Start");
		joy.OnPointerDown(new PointerEventData(null) { position = new Vector2(450, 550) });
		Assert.Equal(new Vector3(250, 150, 0), stick.position);
	}
}
