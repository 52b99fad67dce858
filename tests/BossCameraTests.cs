/*
 * Drives the boss fight and the camera scripts through the game host and checks their state after
 * each stretch of frames. Fight loads stage 3 with a boss built in, then runs until play starts.
 * The build adds the named child objects the boss tests look up, two gates, two rows of laser
 * pads, a laser box and the page-two walk on the team. The boss tests move the fight on in two
 * ways: they let time pass with Host.Run, and they call animation-event methods such as
 * DamagedAniEnd and Attack_Type1 by hand. The camera tests place the gunner and collector
 * themselves and read the main camera after each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;
using S = MB218.ENEMY_STATE;

public class BossCameraTests : GameTest
{
	/// <summary>
	/// Creates an object named n under p at (x, y) through Obj and returns a newly added component
	/// of type T on it.
	/// </summary>
	static T Add<T>(string n, Transform p, float x = 0, float y = 0) where T : Component => Obj(n, p, x, y).AddComponent<T>();
	/// <summary>
	/// GameObject.Find returns null for an unknown name, so a misspelt name fails the test here
	/// with a NullReferenceException.
	/// </summary>
	static Transform T(string n) => GameObject.Find(n).transform;
	static Vector3 V(float x, float y) => new Vector3(x, y, 0);

	/// <summary>
	/// Builds the two boss-triggered gates at x -2 and 2, y 7, each with an Animation child; Fight
	/// hands the same array to both the boss and the page-two walk.
	/// </summary>
	static GateTrigger[] Gates() => new[] { -2f, 2f }.Select(x =>
	{
		var g = Add<GateTrigger>("Gate", null, x, 7);
		g.TriggerType = Triggers.BossTirigger;
		Add<Animation>("ani", g.transform);
		return g;
	}).ToArray();

	/// <summary>
	/// Builds two pads at x -4 and 5 on height y, each with a trigger collider, listing only itself
	/// as partner, holding no laser box and keeping its laser on for 0.3 s; Fight later gives the
	/// upper row's first pad a laser.
	/// </summary>
	static LaserTrigger[] Pads(float y) => new[] { -4f, 5f }.Select(x =>
	{
		var p = Add<LaserTrigger>("Pad", null, x, y);
		p.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		p.laserTrigger = new[] { p };
		p.lasersBox = new Laserbox[0];
		p.LaserTime = 0.3f;
		return p;
	}).ToArray();

	/// <summary>
	/// speed becomes the boss's normal speed and speed + 1 its berserk speed, so Fight(0) keeps the
	/// boss still while berserk moves it at 1.
	/// </summary>
	static MB218 Fight(float speed = 2)
	{
		MB218 m = null;
		Play(3, () =>
		{
			var b = Obj("MB218", null, 0, 4, "MB218");
			b.AddComponent<Animator>();
			b.AddComponent<BoxCollider2D>().size = V(2, 2);
			m = b.AddComponent<MB218>();
			var bt = b.transform;
			var wp = Obj("BossWayPoint", bt).transform;
			Obj("W0", wp); Obj("W1", wp, -3, 1);
			Obj("MiddlePos", bt);
			var gage = Obj("gage", bt).transform;
			// Ten gauge pips match MaxHp 10: after one hit, pip 9 is hidden and pip 8 is still
			// shown.
			for (int i = 0; i < 10; i++) Obj("c", gage);
			var fx = Obj("AttackEffect", bt).transform;
			Obj("Type0", fx);
			var pr = Obj("prediction", Obj("Type1", fx).transform).transform;
			// Five hidden aim lines; Attack_Type1 turns all of them on, and five boss bullets go
			// out with them.
			for (int i = 0; i < 5; i++) Add<LineRenderer>("l", pr).gameObject.SetActive(false);
			var t2 = Obj("Type2", fx).transform;
			Add<SpriteRenderer>("TargetWarring", t2);
			Obj("Shadow", t2).SetActive(false);
			var sh = Obj("Shield", bt).transform;
			b.GetComponent<MB218_Attack>().ShelidObj = new[] { Obj("s0", sh), Obj("s1", sh), Obj("s2", sh) };
			m.ENEMY_state = S.IDLE;
			// MaxHp 10 is where every hp count in the tests starts; BerserkerCooltime 3 fits the
			// 3.1 s HpSixWalksToPageTwoThenBerserks waits for berserk to end.
			m.Boss = new BossState { MaxHp = 10, NormalSpeed = speed, BerserkerSpeed = speed + 1, BerserkerCooltime = 3 };
			m.Player = new[] { T("T1gunner"), T("T1collector") };
			m.AttackEffects = new List<AttackEffect>();
			// The bullet prefab gets an AttackRange so the tests can pick out this boss's bullets
			// by its MB field.
			m.BulletObj = Host.Prefab("BossBullet");
			m.BulletObj.AddComponent<CircleCollider2D>().isTrigger = true;
			m.BulletObj.AddComponent<AttackRange>();
			m.BoxObj = Host.Prefab("FallBox");
			m.BoxObj.AddComponent<MB218_LaserBox>().BoxObj = Host.Prefab("LaserBox");
			// The four parts keep this order in ModeObject, which ModeChange swaps between normal
			// and rage sprites; each sits under its own part object so that object can be hidden.
			foreach (var n in new[] { "eye", "wing", "center_hole", "body" })
			{
				var s = Add<SpriteRenderer>(n, Obj("part", bt).transform);
				s.sprite = Resources.Load<Sprite>("MB218/" + n);
				m.ModeObject.Add(s.gameObject);
			}
			m.Gates = Gates();
			m.LaserTriggers1 = Pads(0);
			m.LaserTriggers2 = Pads(-5);
			// A laser box at (0, -0.5) pointing up at the boss at (0, 4); only the first upper pad
			// fires it.
			var lb = Obj("Laserbox", null, 0, -0.5f);
			lb.layer = LayerMask.NameToLayer("Laser");
			lb.AddComponent<BoxCollider2D>();
			var laser = lb.AddComponent<Laserbox>();
			laser.On = false;
			laser.Laser_direction = Direction.UP;
			Obj("LaserStartPos", lb.transform, 0, 0.6f);
			laser.LaserLine = Obj("LaserLine", lb.transform).transform;
			laser.tower_energy_Fx = Obj("Fx", lb.transform).transform;
			m.LaserTriggers1[0].lasersBox = new[] { laser };
			T("GoalArea").position = V(0, 30);
			// The page-two walk goes on the team object, leads it to the targets at y 12 and needs
			// a nav agent on every member.
			var team = T("Player1");
			var p2 = team.gameObject.AddComponent<MB218_Page2Move>();
			p2.CameraSpeed = 10;
			p2.Gates = m.Gates;
			p2.Target = new[] { Obj("T0", null, -1, 12).transform, Obj("T1", null, 1, 12).transform };
			foreach (Transform c in team) c.gameObject.AddComponent<PolyNavAgent>();
			var cs = Camera.main.GetComponent<CameraScript>();
			// yMoveMax 20 lets the camera follow the team up to y 12 in page two.
			cs.bossCamera = true;
			cs.yMoveMax = 20;
		});
		return m;
	}

	/// <summary>
	/// Gunner at (-2, 1) and collector at (4, 3): camera y goes to their middle, 2, and x stays 0
	/// without boss mode. The size is 4.7 plus 0.08 per unit of spread beyond 4; the spread is √40
	/// ≈ 6.32, giving about 4.886.
	/// </summary>
	[Fact]
	public void CameraFramesTheTeam()
	{
		Play();
		var cam = Camera.main;
		Transform g = T("T1gunner"), c = T("T1collector");
		g.position = V(-2, 1);
		c.position = V(4, 3);
		Host.Step();
		Assert.Equal(new Vector3(0, 2, -3), cam.transform.position);
		Assert.Equal(4.7f + 0.08f * (Mathf.Sqrt(40) - 4), cam.orthographicSize, 4);

		// A collector far to the right is pulled back to the view's right edge, size × aspect from
		// the camera at x 0; the width is read before the step.
		c.position = V(30, 3);
		float half = cam.orthographicSize * cam.aspect;
		Host.Step();
		Assert.Equal(half, c.position.x, 4);
	}

	/// <summary>
	/// At speed 2 the boss is moving once play starts; within 2.5 s it is in melee range of the
	/// gunner and playing its downward melee.
	/// </summary>
	[Fact]
	public void BossChasesAndMelees()
	{
		var b = Fight();
		Assert.Equal(S.MOVE, b.ENEMY_state);
		Host.Run(2.5f);
		Assert.Equal(S.ATTACKING, b.ENEMY_state);
		Assert.Equal(MB218.MB218_AttackType.AttackType0, b.Attack_Type);
		Assert.Contains("MB218_AttackType0_down", b.Ani.PlayedStates);
		Assert.True(Vector2.Distance(b.MBPos.position, b.Player[0].position) < b.AttackLength);
	}

	/// <summary>
	/// Speed 0 keeps the boss still, so its aim and landing spots can be checked exactly; PowerFull
	/// keeps its hits from killing the team.
	/// </summary>
	[Fact]
	public void SkillsFireOnCooldown()
	{
		var b = Fight(0);
		var a = b.GetComponent<MB218_Attack>();
		GameManager.me.PowerFull = true;
		Host.Run(4.1f);
		Assert.Equal(S.ATTACKING, b.ENEMY_state);
		Assert.Equal("MB218_AttackType1", b.Ani.state);
		a.Attack_Type1();
		var lines = b.GetComponentsInChildren<LineRenderer>(true);
		Assert.All(lines, l => Assert.True(l.gameObject.activeSelf));
		Assert.Equal(5, b.Bullet.Count(x => x.activeSelf && x.GetComponent<AttackRange>().MB == b));
		Vector3 aim = b.Player[0].position - b.transform.position;
		// The middle of the five lines runs from the boss toward the gunner and ends 20 units
		// away.
		Assert.Equal(b.transform.position + aim.normalized * 20, lines[2].GetPosition(1));
		Assert.Equal("TH2Bossfire", AudioSource.AllPlayed.Last().clip);
		// About 1 s later the aim lines are off, and 2 s after that every bullet is gone and the
		// boss moves again; 1.1 s more brings the falling-box attack.
		Host.Run(1.1f);
		Assert.All(lines, l => Assert.False(l.gameObject.activeSelf));
		Host.Run(2f);
		Assert.All(b.Bullet, x => Assert.False(x.activeSelf));
		Assert.Equal(S.MOVE, b.ENEMY_state);

		Host.Run(1.1f);
		Assert.Equal("MB218_AttackType2", b.Ani.state);
		a.Attack_Type2();
		var shadow = b.transform.Find("AttackEffect/Type2/Shadow").gameObject;
		Assert.True(shadow.activeSelf);
		Host.Run(.55f);
		Host.TimeStep = 1.5f; // one long frame carries the shadow the rest of its way
		Host.Step();
		Host.TimeStep = 1f / 60;
		Host.Run(.2f);
		Assert.False(shadow.activeSelf);
		// The falling box lands on the gunner; CreateBox replaces it with a single laser box on
		// the same spot and plays the two drop sounds in order.
		var box = GameObject.Find("FallBox(Clone)");
		Assert.Equal(b.Player[0].position, box.transform.position);
		box.GetComponent<MB218_LaserBox>().CreateBox();
		Host.Step();
		Assert.Null(GameObject.Find("FallBox(Clone)"));
		Assert.Equal(b.Player[0].position, Assert.Single(a.LaserBox).transform.position);
		Assert.Equal(new[] { "TH2CubeDrop1", "TH2CubeDrop2" }, AudioSource.AllPlayed.TakeLast(2).Select(p => p.clip));
	}

	/// <summary>
	/// Without boss mode the camera's y stops at 4.5 above and 0 below. In boss mode x follows the
	/// team's middle, 4 for a gunner at 2 and collector at 6, but not below 0: the middle -3 gives
	/// 0.
	/// </summary>
	[Fact]
	public void CameraKeepsItsLimitsAndZoom()
	{
		Play();
		var cam = Camera.main;
		var cs = cam.GetComponent<CameraScript>();
		Transform g = T("T1gunner"), c = T("T1collector");
		void At(float gx, float gy, float cx, float cy, int frames = 1) { g.position = V(gx, gy); c.position = V(cx, cy); Host.Step(frames); }
		At(-1, 9, 1, 9);
		Assert.Equal(4.5f, cam.transform.position.y);
		At(-1, -5, 1, -3);
		Assert.Equal(0, cam.transform.position.y);
		cs.bossCamera = true;
		At(2, 0, 6, 0);
		Assert.Equal(4, cam.transform.position.x);
		At(-4, 0, -2, 0);
		Assert.Equal(0, cam.transform.position.x);

		// From size 5 the zoom eases toward its target, about 4.7 for a close pair and about 5.4
		// for a pair 12 apart; with CameraToPlayerActive off the size is left alone.
		cam.orthographicSize = 5;
		At(-1, 0, 1, 0);
		Assert.Equal(4.992f, cam.orthographicSize, 4);
		At(-1, 0, 1, 0, 60);
		Assert.InRange(cam.orthographicSize, 4.69f, 4.7f);
		At(-6, 0, 6, 0, 100);
		Assert.InRange(cam.orthographicSize, 5.4f, 5.41f);
		CameraScript.CameraToPlayerActive = false;
		cam.orthographicSize = 5;
		At(-1, 0, 1, 0);
		Assert.Equal(5, cam.orthographicSize);
	}

	/// <summary>
	/// While shaking, the camera script stops moving the camera, which leaves y 0; two frames after
	/// the shake stops it is back at y 0, z -3. The player camera keeps x 7 and clamps the gunner's
	/// y to 0..3: -2 gives 0, 5 gives 3 and 1.5 stays.
	/// </summary>
	[Fact]
	public void ShakeHandsBackAndPlayerCameraFollowsY()
	{
		PlayerCamera pc = null;
		Play(3, () =>
		{
			pc = Add<PlayerCamera>("PlayerCamera", null, 7);
			pc.PlayerObject = T("T1gunner");
			pc.MaxYPosition = 3;
		});
		var cam = Camera.main.transform;
		var cs = cam.GetComponent<CameraScript>();
		var shake = cam.GetComponent<CameraShake>();
		shake.On = true;
		Host.Step(3);
		Assert.False(cs.cameraMove);
		Assert.NotEqual(0, cam.position.y);
		shake.On = false;
		Host.Step(2);
		Assert.True(cs.cameraMove);
		Assert.Equal(0, cam.position.y);
		Assert.Equal(-3, cam.position.z);

		var g = pc.PlayerObject;
		foreach (var (y, want) in new[] { (-2f, 0f), (5f, 3f), (1.5f, 1.5f) })
		{
			g.position = V(-1, y);
			Host.Step();
			Assert.Equal(new Vector3(7, want, -3), pc.transform.position);
		}
	}

	/// <summary>
	/// A player bullet from (0, 2) hits the Body in the melee group at (0, 3), which hides the
	/// whole group and counts one kill.
	/// </summary>
	[Fact]
	public void KilledMeleeGroupComesBackThroughTheGates()
	{
		GameObject grp = null, am = null;
		Attack_melee_Factroy[] gates = null;
		Play(3, () =>
		{
			var f = Add<MeleeFactroy>("MeleeFactroy", null);
			grp = Obj("Melee", f.transform, 0, 3);
			am = Obj("AttackMelees", grp.transform);
			var at = Obj("Attacker_melee", am.transform);
			at.AddComponent<Enemy_Player>();
			Obj("Body", at.transform, 0, 0, "Enemy").AddComponent<BoxCollider2D>();
			Obj("Defender", am.transform);
			gates = new[] { -3f, 3f }.Select(x =>
			{
				var a = Add<Animator>("Gate", f.transform, x, 5).gameObject.AddComponent<Attack_melee_Factroy>();
				a.AttackMelees = am;
				a.Pos = Obj("Pos", a.transform, 0, -1).transform;
				return a;
			}).ToArray();
		});
		Shoot("Bullet", Direction.UP, 0, 2);
		Host.Step(10);
		Assert.False(grp.activeSelf);
		Assert.Equal(1, GameManager.me.KillEnemy);
		// The gates stay idle until between 4.8 and 5.1 s, then both play Floor_gate; Resurrection
		// on the gate at x 3 shows the group at that gate's Pos, one unit below, at (3, 4).
		Host.Run(4.8f);
		Assert.Null(gates[0].Ani.state);
		Host.Run(0.3f);
		Assert.All(gates, x => Assert.Equal("Floor_gate", x.Ani.state));
		gates[1].Resurrection();
		Assert.True(grp.activeSelf);
		Assert.Equal(V(3, 4), am.transform.position);
	}

	/// <summary>
	/// The mouse goes to (340, 600): the screen centre (640, 360) plus 120 pixels per unit times
	/// the button's offset. The click starts build index 4 and sets the mode from 1vs1 to single.
	/// </summary>
	[Fact]
	public void MenuButtonStartsItsStage()
	{
		GameManager.GM = GameMode.MULTI1vs1;
		Load(StageSelect);
		// Menu_3 sits at (-2.5, 2); the camera shows 3 units above its centre in 360 pixels.
		Input.SetMousePosition(new Vector3(640 - 2.5f * 120, 360 + 2 * 120, 0));
		Input.SetMouseButton(0, true);
		Host.Step();
		Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(GameMode.SINGLE, GameManager.GM);
	}

	/// <summary>
	/// After one frame the label shows 1.7 ms, a tenth of a 16.7 ms step; 200 frames later it has
	/// settled on the host's 1/60 s step.
	/// </summary>
	[Fact]
	public void FpsLabelShowsSmoothedTime()
	{
		Host.Build(() => Obj("FPS").AddComponent<FPSDisplay>());
		Host.Step();
		Assert.Equal("1.7 ms (600 fps)", Assert.Single(GUI.Labels));
		Host.Step(200);
		Assert.Equal("16.7 ms (60 fps)", Assert.Single(GUI.Labels));
	}

	/// <summary>
	/// Reflection calls, with no arguments, each public instance method SoundManager declares, and
	/// each call must record a clip named after the method at volume 1. Playclip on
	/// AnimationManager plays the given clip at 0.9.
	/// </summary>
	[Fact]
	public void EachSoundPlaysItsClip()
	{
		Load(3);
		var src = SoundManager.me.GetComponent<AudioSource>();
		foreach (var m in typeof(SoundManager).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			m.Invoke(SoundManager.me, null);
			Assert.Equal(new PlayedSound(m.Name, 1, true), src.Played.Last());
		}
		Assert.Equal(16, src.Played.Count);

		var am = Add<AudioSource>("Anim", null).gameObject.AddComponent<AnimationManager>();
		Host.Step();
		am.SendMessage("Playclip", Resources.Load<AudioClip>("Sounds/Fire"));
		Assert.Equal(new PlayedSound("Fire", 0.9f, true), am.audio.Played.Single());
	}

	/// <summary>
	/// Dawn_small has started exactly once by 17.8 s, and hiding the second tutorial message
	/// afterwards does not start it again.
	/// </summary>
	[Fact]
	public void Level17SwitchesBgmOnce()
	{
		Load(17);
		var src = SoundManager.me.GetComponent<AudioSource>();
		Host.Run(17.8f);
		Assert.Equal(new PlayedSound("Dawn_small", 1, false), src.Played.Single());
		Assert.True(src.isPlaying);
		GameObject.Find("Canvas").GetComponent<MsgDirector>().Tuto_msg2.SetActive(false);
		Host.Step(2);
		Assert.Single(src.Played);
	}

	/// <summary>
	/// The first hit takes hp from 10 to 9, puts the boss in Damaged and hides the gauge, leaving
	/// one pip per hp; a second bullet in that state is used up without damage.
	/// </summary>
	[Fact]
	public void HitsLowerHpUntilDeath()
	{
		var b = Fight(0);
		var a = b.GetComponent<MB218_Attack>();
		var gage = b.transform.Find("gage");
		Shoot("Bullet", Direction.UP, 0, 2);
		Host.Step(10);
		Assert.Equal(9, b.nHp);
		Assert.Equal(S.Damaged, b.ENEMY_state);
		Assert.Equal("Damaged", b.Ani.state);
		Assert.False(gage.gameObject.activeSelf);
		Assert.False(gage.GetChild(9).gameObject.activeSelf);
		Assert.True(gage.GetChild(8).gameObject.activeSelf);
		Shoot("Bullet", Direction.UP, 0, 2);
		Host.Step(10);
		Assert.Equal(9, b.nHp);
		Assert.Null(GameObject.Find("Bullet(Clone)"));

		// Ending the damage animation sends the boss jumping at the collector with its shields
		// hidden. The jump ends on the W1 waypoint, and BerserkerChangeEnd brings back the gauge
		// and idle state.
		b.DamagedAniEnd();
		Assert.Equal(S.JumpMove, b.ENEMY_state);
		Assert.Equal("MB218_Hp_MoveEvent", b.Ani.state);
		Assert.Equal(MB218.TargetPlayers.Collecter, b.TargetPlayer);
		Assert.False(a.ShelidObj[0].transform.parent.gameObject.activeSelf);
		a.Attack_Type4_Move(MB218_Attack.JumpUse.Event);
		Host.Run(1.5f);
		Assert.Equal(b.WayPoint[1].position, b.transform.position);
		Assert.Contains("Attack4MoveEnd", b.Ani.Triggers);
		b.SendMessage("BerserkerChangeEnd");
		Assert.True(gage.gameObject.activeSelf);
		Assert.Equal(S.IDLE, b.ENEMY_state);

		// A hit from 9 to 8 brings no berserk, one from 4 to 3 does and lowers the window, and a
		// hit from 1 kills at once without DamagedAniEnd.
		b.Damaged(1);
		b.DamagedAniEnd();
		Assert.Equal(8, b.nHp);
		Assert.False(b.OnPowerful);
		Assert.Equal(S.IDLE, b.ENEMY_state);
		b.nHp = 4;
		b.Damaged(1);
		b.DamagedAniEnd();
		Assert.False(b.Ani.Bools["WindowUp"]);
		Assert.Equal("BerserkerMove", b.Ani.state);
		Assert.Equal(8, b.Boss.BerserkerCurrentTime, 1);
		Assert.Equal(S.JumpMove, b.ENEMY_state);
		b.SendMessage("BerserkerChangeEnd");
		b.nHp = 1;
		b.Damaged(1);
		Assert.Equal(S.Die, b.ENEMY_state);
		Assert.Equal("Die", b.Ani.state);
	}

	/// <summary>
	/// A hit from 7 to 6 opens both gates, stops the team and raises the window. 5.5 s later the
	/// team is at y 12, the camera's lower limit is 10.5, control is back, the gates are shut and
	/// the boss is berserk at speed 0 + 1.
	/// </summary>
	[Fact]
	public void HpSixWalksToPageTwoThenBerserks()
	{
		var b = Fight(0);
		var gates = b.Gates;
		var cs = Camera.main.GetComponent<CameraScript>();
		b.nHp = 7;
		b.Damaged(1);
		b.DamagedAniEnd();
		Assert.All(gates, g => Assert.Equal("gate", g.gate_ani.lastPlayed));
		Assert.True(GameManager.me.PlayerAndMeleeAttackerMoveOff);
		Assert.True(b.Ani.Bools["WindowUp"]);
		Host.Run(5.5f);
		Assert.Equal(12, T("T1gunner").position.y);
		Assert.True(Camera.main.transform.position.y >= 10.5f);
		Assert.Equal(10.5f, cs.yMoveMin);
		Assert.False(GameManager.me.PlayerAndMeleeAttackerMoveOff);
		Assert.All(gates, g => Assert.Equal("gate_close", g.gate_ani.lastPlayed));
		Assert.Equal("Berserker", b.Ani.state);
		Assert.True(b.OnPowerful);
		Assert.Equal(1, b.fSpeed);

		// ModeChange(1) gives eye and body their rage sprites, shows the wing and hides the centre
		// hole's part. After BerserkerChangeEnd and 3.1 s the boss is back at speed 0 in the Event
		// state, and ModeChange(0) undoes each swap.
		b.ModeChange(1);
		var sr = b.ModeObject.Select(o => o.GetComponent<SpriteRenderer>()).ToArray();
		Assert.Equal(new[] { "eye_rage", "wing", "center_hole", "body_rage" }, sr.Select(r => r.sprite.name));
		Assert.True(sr[1].enabled);
		Assert.False(sr[2].transform.parent.gameObject.activeSelf);
		b.SendMessage("BerserkerChangeEnd");
		Assert.False(b.OnPowerful);
		Host.Run(3.1f);
		Assert.Equal(S.Event, b.ENEMY_state);
		Assert.Equal("Berserker_end", b.Ani.state);
		Assert.Equal(0, b.fSpeed);
		b.ModeChange(0);
		Assert.Equal(new[] { "eye", "wing", "center_hole", "body" }, sr.Select(r => r.sprite.name));
		Assert.False(sr[1].enabled);
		Assert.True(sr[2].transform.parent.gameObject.activeSelf);
	}

	/// <summary>
	/// The cube pushed onto the first upper pad fires the laser under the boss, costing it 1 hp and
	/// stopping the team. After the damage animation the boss gets within 1 unit of the spot 1.2
	/// above the pad. Destroying the box hides the cube and clears the pad, and LaserTriggerEnd
	/// gives control back.
	/// </summary>
	[Fact]
	public void LaserHitSmashesThePadBoxes()
	{
		var b = Fight();
		var pad = b.LaserTriggers1[0];
		var cube = T("Cube");
		cube.position = pad.transform.position;
		Host.Step(3);
		Assert.True(pad.IsBox && pad.IsLaser);
		Assert.Equal(9, b.nHp);
		Assert.True(GameManager.me.PlayerAndMeleeAttackerMoveOff);
		b.DamagedAniEnd();
		Assert.Equal(S.BrockenBox, b.ENEMY_state);
		Host.Run(3f);
		Assert.Equal("box_Atk1", b.Ani.state);
		Assert.True(Vector2.Distance(b.MBPos.position, pad.transform.position + Vector3.up * 1.2f) <= 1);
		b.LaserTriggerBoxDestroy();
		Assert.False(cube.gameObject.activeSelf);
		Assert.False(pad.IsBox || pad.IsLaser);
		Assert.NotNull(GameObject.Find("Effect_PlayerCrush(Clone)"));
		b.LaserTriggerEnd();
		Assert.False(GameManager.me.PlayerAndMeleeAttackerMoveOff);
		Assert.Equal(S.JumpMove, b.ENEMY_state);
	}

	/// <summary>
	/// OnShelid(1) shows one shield at a time, shield 1 after 3 frames and shield 0 six frames
	/// later; OnShelid(0) hides the whole ring.
	/// </summary>
	[Fact]
	public void ShieldsRotateAndRayChasesTarget()
	{
		var b = Fight(0);
		var a = b.GetComponent<MB218_Attack>();
		a.OnShelid(1);
		Host.Step(3);
		Assert.Equal(new[] { false, true, false }, a.ShelidObj.Select(o => o.activeSelf));
		Host.Step(6);
		Assert.Equal(new[] { true, false, false }, a.ShelidObj.Select(o => o.activeSelf));
		a.OnShelid(0);
		Assert.False(a.ShelidObj[0].transform.parent.gameObject.activeSelf);

		RayEffect r = null;
		Host.Build(() =>
		{
			r = Add<LineRenderer>("Ray", b.transform).gameObject.AddComponent<RayEffect>();
			r.Move = true;
			r.Speed = 3;
			r.StartPos = b.MBPos;
			r.AttackRange = Obj("Hit", null).transform;
		});
		// The ray's end starts at the stored player position and moves toward the gunner at Speed
		// units per second: one 1/60 s frame moves it 3/60 = 0.05 units, and the line's second
		// point and the hit object follow.
		Assert.Equal((Vector3)a.PlayerCurrentPos, r.EndPos);
		Vector3 start = r.EndPos, to = b.Player[0].position - start;
		Host.Step();
		Assert.True(start + to.normalized * 3 / 60 == r.EndPos);
		Assert.Equal(r.EndPos, r.GetComponent<LineRenderer>().GetPosition(1));
		Assert.Equal(r.EndPos, r.AttackRange.position);
	}
}
