/*
 * Drives real games through Play and checks what players see: the HUD clock, steering under each
 * input type, missile waves and their collisions, stars, the shield, indicators and clouds.
 * Objects are read through the game's static instances and moved straight into place with Put, so
 * hits and pickups happen on the next frame without flying there. Several tests switch off the
 * plane's collider so missiles cannot end the game early. The internal helpers are shared with
 * RuleTests, and each test builds its own Play, so no state carries between them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	internal static Player Plane => GameController.instance.player;
	internal static GameState State => GameState.instance;
	/// <summary>
	/// Adds 90 to the plane's z rotation and wraps the result into [0, 360). A z of 0 gives 90,
	/// which is up; a z of 90 gives 180, which is left; a z of 300 gives 30.
	/// </summary>
	internal static float Heading => Mathf.Repeat (Plane.transform.eulerAngles.z + 90, 360);
	internal static Vector3 Cam => CameraController.instance.transform.position;

	/// <summary>
	/// Only objects with a parent count, so an unparented object that has one of these names is
	/// left out.
	/// </summary>
	internal static List<GameObject> Shown (params string[] names) =>
		Engine.FindAll<GameObject> ().Where (o => names.Contains (o.name) && o.transform.parent != null).ToList ();

	/// <summary>A running game, with missile waves only when asked.</summary>
	internal static Play Started (bool missiles = false)
	{
		Play play = new Play ();
		// Set before StartGame, so that with the default false no missile waves come at all.
		MissilesManager.instance.spawnMissiles = missiles;
		play.StartGame ();
		return play;
	}

	/// <summary>
	/// Keeps the z of at and offsets only x and y.
	/// </summary>
	internal static void Put (Component o, Vector3 at, float dx, float dy) => o.transform.position = at + new Vector3 (dx, dy, 0);

	/// <summary>Waits for an active missile.</summary>
	internal static Missile NextMissile (Play play)
	{
		// Tries 60 times at quarter-second steps, so it waits at most 15 game seconds. It returns
		// the first active missile in the manager's list.
		for (int i = 0; i < 60; i++) {
			Missile missile = MissilesManager.instance.Missiles.FirstOrDefault (m => m.gameObject.activeSelf);
			if (missile != null) {
				return missile;
			}
			play.Do ("wait 0.25");
		}
		throw new Xunit.Sdk.XunitException ("no missile came");
	}

	[Fact]
	public void TheHudCountsWhileTheGameRuns ()
	{
		Play play = Started ();
		// After 2 s the HUD clock reads 0:02, and after 3 more it reads 0:05, matching
		// CurrentTime.
		Assert.Contains ("state Running", play.Do ("wait 2"));
		Assert.Contains ("time: 0:02", play.Screen);
		play.Do ("wait 3");
		Assert.Equal (5, State.CurrentTime);
		Assert.Contains ("time: 0:05", play.Screen);
		Assert.Contains ("stars: " + State.StarsCollected, play.Screen);
		Assert.True (play.Screen.Contains ("stars 3  power-ups"), play.Screen);
		Assert.Contains ("clouds 25", play.Screen);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TouchingLeftOfThePlaneTurnsItLeft ()
	{
		Play play = Started ();
		float x = Plane.transform.position.x;
		// A touch at x 100 is left of the plane, so within a second the heading moves from 90 into
		// 120–200 and the plane drifts more than 3 units left.
		play.Do ("touch 100 700", "wait 1");
		Assert.InRange (Heading, 120, 200);
		Assert.True (Plane.transform.position.x < x - 3);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheButtonsInputTurnsByItsLeftAndRightButtonsOnly ()
	{
		Play play = new Play ();
		MissilesManager.instance.spawnMissiles = false;
		play.Do ("wait 3", "click options", "wait 1");
		// Clicks through the input cycle until Settings reports Buttons.
		while (Settings.instance.InputType != Settings.InputTypes.Buttons) {
			play.Do ("click input");
		}
		Assert.Contains ("(input) Buttons", play.Screen);
		play.Do ("click close", "wait 1");
		play.StartGame ();
		// Under Buttons, a touch at 100, 700 away from the buttons leaves the heading at 90.
		play.Do ("touch 100 700", "wait 0.5");
		Assert.Equal (90, Heading, tolerance: 1);
		// A touch at 120, 150 is on the left button, and a quarter second of it turns the plane
		// 30–60 degrees left.
		play.Do ("touch 120 150", "wait 0.25");
		float left = Heading;
		Assert.InRange (left, 120, 150);
		// Holding the right button at 600, 150 for half a second turns 70–100 degrees right of the
		// left heading.
		play.Do ("touch 600 150", "wait 0.5");
		Assert.InRange (Heading, left - 100, left - 70);
		play.Do ("release", "wait 0.5");
		// After the release the turn settles at 86 degrees right of the left heading, within 2
		// degrees.
		Assert.Equal (left - 86, Heading, tolerance: 2);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheJoystickUnderTouchInputSteersByDragInTheTopBandOnly ()
	{
		// PlayerInput enables the joystick with the Touch input; touches in the top band are left to it.
		Play play = Started ();
		// A touch in the top band at y 1200 does not turn the plane by itself.
		play.Do ("touch 360 1200", "wait 0.5");
		Assert.Equal (90, Heading, tolerance: 1);
		// Dragging 160 pixels left inside the band turns the heading from 90 to 180.
		play.Do ("drag 200 1200", "wait 1");
		Assert.Equal (180, Heading, tolerance: 1);
		// A press begun below the band steers toward the pressed point however it moves: the plane
		// turns back right, where the joystick's drag to the left would keep it heading left.
		play.Do ("touch 600 640", "drag 500 640", "wait 1");
		// A heading within 60 degrees of 0 means the plane faces right again.
		Assert.InRange (Mathf.DeltaAngle (0, Heading), -60, 60);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void MissilesComeInWavesAndTwoThatMeetDestroyEachOther ()
	{
		Play play = Started (missiles: true);
		// With the plane's collider off, no missile can hit it, so the game keeps running for the
		// whole test.
		Plane.GetComponent<CircleCollider2D> ().enabled = false;
		NextMissile (play);
		Assert.Equal (1, State.NumSpawns);
		play.Do ("wait 15");
		// Over 15 more seconds there are three to five waves in all, and each wave launches at
		// least one missile.
		Assert.InRange (State.NumSpawns, 3, 5);
		Assert.True (State.NumMissiles >= State.NumSpawns);
		List<Missile> flying = MissilesManager.instance.Missiles.Where (m => m.gameObject.activeSelf).ToList ();
		Assert.True (flying.Count >= 2);
		int active = State.ActiveMissiles, listed = MissilesManager.instance.Missiles.Count;
		// Moving the second missile one unit right of the first makes them touch. One frame later
		// both are gone from the scene, from the active count and from the manager's list, and the
		// game still runs.
		Put (flying [1], flying [0].transform.position, 1, 0);
		play.Do ("wait 0.05");
		Assert.False (flying [0].gameObject.activeSelf || flying [1].gameObject.activeSelf);
		Assert.Equal (active - 2, State.ActiveMissiles);
		Assert.Equal (listed - 2, MissilesManager.instance.Missiles.Count);
		Assert.Equal (GameState.States.Running, State.State);
		Assert.Empty (Engine.Errors);
	}

	/// <summary>A pool of copies of the scene's missile, named for the wave pattern that takes it.</summary>
	static ObjectPool Named (ObjectPool pool, string name)
	{
		// Copies the scene pool's prefab under a new name and makes a fresh pool for it. The test
		// reads each pool's child count as the number of missiles it spawned.
		GameObject prefab = Object.Instantiate (pool.prefab);
		prefab.name = name;
		ObjectPool named = new GameObject (name + " pool").AddComponent<ObjectPool> ();
		named.prefab = prefab;
		return named;
	}

	[Fact]
	public void EverySixWavePatternsRunInALongGameAndSpawnTheirMissiles ()
	{
		Play play = new Play ();
		MissileSpawner[] spawners = MissilesManager.instance.spawners;
		// The casts fix the order in which the scene lists the six spawners; a spawner in another
		// slot makes the cast throw.
		SingleSpawner single = (SingleSpawner)spawners [0];
		MissileMultiSpawner multi = (MissileMultiSpawner)spawners [1];
		MissileSingleSpawner several = (MissileSingleSpawner)spawners [2];
		MissileLineSpawner line = (MissileLineSpawner)spawners [3];
		MissileRoundSpawner round = (MissileRoundSpawner)spawners [4];
		MissileSwarmSpawner swarm = (MissileSwarmSpawner)spawners [5];
		// Each assignment replaces the spawner's pool with a named copy and keeps that copy in
		// pools, so each pool can be tied back to its pattern.
		ObjectPool[] pools = {
			single.missilePools [0] = Named (single.missilePools [0], "single"), multi.missilesPool = Named (multi.missilesPool, "multi"),
			several.missilePool = Named (several.missilePool, "several"), line.missilesPool = Named (line.missilesPool, "line"),
			round.missilesPool = Named (round.missilesPool, "round"), swarm.missilePool = Named (swarm.missilePool, "swarm")
		};
		play.StartGame ();
		Plane.GetComponent<CircleCollider2D> ().enabled = false;
		// At most 60 waits of 10 s each, which is 600 game seconds, and the loop stops early once
		// every pool has a child.
		for (int i = 0; i < 60 && pools.Any (p => p.transform.childCount == 0); i++) {
			play.Do ("wait 10");
		}
		Assert.All (pools, p => Assert.True (p.transform.childCount > 0, p.name + " spawned no missile"));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheRoundWaveSweepsItsWholeAngleRangeFromEitherEnd ()
	{
		Play play = new Play ();
		MissilesManager manager = MissilesManager.instance;
		MissileRoundSpawner round = (MissileRoundSpawner)manager.spawners [4];
		// With the top of -1, the round wave is active at every missile count, as the late and
		// last spawners in RuleTests show. Being repeatable, it can follow itself, so it becomes
		// the only wave.
		round.activeAtMissiles = new IntRange (0, -1);
		round.repeatable = true;
		// Only the round wave remains, its spawn angles run from 30 to 150, and a wave starts
		// every second.
		manager.spawners = new MissileSpawner[] { round };
		manager.broadSpawnAngle = new FloatRange (30, 150);
		manager.spawnTimeRange = new FloatRange (1, 1);
		play.StartGame ();
		Plane.GetComponent<CircleCollider2D> ().enabled = false;
		// A new missile heads straight at the point it was spawned around: its spawn angle is its heading turned back.
		List<int> angles = new List<int> ();
		// Advances one frame at a time until 30 angles are collected. seen trails NumMissiles, so
		// each newly spawned missile is read once.
		for (int seen = State.NumMissiles; angles.Count < 30; play.Do ("wait 0.0167")) {
			for (; seen < State.NumMissiles; seen++) {
				// Takes the newest missiles from the end of the list. With 12 listed, NumMissiles
				// 12 and seen 10, the index is 12 − 12 + 10 = 10.
				Missile missile = manager.Missiles [manager.Missiles.Count - State.NumMissiles + seen];
				// Subtracting 90 from the z rotation and wrapping turns the heading back into the
				// spawn angle. A z of 180 gives 90.
				angles.Add (Mathf.RoundToInt (Mathf.Repeat (missile.transform.eulerAngles.z - 90, 360)));
			}
		}
		// Every angle must be one of the five 30-degree steps from 30 to 150.
		Assert.All (angles, a => Assert.Contains (a, new[] { 30, 60, 90, 120, 150 }));
		// Differences between consecutive angles. Finding both +30 and −30 shows the sweep runs
		// upward and downward.
		List<int> steps = angles.Skip (1).Select ((a, i) => a - angles [i]).ToList ();
		Assert.Contains (30, steps);
		Assert.Contains (-30, steps);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void ACollectedStarGivesTenPoints ()
	{
		Play play = Started ();
		GameObject star = StarsManager.instance.Stars [0];
		// Puts the first star one unit above the plane so that it is collected on the next frame.
		Put (star.transform, Plane.transform.position, 0, 1);
		play.Do ("wait 0.1");
		Assert.False (star.activeSelf);
		Assert.Equal (1, State.StarsCollected);
		// A star is worth 10, and each second counts 1, so at 3 s the score is 13.
		Assert.Equal (10 + State.CurrentTime, State.Score);
		Assert.Contains ("stars: 1", play.Screen);
		play.Do ("wait 1");
		// A second later a new star has replaced the collected one, back to three.
		Assert.Equal (3, StarsManager.instance.Stars.Count);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void AShieldTakesOneMissileHitThenAHitEndsTheGame ()
	{
		Play play = new Play ();
		// With no delay, a power-up is out as the game starts, and the HUD names the nearest one.
		PowerUpManager.instance.firstSpawnDelay = 0;
		Assert.Contains ("nearest power-up on the screen at (", play.StartGame ());
		Put (PowerUpManager.instance.PowerUps [0].transform, Plane.transform.position, 0, 1);
		Assert.Contains ("shield\n", play.Do ("wait 0.1"));
		Missile first = NextMissile (play);
		// Two units above the plane is close enough to hit it. The shield takes the hit: the
		// missile goes, the shield line disappears, no hit shows and the game runs on.
		Put (first, Plane.transform.position, 0, 2);
		play.Do ("wait 0.1");
		Assert.False (first.gameObject.activeSelf);
		Assert.Equal (0, State.ActiveMissiles);
		Assert.DoesNotContain ("shield\n", play.Screen);
		Assert.DoesNotContain ("  hit\n", play.Screen);
		Assert.Contains ("state Running", play.Screen);
		Put (NextMissile (play), Plane.transform.position, 0, 2);
		// With the shield used up, the next hit ends the game and the HUD reports the hit and that
		// the trail is gone.
		Assert.Contains ("  hit  no trail\n", play.Do ("wait 0.1"));
		Assert.Equal (GameState.States.Ended, State.State);
		Assert.Contains ("[Game over]", play.Do ("wait 1"));
		Assert.Contains ("score: " + State.Score, play.Screen);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void IndicatorsShowForOffScreenStarsAndUnseenMissiles ()
	{
		Play play = Started (missiles: true);
		Missile missile = NextMissile (play);
		foreach (GameObject star in StarsManager.instance.Stars) {
			// All three stars, 8 right and 20 below the camera, produce only one indicator. Three
			// stars in one spot would give three, so the stars are on screen and the one indicator
			// is something else.
			Put (star.transform, Cam, 8, -20);
		}
		Assert.Contains ("indicators 1", play.Do ("wait 0.05"));
		foreach (GameObject star in StarsManager.instance.Stars) {
			Put (star.transform, Cam, 0, 60);
		}
		// At 60 above the camera the three stars are off screen and add three indicators, making
		// four.
		Assert.Contains ("indicators 4", play.Do ("wait 0.05"));
		Put (missile, Cam, -15, -35);
		// Moving the missile to −15, −35 from the camera drops the count to 3, so the fourth
		// indicator was the missile's.
		Assert.Contains ("indicators 3", play.Do ("wait 0.05"));
		Put (missile, Cam, 60, 0);
		// At 60 to the right the missile adds no indicator either, and the count stays 3.
		Assert.Contains ("indicators 3", play.Do ("wait 0.05"));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void CloudsFollowTheCamera ()
	{
		Play play = Started ();
		// Counts clouds by name only under a parent, 25 at the start.
		Assert.Equal (25, Shown ("cloud", "big cloud").Count);
		float top = Shown ("cloud", "big cloud").Max (c => c.transform.position.y);
		play.Do ("wait 30");
		List<GameObject> clouds = Shown ("cloud", "big cloud");
		Assert.Equal (25, clouds.Count);
		Assert.All (clouds, c => Assert.InRange ((c.transform.position - Cam).magnitude, 0, 300));
		// After 30 s every cloud is within 300 of the camera, and the lowest sits above the
		// highest starting cloud, so none of the starting positions remain.
		Assert.True (clouds.Min (c => c.transform.position.y) > top);
		Assert.Empty (Engine.Errors);
	}
}
