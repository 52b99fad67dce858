/*
 * Checks stage pieces by building them into stage 3 or the multi scene and stepping time: lasers
 * and battery holes, gates, switches and pads, turrets, bullets, movers, patrol bots, ammo, the
 * goal and the artillery pad. Builders such as Box, Laser, Gate, Turret and Bot set just the
 * fields each piece reads. LaserStage keeps its laser, hole and gate in fields for the two laser
 * tests. At moves a named object and runs three frames so contacts register, and Span records a
 * value's lowest and highest over frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelObjectTests : GameTest
{
	Laserbox L;
	BatteryHole H;
	GateTrigger G;

	static GameObject Box(string n, float x, float y, string tag = null, bool trig = true, Transform p = null)
	{
		var g = Scenes.Obj(n, p, x, y, tag);
		g.AddComponent<BoxCollider2D>().isTrigger = trig;
		return g;
	}

	/// <summary>
	/// A solid box on the Laser layer; its start point sits half a unit toward the beam's
	/// direction, and on sets whether it fires from the start.
	/// </summary>
	static Laserbox Laser(float x, float y, Direction d, bool on = true)
	{
		var g = Box("Laserbox", x, y, null, false);
		g.layer = LayerMask.NameToLayer("Laser");
		var l = g.AddComponent<Laserbox>();
		l.Laser_direction = d;
		l.On = on;
		l.LaserStartPos = Scenes.Obj("LaserStartPos", g.transform, 0, d == Direction.UP ? .5f : -.5f).transform;
		l.LaserLine = Scenes.Obj("LaserLine", g.transform).transform;
		l.tower_energy_Fx = Scenes.Obj("Fx", g.transform).transform;
		return l;
	}

	static GateTrigger Gate(Triggers t, float x, GameObject connect)
	{
		var g = Box("Gate", x, 0).AddComponent<GateTrigger>();
		g.TriggerType = t;
		g.ConnectObject = connect;
		Scenes.Obj("Door", g.transform).AddComponent<Animation>();
		return g;
	}

	/// <summary>
	/// A solid turret tagged tag that waits begin seconds, then fires enemy bullets downward every
	/// 0.5 s; Fx is its first child and Light its second.
	/// </summary>
	static Tower Turret(string tag, float x, float y, float begin)
	{
		var g = Box("Tower", x, y, tag, false);
		g.AddComponent<SpriteRenderer>();
		var t = g.AddComponent<Tower>();
		t.fBeginFireDelayTime = begin;
		t.fFireDelay = .5f;
		t.bulletobj = Scenes.BulletPrefab("EBullet", Direction.DOWN);
		t.tower_energy_Fx = Scenes.Obj("Fx", g.transform).transform;
		Scenes.Obj("Light", g.transform);
		return t;
	}

	/// <summary>The lowest and highest a value reaches over some frames.</summary>
	static (float min, float max) Span(int frames, System.Func<float> value)
	{
		float min = float.MaxValue, max = float.MinValue;
		for (int i = 0; i < frames; i++)
		{
			Host.Step();
			min = Mathf.Min(min, value());
			max = Mathf.Max(max, value());
		}
		return (min, max);
	}

	static Transform At(string n, float x, float y)
	{
		var t = GameObject.Find(n).transform;
		t.position = new Vector3(x, y, 0);
		Host.Step(3);
		return t;
	}

	/// <summary>
	/// A laser at (6, 2) firing down at a gravity-free battery hole at (6, -3), and a laser-type
	/// gate at x 8 tied to the hole.
	/// </summary>
	void LaserStage() => Play(3, () =>
	{
		L = Laser(6, 2, Direction.DOWN);
		var h = Scenes.Obj("Hole", null, 6, -3, "BatteryHole");
		H = h.AddComponent<BatteryHole>();
		h.GetComponent<Rigidbody2D>().gravityScale = 0;
		G = Gate(Triggers.LaserTriggers, 8, h);
	});

	[Fact]
	public void LaserPowersHoleAndOpensItsGate()
	{
		LaserStage();
		Host.Step(2);
		Assert.True(H.TakeLaser);
		Assert.Equal("Laser_Trigger_on", H.GetComponent<SpriteRenderer>().sprite.name);
		// The beam's end effect sits at y -3.5, half a unit below the hole's centre.
		Assert.Equal(.8f, L.LaserLine.localScale.x, 3);
		Assert.Equal(-3.5f, L.tower_energy_Fx.position.y, 3);
		Assert.True(G.bOpenGate);
		Assert.Equal("gate", G.gate_ani.lastPlayed);
	}

	/// <summary>
	/// A hole 0.3 off the beam's centre line gets no power, and its gate plays its closing
	/// animation. With the gunner put in the beam and 1.1 s run, the hole is powered again; turning
	/// the laser off cuts the power and hides the line and end effect.
	/// </summary>
	[Fact]
	public void BeamPowersOnlyNearCentreKillsAndIsResetWithTheStage()
	{
		LaserStage();
		H.transform.position = new Vector3(6.3f, -3);
		Host.Run(1.1f);
		Assert.False(H.TakeLaser);
		Assert.False(G.bOpenGate);
		Assert.Equal("gate_close", G.gate_ani.lastPlayed);

		At("T1gunner", 6, 0);
		Host.Run(1.1f);
		Assert.True(H.TakeLaser);

		L.On = false;
		Host.Step();
		Assert.False(H.TakeLaser);
		Assert.False(L.LaserLine.gameObject.activeSelf);
		Assert.False(L.tower_energy_Fx.gameObject.activeSelf);
	}

	/// <summary>
	/// The cube swaps to the second sprite only while on the switch at (3, 3): 3.5 is still the
	/// first, 3.2 the second and 1 the first again. On the button the line dims grey and the bolt
	/// hides; off it the line turns green, and the bolt returns 1.1 s after the gunner dies.
	/// </summary>
	[Fact]
	public void CubeSwapsOnSwitchAndDimsButtonGate()
	{
		SpriteRenderer line = null;
		GameObject bolt = null;
		Play(3, () =>
		{
			Box("Switch", 3, 3, "Switch");
			var b = Box("Button", 3, 6).AddComponent<GateTrigger>();
			line = Scenes.Obj("Line", b.transform).AddComponent<SpriteRenderer>();
			line.sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero);
			line.sprite.name = "BatteryLine";
			bolt = Scenes.Obj("Bolt", b.transform);
		});
		var sr = GameObject.Find("Cube").GetComponent<SpriteRenderer>();
		string Cube(float y) { At("Cube", 3, y); return sr.sprite.name; }
		Assert.Equal("Squareobj", Cube(3.5f));
		Assert.Equal("Squareobj2", Cube(3.2f));
		Assert.Equal("Squareobj", Cube(1));

		Cube(6.2f);
		Assert.Equal(new Color(.3f, .3f, .3f, .8f), line.color);
		Assert.False(bolt.activeSelf);
		Cube(9);
		Assert.Equal(Color.green, line.color);

		Find<Player>("T1gunner").Playerdie();
		Host.Run(1.1f);
		Assert.True(bolt.activeSelf);
	}

	/// <summary>
	/// A and B list each other, so the cube on A alone fires nothing until the gunner stands on B;
	/// A's laser then runs for its LaserTime of 1 s. P lists no partner and fires alone.
	/// </summary>
	[Fact]
	public void PadsFireTheirLasersForLaserTimeOnceAllArePressed()
	{
		ButtonTrigger a = null, b = null;
		LaserTrigger p = null;
		Laserbox l1 = null, l2 = null;
		Play(3, () =>
		{
			l1 = Laser(12, 5, Direction.UP, false);
			l2 = Laser(16, 5, Direction.UP, false);
			a = Box("A", 12, 0).AddComponent<ButtonTrigger>();
			b = Box("B", 14, 0).AddComponent<ButtonTrigger>();
			a.laserTrigger = new[] { b };
			b.laserTrigger = new[] { a };
			a.lasersBox = new[] { l1 };
			b.lasersBox = new Laserbox[0];
			a.LaserTime = 1;
			p = Box("P", 16, 0).AddComponent<LaserTrigger>();
			p.laserTrigger = new LaserTrigger[0];
			p.lasersBox = new[] { l2 };
			p.LaserTime = 1;
		});
		At("Cube", 12, 0);
		Assert.True(a.On);
		Assert.False(l1.On);
		At("T1gunner", 14, 0);
		Assert.True(l1.On);
		Assert.True(l1.LaserLine.gameObject.activeSelf);
		Host.Run(1);
		Assert.False(l1.On);

		At("Cube", 16, 0);
		Assert.True(l2.On);
		Host.Run(1);
		Assert.False(l2.On);
	}

	[Fact]
	public void TowerFiresAfterItsBeginDelayThenEveryFireDelay()
	{
		Tower t = null, bare = null;
		Play(3, () =>
		{
			t = Turret("Enemy", 20, 5, 1);
			// A red turret without an energy effect still starts, and its Hp is restored.
			bare = Turret("Enemy", 24, 5, 99);
			bare.tower_energy_Fx = null;
		});
		// InitializeStart brings an hp of 0 back to 1.
		bare.Hp = 0;
		bare.InitializeStart();
		Assert.Equal(1, bare.Hp);
		int Shots() => Object.FindObjectsOfType<Bullet>().Count(b => b.Master == t.gameObject);
		Assert.Equal(0, Shots());
		// With a 1 s start and 0.5 s between shots: none at 0.9 s, one at 1.1 and 1.4 s, two at
		// 1.7 s.
		Host.Run(.9f);
		Assert.Equal(0, Shots());
		Host.Run(.2f);
		Assert.Equal(1, Shots());
		Host.Run(.3f);
		Assert.Equal(1, Shots());
		Host.Run(.3f);
		Assert.Equal(2, Shots());
		Assert.Equal("Turret_red", t.GetComponent<SpriteRenderer>().sprite.name);
	}

	/// <summary>
	/// Yellow turrets at x 20 and 22 are each other's ConnectionObj. One player bullet from (20, 0)
	/// breaks the first and the chain breaks the second, for two kills; the first loses its
	/// collider and its energy effect.
	/// </summary>
	[Fact]
	public void PlayerBulletBreaksYellowTurretAndItsChain()
	{
		Tower y1 = null, y2 = null;
		Play(3, () =>
		{
			y1 = Turret("EEnemy", 20, 2, 99);
			y2 = Turret("EEnemy", 22, 2, 99);
			y1.ConnectionObj = y2.gameObject;
			y2.ConnectionObj = y1.gameObject;
		});
		var s = Shoot("Bullet", Direction.UP, 20, 0);
		Host.Run(.5f);
		Assert.True(s == null);
		Assert.Equal(2, GameManager.me.KillEnemy);
		Assert.Equal("Turret_Yellow_break", y2.GetComponent<SpriteRenderer>().sprite.name);
		Assert.False(y1.GetComponent<BoxCollider2D>().enabled);
		Assert.False(y1.transform.GetChild(0).gameObject.activeSelf);
	}

	/// <summary>
	/// A straight bullet moves 2 units in 0.25 s, and a guided one moves the same 2 along x toward
	/// (30, 0). One started at y 49.9 is gone within 0.25 s, and one with fLifetime 0.5 outlives
	/// 0.25 s but not 0.55 s.
	/// </summary>
	[Fact]
	public void BulletsTravelGuideExpireAndLeaveTheLimits()
	{
		Play();
		var up = Shoot("Bullet", Direction.UP, 20, 0);
		var g = Shoot("Bullet", Direction.GUIDED, 24, 0);
		g.TargetPos = new Vector3(30, 0);
		var s = Shoot("Bullet", Direction.DOWN, 28, 0);
		s.fLifetime = .5f;
		var o = Shoot("Bullet", Direction.UP, 32, 49.9f);
		Host.Run(.25f);
		Assert.Equal(2, up.transform.position.y, 1);
		Assert.Equal(26, g.transform.position.x, 1);
		Assert.Equal(0, g.transform.position.y, 1);
		Assert.True(o == null);
		Assert.True(s != null);
		Host.Run(.3f);
		Assert.True(s == null);
		Assert.True(up != null);
	}

	/// <summary>
	/// A player bullet into the wall is destroyed with a blocked effect. One into the melee at x 24
	/// kills it, counts one kill and opens the enemy-kill gate tied to it. An enemy bullet into the
	/// melee at x 28 is removed and leaves that melee alive.
	/// </summary>
	[Fact]
	public void BulletsBlockOnWallsAndKillEnemiesUnlessEnemyBullets()
	{
		GameObject e1 = null, e2 = null;
		GateTrigger gate = null;
		Play(3, () =>
		{
			Box("Wall", 20, 2, "Wall", false);
			foreach (var x in new[] { 24, 28 })
			{
				var e = Scenes.Obj("Melee" + x, null, x, 2);
				e.AddComponent<Enemy_Player>();
				Box("Body", 0, 0, "Enemy", false, e.transform);
				if (x == 24) e1 = e; else e2 = e;
			}
			gate = Gate(Triggers.EnemyKillTriggers, 32, e1);
		});
		var w = Shoot("Bullet", Direction.UP, 20, 0);
		Shoot("Bullet", Direction.UP, 24, 0);
		Shoot("EBullet", Direction.UP, 28, 0);
		Host.Run(.5f);
		Assert.True(w == null);
		Assert.NotNull(GameObject.Find("P1Gun_blocked(Clone)"));
		Assert.False(e1.activeSelf);
		Assert.True(e2.activeSelf);
		Assert.Null(GameObject.Find("EBullet(Clone)"));
		Assert.Equal(1, GameManager.me.KillEnemy);
		Assert.True(gate.bOpenGate);
	}

	/// <summary>
	/// A patrol bot at x with three local nodes (0, 0), (2, 0) and (2, 2), speed 2 and no node
	/// animations; Scenes.Set writes Bot_Type.
	/// </summary>
	static PatrolBot Bot(float x, PatrolBot.Bot_TYPE type)
	{
		var g = Scenes.Obj("Bot", null, x, 0);
		g.AddComponent<Animator>();
		var b = g.AddComponent<PatrolBot>();
		Scenes.Set(b, "Bot_Type", type);
		b.NodeCount = 3;
		b.Speed = 2;
		b.Ani = new List<bool> { false, false, false };
		b.MoveObject = Scenes.Obj("Body", g.transform).transform;
		b.NodePos = new List<Transform>();
		for (int i = 0; i < 3; i++) b.NodePos.Add(Scenes.Obj("" + i, g.transform, i > 0 ? 2 : 0, i > 1 ? 2 : 0).transform);
		return b;
	}

	/// <summary>
	/// Started 2 units right of a wall at x 4, the mover reaches 5.5 in 0.5 s, stops on contact and
	/// reverses; a player placed at 6.2 leaves it reversed.
	/// </summary>
	[Fact]
	public void MoverGoesUntilItHitsSomethingThenTurnsBack()
	{
		MoveEngine m = null;
		Play(3, () =>
		{
			Box("Wall", 4, -3, "Wall", false);
			var g = Box("Mover", 6, -3, null, false);
			g.AddComponent<Rigidbody2D>();
			m = g.AddComponent<MoveEngine>();
			m.bMove = true;
		});
		Host.Run(.5f);
		Assert.Equal(5.5f, m.transform.position.x, 1);
		Host.Run(1);
		Assert.True(m.inverseDirection);
		Assert.Equal(5.5f, m.transform.position.x, 1);
		At("T1gunner", 6.2f, -3);
		Assert.True(m.inverseDirection);
	}

	/// <summary>
	/// After 0.5 s: the rotator at fSpeed 90 has turned about 45°, the self-rotator with fRot_speed
	/// 2 about 50°, and the saw with rot_speed 3 90° from its start.
	/// </summary>
	[Fact]
	public void RotatorsTurnByTheirSpeeds()
	{
		MoveEngine r = null, s = null;
		Saw_blades_rotate saw = null;
		Play(3, () =>
		{
			r = Scenes.Obj("R", null, 20, 0).AddComponent<MoveEngine>();
			r.bRotate = true;
			r.direction = DIRECTION.Left;
			r.fSpeed = 90;
			s = Scenes.Obj("S", null, 22, 0).AddComponent<MoveEngine>();
			s.bSelfrotate = true;
			s.fRot_speed = 2;
			saw = Scenes.Obj("Saw", null, 24, 0).AddComponent<Saw_blades_rotate>();
			saw.rot_speed = 3;
		});
		float z0 = saw.transform.localEulerAngles.z;
		Host.Run(.5f);
		Assert.InRange(r.transform.localEulerAngles.z, 44, 46);
		Assert.InRange(s.transform.localEulerAngles.z, 48, 52);
		Assert.Equal(90, Mathf.DeltaAngle(z0, saw.transform.localEulerAngles.z), 1);
	}

	[Fact]
	public void PatrolBotsFollowTheirNodesByType()
	{
		PatrolBot one = null, loop = null, ping = null, ani = null;
		Play(3, () =>
		{
			one = Bot(20, PatrolBot.Bot_TYPE.ONE);
			loop = Bot(24, PatrolBot.Bot_TYPE.LOOP);
			ping = Bot(28, PatrolBot.Bot_TYPE.PINGPONG);
			ani = Bot(32, PatrolBot.Bot_TYPE.LOOP);
			ani.Ani[1] = true;
		});
		// In 2.5 s at 2 units per second a bot covers 5 units. ONE stops at the last node (2, 2)
		// after 4 units. LOOP heads back diagonally to node 0 and is near (1, 1), and PINGPONG
		// turns back down to (2, 1). The bot with an animation on node 1 waits there at (2, 0) in
		// ANI, and after StopAni moves 1 unit in 0.5 s.
		Host.Run(2.5f);
		void Is(PatrolBot b, float x, float y)
		{
			Assert.Equal(x, b.MoveObject.localPosition.x, 0);
			Assert.Equal(y, b.MoveObject.localPosition.y, 0);
		}
		Is(one, 2, 2);
		Is(loop, 1, 1);
		Is(ping, 2, 1);
		Is(ani, 2, 0);
		Assert.Equal(PatrolBot.Bot_STATE.ANI, ani.Bot_state);
		Assert.Equal(new[] { "Init", "1" }, ani.GetComponent<Animator>().Triggers);
		ani.SendMessage("StopAni");
		Host.Run(.5f);
		Is(ani, 2, 1);
	}

	/// <summary>
	/// In the editor the bot still moves, x 1 after 0.5 s. With play stopped, each frame resizes
	/// NodePos and Ani to NodeCount: new nodes go at node 0 with a NodeLine numbered by index, and
	/// extra node objects are removed. StartNode is clamped, 9 becoming 1 for two nodes, and the
	/// body is put on the start node; emptied lists are rebuilt with node 0 at the bot.
	/// </summary>
	[Fact]
	public void EditorNodeListFollowsNodeCount()
	{
		PatrolBot b = null;
		Play(3, () => b = Bot(20, PatrolBot.Bot_TYPE.ONE));
		Application.isEditor = true;
		Host.Run(.5f);
		Assert.Equal(1, b.MoveObject.localPosition.x, 1);
		Application.isPlaying = false;
		b.NodeCount = 5;
		b.StartNode = 4;
		Host.Step();
		Assert.Equal(b.NodePos[4].position, b.MoveObject.position);
		Assert.Equal(5, b.NodePos.Count);
		Assert.Equal(5, b.Ani.Count);
		Assert.Equal(4, b.transform.Find("4").GetComponent<NodeLine>().Num);
		Assert.Equal(b.NodePos[0].position, b.NodePos[4].position);
		b.NodeCount = 2;
		b.StartNode = 9;
		Host.Step();
		Assert.Equal(1, b.StartNode);
		Assert.Equal(b.NodePos[1].position, b.MoveObject.position);
		Assert.Equal(2, b.NodePos.Count);
		Assert.Equal(2, b.Ani.Count);
		Assert.Null(b.transform.Find("2"));
		b.NodePos.Clear();
		b.Ani.Clear();
		Host.Step();
		Assert.Equal(2, b.NodePos.Count);
		Assert.Equal(b.transform.position, b.NodePos[0].position);
	}

	/// <summary>
	/// Taking the respawning ammo hides its sprite and collider; between 4.4 and 4.7 s after the
	/// walk it shows again and plays its refill animation.
	/// </summary>
	[Fact]
	public void TakenAmmoHidesAndComesBackAfterFiveSeconds()
	{
		BItem a = null;
		Play(3, () => (a = GameObject.Find("Ammo").GetComponent<BItem>()).bRespwan = true);
		var sr = a.GetComponent<SpriteRenderer>();
		Move(0, -1, .6f);
		Assert.False(sr.enabled);
		Assert.False(a.GetComponent<Collider2D>().enabled);
		Host.Run(4.4f);
		Assert.False(sr.enabled);
		Assert.Null(a.refillPlay.lastPlayed);
		Host.Run(.3f);
		Assert.True(sr.enabled);
		Assert.Equal("default", a.refillPlay.lastPlayed);
	}

	/// <summary>
	/// A drifting item swings 1 unit either side of its start. The one 1.2 left of a wall at 31.2
	/// reaches 29 but turns near 30.2 on the right. A hidden item touched by both players hides and
	/// counts once.
	/// </summary>
	[Fact]
	public void AmmoDriftsAndHiddenItemCountsOnce()
	{
		BItem d = null, w = null;
		HiddenItems h = null;
		Play(3, () =>
		{
			var g = Box("Drift", 20, 0);
			g.AddComponent<SpriteRenderer>();
			d = g.AddComponent<BItem>();
			d.isMovable = true;
			d.distance = 1;
			// A drifting item that meets a wall inside its range turns back there.
			g = Box("WallDrift", 30, 0, null, false);
			g.AddComponent<SpriteRenderer>();
			g.AddComponent<Rigidbody2D>().gravityScale = 0;
			w = g.AddComponent<BItem>();
			w.isMovable = true;
			w.distance = 1;
			Box("Wall", 31.2f, 0, "Wall", false);
			h = Box("Hidden", 0, -5).AddComponent<HiddenItems>();
		});
		float o = d.original_pos.x;
		var (min, max) = Span(300, () => d.transform.position.x);
		Assert.InRange(min, o - 1.02f, o - 1);
		Assert.InRange(max, o + 1, o + 1.02f);
		(min, max) = Span(300, () => w.transform.position.x);
		Assert.InRange(min, 28.98f, 29);
		Assert.InRange(max, 30.2f, 30.25f);

		GameObject.Find("T1gunner").transform.position = h.transform.position;
		At("T1collector", 0, -5);
		Assert.False(h.gameObject.activeSelf);
		Assert.Equal(1, GameManager.me.HiddenItems);
	}

	/// <summary>
	/// The goal's alpha swings between 0.3 and 1 within 150 frames.
	/// </summary>
	[Fact]
	public void GoalPulsesBetweenThirtyPercentAndFull()
	{
		Load(3);
		var sr = Find<SpriteRenderer>("Goal");
		var (min, max) = Span(150, () => sr.color.a);
		Assert.InRange(min, .28f, .3f);
		Assert.InRange(max, 1, 1.02f);
	}

	Artillery Pad(out Collector c1, out Collector c2)
	{
		Play(Scenes.Multi);
		c1 = Find<Collector>("T1collector");
		c2 = Find<Collector>("T2collector");
		return Find<Artillery>("Artillery");
	}

	/// <summary>
	/// On the pad's centre the gauge climbs a grade at about 0.5, 1.1 and 2.1 s, and only at the
	/// last grade are both collectors, team 2's too, reloaded.
	/// </summary>
	[Fact]
	public void CollectorOnThePadFillsTheGaugeAndReloadsBoth()
	{
		var a = Pad(out var c1, out var c2);
		var sr = a.GetComponent<SpriteRenderer>();
		At("T1collector", 0, .7f);
		Host.Run(.5f);
		Assert.Equal("CircleGrade1", sr.sprite.name);
		Host.Run(.6f);
		Assert.Equal("CircleGrade2", sr.sprite.name);
		Assert.False(c2.bRocketReload);
		Host.Run(1);
		Assert.Equal("CircleGrade3", sr.sprite.name);
		Assert.True(c1.bRocketReload);
		Assert.True(c2.bRocketReload);
	}

	/// <summary>
	/// At (0.7, 0.5) the pad charges nothing, and leaving the centre or being deactivated there
	/// stops the timer. After a full charge and one rocket, the collector stays marked as used,
	/// with the gauge at grade 0, for 1.9 to 2.1 s. Standing at (3, 0.5) after that does not reload
	/// team 2.
	/// </summary>
	[Fact]
	public void PadNeedsTheCentreAndLocksAfterARocket()
	{
		var a = Pad(out var c1, out var c2);
		At("T1collector", .7f, .5f);
		Host.Run(.5f);
		Assert.Equal(0, a.fProgessSeconds);
		// Moving off the centre while still on the pad, or being turned off at the centre, stops the charge.
		At("T1collector", 0, .7f);
		Assert.True(a.bP1TimerOn);
		At("T1collector", .7f, .5f);
		Assert.False(a.bP1TimerOn);
		At("T1collector", 0, .7f);
		c1.gameObject.SetActive(false);
		Host.Step();
		Assert.False(a.bP1TimerOn);
		c1.gameObject.SetActive(true);
		At("T1collector", 0, .7f);
		Host.Run(2.2f);
		Input.SetButton("P1_Pick", true);
		Host.Step();
		Input.SetButton("P1_Pick", false);
		Assert.True(c1.bRocketUsed);
		Host.Run(1.9f);
		Assert.Equal("CircleGrade0", a.Ssprite.sprite.name);
		Assert.True(c1.bRocketUsed);
		Host.Run(.2f);
		Assert.False(c1.bRocketUsed);
		Assert.False(a.bReloadig);
		At("T1collector", 3, .5f);
		Assert.False(c2.bRocketReload);
	}
}
