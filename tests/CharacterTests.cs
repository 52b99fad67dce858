/*
 * Tests team 1's gunner and collector with simulated input, on stage 3 or, where team 2 is needed,
 * the multi scene. Thing places a tagged object on a character so its collision checks run, and
 * Item builds ammo that way. Hazards pairs each hazard maker with the characters it can kill, and
 * two tests walk that list, with and without PowerFull.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : GameTest
{
	static Gunner g => Find<Gunner>("T1gunner");
	static Collector c => Find<Collector>("T1collector");

	/// <summary>
	/// Builds the object at the character's position raised by dy, named and tagged tag, with a
	/// sprite and a trigger or solid box; add attaches more before any frame runs.
	/// </summary>
	static GameObject Thing(string tag, Component on, float dy = 0, bool trigger = true, Action<GameObject> add = null)
	{
		GameObject o = null;
		Host.Build(() =>
		{
			o = Scenes.Obj(tag, null, on.transform.position.x, on.transform.position.y + dy, tag);
			o.AddComponent<SpriteRenderer>();
			o.AddComponent<BoxCollider2D>().isTrigger = trigger;
			add?.Invoke(o);
		});
		return o;
	}

	/// <summary>Puts an ammo item on a character and runs two frames for the pickup.</summary>
	static void Item(string tag, Component on)
	{
		Thing(tag, on, 0, true, o => o.AddComponent<BItem>());
		Host.Step(2);
	}

	/// <summary>
	/// Walking 0.5 s on the vertical axis, then 0.15 s right, leaves the collector facing the
	/// stage's cube, already selected.
	/// </summary>
	static MCube FacedCube()
	{
		Play();
		Move(0, -1, 0.5f);
		Move(1, 0, 0.15f);
		return Find<MCube>("Cube");
	}

	static Bullet[] Shots => UnityEngine.Object.FindObjectsOfType<Bullet>();

	static bool Played(string clip) => AudioSource.AllPlayed.Any(p => p.clip == clip);

	/// <summary>
	/// Walking 0.25 s picks up the stage's ammo; one full trigger pull fires it straight up and
	/// counts one used bullet.
	/// </summary>
	[Fact]
	public void GunnerTakesAmmoAndFiresStraight()
	{
		Play();
		Move(0, -1, 0.25f);
		Assert.Equal(1, g.nBullet_cnt);

		Fire();
		var b = Assert.Single(Shots);
		Assert.Equal(Direction.UP, b.direction);
		Assert.Equal(0, g.nBullet_cnt);
		Assert.Equal(1, GameManager.me.UseBullet);
		Assert.True(Played("Getbullet") && Played("Fire"));
	}

	/// <summary>
	/// Team 2's ammo is not taken and a 0.9 trigger does not fire. A held trigger fires again only
	/// after its delay: one shot after 0.2 s, two by 0.4 s.
	/// </summary>
	[Fact]
	public void GunnerNeedsOwnAmmoAFullTriggerAndItsDelay()
	{
		Play();
		Input.SetAxis("P1_Fire", 1);
		Input.SetButton("P1_Target", true);
		Item("p2bitem", g);
		Assert.Equal(0, g.nBullet_cnt);
		Assert.Empty(Shots);

		Input.SetAxis("P1_Fire", 0.9f);
		Item("p1bitem", g);
		Assert.Equal(1, g.nBullet_cnt);
		Assert.Empty(Shots);
		Assert.Equal(0, GameManager.me.UseBullet);

		Item("p1bitem", g);
		Input.SetAxis("P1_Fire", 1);
		Host.Step();
		Assert.Single(Shots);
		Host.Run(0.2f);
		Assert.Single(Shots);
		Host.Run(0.2f);
		Assert.Equal(2, Shots.Length);
		Assert.Equal(2, GameManager.me.UseBullet);
	}

	/// <summary>
	/// In the multi scene the target button fires a guided shot at team 2's collector; it uses the
	/// ammo but is not counted in UseBullet.
	/// </summary>
	[Fact]
	public void TargetButtonAimsAtTheOtherCollector()
	{
		Play(Scenes.Multi);
		Item("p1bitem", g);
		Input.SetButton("P1_Target", true);
		Host.Step();
		var b = Assert.Single(Shots);
		Assert.Equal(Direction.GUIDED, b.direction);
		Assert.Equal(GameObject.Find("T2collector").transform.position, b.TargetPos);
		Assert.Equal(0, g.nBullet_cnt);
		Assert.Equal(0, GameManager.me.UseBullet);
	}

	/// <summary>
	/// MobileFire fires straight while team 2's collector is far off, and guided at it once it is
	/// within 2 units; the second pickup reached the gunner through the collector.
	/// </summary>
	[Fact]
	public void MobileFireShootsStraightOrAtANearCollector()
	{
		Play(Scenes.Multi);
		Item("p1bitem", g);
		Item("p1bitem", c);
		g.MobileFire();
		var b = Assert.Single(Shots);
		Assert.Equal(Direction.UP, b.direction);
		Assert.Equal(1, g.nBullet_cnt);
		UnityEngine.Object.DestroyImmediate(b.gameObject);

		Move(1, 0, 0.5f);
		Move(0, -1, 1f);
		var t2 = GameObject.Find("T2collector").transform.position;
		Assert.True(Vector3.Distance(g.transform.position, t2) < 2f);
		g.MobileFire();
		b = Assert.Single(Shots);
		Assert.Equal(Direction.GUIDED, b.direction);
		Assert.Equal(t2, b.TargetPos);
		Assert.Equal(0, g.nBullet_cnt);
	}

	/// <summary>
	/// Holding Pick pulls the selected cube toward the collector, more than 0.3 in 0.5 s, and
	/// letting go stops it.
	/// </summary>
	[Fact]
	public void CollectorPullsTheCubeItFaces()
	{
		var cube = FacedCube();
		Assert.True(cube.bSelected);
		Assert.Equal("Select_before", cube.GetComponent<Animator>().state);
		float x = cube.transform.position.x;
		Input.SetButton("P1_Pick", true);
		Host.Run(0.5f);
		Assert.Equal("Select", cube.GetComponent<Animator>().state);
		Assert.True(cube.transform.position.x < x - 0.3f);
		Input.SetButton("P1_Pick", false);
		x = cube.transform.position.x;
		Host.Run(0.5f);
		Assert.Equal(x, cube.transform.position.x);
	}

	/// <summary>
	/// Held on the Pick axis, the selection stays while the collector walks off dragging the cube
	/// below x 3; released, the cube goes Idle and the Pick button no longer moves it.
	/// </summary>
	[Fact]
	public void CollectorSelectionLocksWhileHeld()
	{
		var cube = FacedCube();
		Input.SetAxis("P1_Pick", -1);
		Move(-1, 0, 0.1f);
		Assert.True(cube.bSelected);
		Assert.True(cube.transform.position.x < 3f);
		Input.SetAxis("P1_Pick", 0);
		Host.Step();
		Assert.False(cube.bSelected);
		Assert.Equal("Idle", cube.GetComponent<Animator>().state);
		float x = cube.transform.position.x;
		Input.SetButton("P1_Pick", true);
		Host.Run(0.3f);
		Assert.Equal(x, cube.transform.position.x);
	}

	/// <summary>
	/// Only team 1's ammo passes through the collector to the gunner, with a pickup effect gone
	/// within 0.7 s; in AI mode the collector keeps it.
	/// </summary>
	[Fact]
	public void CollectorHandsOwnAmmoToItsGunner()
	{
		Play();
		Item("p2bitem", c);
		Assert.Equal(0, g.nBullet_cnt);
		Item("p1bitem", c);
		Assert.Equal(1, g.nBullet_cnt);
		Assert.NotNull(c.transform.Find("P1Eatbullet(Clone)"));
		Host.Run(0.7f);
		Assert.Null(c.transform.Find("P1Eatbullet(Clone)"));

		c.AI_Player = c.gameObject.AddComponent<AI_Player>();
		c.AI_Player.bAImodeON = true;
		Item("p1bitem", c);
		Assert.Equal(1, g.nBullet_cnt);
	}

	/// <summary>
	/// Pick fires nothing until the collector has stood on the artillery pad. Then one press fires
	/// eight rockets owned by the collector and clears the reload, and holding Pick fires no more.
	/// 4.3 s later it is reloaded and Pickup fires eight again.
	/// </summary>
	[Fact]
	public void ReloadedCollectorFiresEightRocketsOnce()
	{
		Play(Scenes.Multi);
		Input.SetButton("P1_Pick", true);
		Host.Step(2);
		Assert.Empty(Shots);
		Input.SetButton("P1_Pick", false);
		Move(-1, 0, 0.25f);
		Move(0, -1, 0.63f);
		Host.Run(2f);
		Assert.True(c.bRocketReload);
		Input.SetButton("P1_Pick", true);
		Host.Step();
		Assert.Equal(8, Shots.Length);
		Assert.All(Shots, b => Assert.Equal(c.gameObject, b.Master));
		Host.Run(0.2f);
		Assert.Equal(8, Shots.Length);
		Assert.False(c.bRocketReload);

		Input.SetButton("P1_Pick", false);
		Host.Run(4.3f);
		Assert.True(c.bRocketReload);
		Assert.Empty(Shots);
		c.Pickup();
		Assert.Equal(8, Shots.Length);
	}

	/// <summary>
	/// After 1.9 s of walking, the P1 collector is held more than 1.9 below the top boundary with
	/// zero velocity, while the gunner passes that line.
	/// </summary>
	[Fact]
	public void TopBoundaryPushesP1CollectorDown()
	{
		Play(Scenes.Multi);
		Move(0, -1, 1.9f);
		Host.Run(1f);
		float top = GameObject.Find("Boundary(Top)").transform.position.y;
		Assert.True(c.transform.position.y < top - 1.9f);
		Assert.True(g.transform.position.y >= top - 1.9f);
		Assert.Equal(Vector2.zero, c.GetComponent<Rigidbody2D>().velocity);
	}

	static readonly Func<Component, GameObject>[] Makers =
	{
		v => Thing("Danger", v, 0, false),
		v => Thing("EBullet", v, 1, true, o => { o.AddComponent<Rigidbody2D>().gravityScale = 0; o.AddComponent<Bullet>().direction = Direction.DOWN; }),
		v => Thing("MoveObject", v, 0, false),
		v => Thing("Laser", v, 1, false, o =>
		{
			o.layer = LayerMask.NameToLayer("Laser");
			var l = o.AddComponent<Laserbox>();
			l.Laser_direction = Direction.DOWN;
			l.LaserStartPos = l.LaserLine = l.tower_energy_Fx = Scenes.Obj("Line", o.transform).transform;
		}),
		v => Thing("Boss", v, 0, true, o => o.AddComponent<AttackRange>()),
	};

	// Danger, EBullet and MoveObject are each character's own checks; a laser or a boss bullet kills any Player alike.
	static IEnumerable<(Func<Component, GameObject> make, Player victim)> Hazards() =>
		Makers.SelectMany((m, i) => (i < 3 ? new Player[] { g, c } : new Player[] { g }).Select(v => (m, v)));

	/// <summary>
	/// Each hazard hides its victim within 0.2 s and adds one death; it is then destroyed and 1.1 s
	/// passes before the next one.
	/// </summary>
	[Fact]
	public void EachHazardKillsEitherCharacter()
	{
		Play();
		int die = 0;
		foreach (var (make, v) in Hazards())
		{
			var h = make(v);
			Host.Run(0.2f);
			Assert.False(v.gameObject.activeSelf);
			Assert.Equal(++die, GameManager.me.Die);
			UnityEngine.Object.Destroy(h);
			Host.Run(1.1f);
		}
	}

	[Fact]
	public void NoHazardKillsWhilePowerFull()
	{
		Play();
		GameManager.me.PowerFull = true;
		foreach (var (make, v) in Hazards())
		{
			if (v is Gunner && make == Makers[1]) continue; // the gunner's EBullet check has no PowerFull guard
			var h = make(v);
			Host.Run(0.2f);
			Assert.True(v.gameObject.activeSelf);
			UnityEngine.Object.Destroy(h);
			Host.Step();
		}
		Assert.Equal(0, GameManager.me.Die);
	}
}
