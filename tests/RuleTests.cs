/*
 * Pins the game's rules down to exact numbers: weighted picking of missile waves, spawn angles and
 * distances, where missiles aim once the game ends, paused time, the score formula, the conditions
 * for buying a plane, where indicators sit on the HUD edge, and trail heights. Private members are
 * reached by reflection where a rule is easier to check directly, such as MissilesManager's
 * SpawnMissile and GameState's startTime. Most tests start a game through PlayTests' helpers and
 * then move objects by hand. The weight and angle checks use many draws with tolerance bands, not
 * exact sequences.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests
{
	static Transform Plane => GameController.instance.player.transform;
	static GameState State => GameState.instance;

	/// <summary>
	/// Builds a throwaway SingleSpawner whose pool makes inactive missiles named after the spawner.
	/// The picking test reads that name back from each spawned missile. min and max set the
	/// spawner's activeAtMissiles range.
	/// </summary>
	static SingleSpawner Spawner (string name, float probability, bool repeatable, int min = 0, int max = -1)
	{
		GameObject prefab = new GameObject (name);
		prefab.SetActive (false);
		prefab.AddComponent<Missile> ();
		ObjectPool pool = new GameObject (name + " pool").AddComponent<ObjectPool> ();
		pool.prefab = prefab;
		SingleSpawner spawner = new GameObject (name + " spawner").AddComponent<SingleSpawner> ();
		spawner.missilePools = new[] { pool };
		spawner.probability = probability;
		spawner.repeatable = repeatable;
		spawner.activeAtMissiles = new IntRange (min, max);
		return spawner;
	}

	[Fact]
	public void WavesArePickedByWeightInTheirActiveRangeAndNonRepeatableOnesNeverFollowEachOther ()
	{
		new Play ();
		MissilesManager manager = MissilesManager.instance;
		// Only the one-letter A and B are non-repeatable. "fourth" is active only at count 3,
		// "early" up to 9, "late" from 5 on, and "last" only from 599, while "zero" has weight 0.
		manager.spawners = new MissileSpawner[] { Spawner ("zero", 0, true), Spawner ("A", 1, false), Spawner ("B", 1, false),
			Spawner ("early", 1, true, 0, 9), Spawner ("fourth", 1000, true, 3, 3), Spawner ("late", 2, true, 5, -1), Spawner ("last", 1e6f, true, 599) };
		// Calls the private wave spawn directly, one wave per call, with no frames in between.
		MethodInfo spawn = typeof(MissilesManager).GetMethod ("SpawnMissile", BindingFlags.NonPublic | BindingFlags.Instance);
		List<string> picks = new List<string> ();
		for (int i = 0; i < 600; i++) {
			spawn.Invoke (manager, null);
			picks.Add (manager.Missiles.Last ().name);
			// Removing each missile keeps the newest one at the end of the list for the next call.
			manager.Missiles.Last ().Remove ();
		}
		Assert.Equal (600, State.NumSpawns);
		Assert.DoesNotContain ("zero", picks);
		// Weight 1000 in a range of exactly 3 makes "fourth" the pick at index 3 and nowhere else.
		Assert.Equal (3, picks.IndexOf ("fourth"));
		Assert.Equal (3, picks.LastIndexOf ("fourth"));
		Assert.InRange (picks.LastIndexOf ("early"), 0, 9);
		Assert.InRange (picks.IndexOf ("late"), 5, 20);
		// Weight 1e6 from 599 on makes "last" the final pick, at index 599, and never earlier.
		Assert.Equal (599, picks.IndexOf ("last"));
		for (int i = 1; i < picks.Count; i++) {
			// The only one-letter names are A and B, so two short names in a row would mean two
			// non-repeatable picks back to back.
			Assert.False (picks [i - 1].Length == 1 && picks [i].Length == 1, "non-repeatable back to back at " + i);
		}
		// After a repeatable pick the weights are A 1, B 1, late 2.
		List<string> afterLate = picks.Skip (11).Where ((p, i) => picks [i + 10] == "late").ToList ();
		// Weights 1 + 1 + 2 give late 2/4 = 0.5 and A 1/4 = 0.25. The bands allow for the sample
		// size.
		Assert.InRange (afterLate.Count (p => p == "late") / (float)afterLate.Count, 0.42f, 0.58f);
		Assert.InRange (afterLate.Count (p => p == "A") / (float)afterLate.Count, 0.18f, 0.32f);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void SpawnAnglesStayInTheirRangesArePickedBySpreadAndAreDegrees ()
	{
		// A fixed seed makes the 2000 draws repeat from run to run.
		UnityEngine.Random.InitState (5);
		FloatRange[] ranges = { new FloatRange (-20, 10), new FloatRange (150, 240) };
		Vector3 from = new Vector3 (5, -3, 0);
		int second = 0;
		for (int i = 0; i < 2000; i++) {
			float angle = SpawnUtils.RandomizePosition (out Vector3 at, from, new FloatRange (40, 60), ranges);
			// Each angle must fall inside one of the two ranges, and none in the gap between them.
			Assert.True (angle >= -20 && angle <= 10 || angle >= 150 && angle <= 240, "angle " + angle);
			second += angle >= 150 ? 1 : 0;
			Vector3 offset = at - from;
			Assert.InRange (offset.magnitude, 39.99f, 60.01f);
			// The returned angle is in degrees and points from the origin to the spawn point,
			// within 0.01.
			Assert.Equal (0, Mathf.DeltaAngle (angle, Mathf.Atan2 (offset.y, offset.x) * Mathf.Rad2Deg), 0.01f);
		}
		// The ranges span 30 and 90 degrees, so the second is picked 90 / 120 = 0.75 of the time.
		Assert.InRange (second / 2000f, 0.71f, 0.79f);
	}

	[Fact]
	public void AfterGameOverMissilesHeadToAPointAboveThePlane ()
	{
		Play play = PlayTests.Started (missiles: true);
		Missile hit = PlayTests.NextMissile (play);
		// Two units above the plane makes the missile hit it on the next frame, which ends the
		// game.
		PlayTests.Put (hit, Plane.position, 0, 2);
		play.Do ("wait 0.1");
		Assert.Equal (GameState.States.Ended, State.State);
		Transform target = hit.target;
		// After the hit, every missile shares one target that is not the plane.
		Assert.NotSame (Plane, target);
		Assert.All (MissilesManager.instance.Missiles, m => Assert.Same (target, m.target));
		Vector3 offset = target.position - Plane.position;
		// The target sits 80–90 units from the plane, at 30–150 degrees, so it lies above the
		// plane.
		Assert.InRange (offset.magnitude, 80, 90);
		Assert.InRange (Mathf.Atan2 (offset.y, offset.x) * Mathf.Rad2Deg, 30, 150);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void PausedSecondsDoNotCount ()
	{
		// GameState reads Time.time, which stands still while the pause sets timeScale to 0.
		Play play = PlayTests.Started ();
		play.Do ("wait 2");
		int before = State.CurrentTime;
		// Five paused seconds leave CurrentTime where it was.
		Assert.Contains ("[Pause]", play.Do ("click pause", "wait 5"));
		Assert.Equal (before, State.CurrentTime);
		play.Do ("click resume", "wait 1.6");
		Assert.Equal (GameState.States.Running, State.State);
		// 1.6 s after resuming, the clock shows exactly one more second.
		Assert.Equal (before + 1, State.CurrentTime);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheScoreIsTenAStarPlusASecondAndGameOverCountsTheFinalSecond ()
	{
		Play play = PlayTests.Started (missiles: true);
		// Reads the private game start time, so the test can compute the elapsed whole seconds
		// itself.
		float start = (float)typeof(GameState).GetField ("startTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (State);
		Missile missile = PlayTests.NextMissile (play);
		PlayTests.Put (StarsManager.instance.Stars [0].transform, Plane.position, 0, 1);
		// Both stars go next to the plane, so two are collected during the following frames.
		PlayTests.Put (StarsManager.instance.Stars [1].transform, Plane.position, 1, 0);
		// The timer samples every half second: wait, with the missile held off, until a new second is not shown yet.
		while (Mathf.Floor (Time.time - start) <= State.CurrentTime) {
			// Keeps the missile 30 above the plane each frame so it cannot hit while the loop
			// waits.
			PlayTests.Put (missile, Plane.position, 0, 30);
			play.Do ("wait 0.0167");
		}
		int seconds = (int)Mathf.Floor (Time.time - start);
		PlayTests.Put (missile, Plane.position, 0, 2);
		// Two frames are enough for the hit to end the game.
		play.Do ("wait 0.0167", "wait 0.0167");
		Assert.Equal (GameState.States.Ended, State.State);
		// The game over counts the second that had passed but was not yet shown, so CurrentTime
		// equals the computed seconds.
		Assert.Equal (seconds, State.CurrentTime);
		Assert.Equal (2, State.StarsCollected);
		// Two stars at 10 each plus the seconds. At 7 s the score is 20 + 7 = 27.
		Assert.Equal (20 + seconds, State.Score);
		Assert.Contains ("score: " + (20 + seconds), play.Do ("wait 1"));
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void APlaneIsBoughtOnlyWhenItExistsIsLockedAndIsAffordable ()
	{
		new Play ();
		PlayerProfile profile = PlayerProfile.instance;
		Planes planes = profile.planes;
		// Sets 500 points, as a game scoring 500 would report them.
		profile.UpdateScore (500);
		// −1 and 3 are outside the three planes, plane 0 is already owned, and plane 2 costs more
		// than 500. All four fail and take no points.
		foreach (int id in new[] { -1, 3, 0, 2 }) {
			Assert.False (planes.BuyPlane (id), "plane " + id);
		}
		Assert.Equal (500, profile.Points);
		Assert.False (planes.planes [2].available);
		// The Jet costs exactly 500, so buying it leaves 0 points.
		Assert.True (planes.BuyPlane (1));
		Assert.Equal (0, profile.Points);
		Assert.True (planes.planes [1].available);
		profile.UpdateScore (600);
		// An owned plane cannot be bought again, and the 600 new points stay.
		Assert.False (planes.BuyPlane (1));
		Assert.Equal (600, profile.Points);
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void IndicatorsSitOnTheHudEdgeTowardTheirTarget ()
	{
		Play play = PlayTests.Started ();
		// Indicator positions are checked relative to the HUD camera, not the game camera.
		Vector3 hud = HUDManager.instance.hudCamera.transform.position;
		// Half the HUD view less the margin: 22.5 - 3 across, 40 - 3 up; the aspect 0.5625 decides the edge.
		var cases = new (float dx, float dy, float x, float y, float rotation)[] {
			(60, 0, 19.5f, 0, 270), (40, 60, 19.5f, 29.25f, 270), (-60, 10, -19.5f, 3.25f, 90),
			(30, 60, 18.5f, 37, 0), (-12, -60, -7.4f, -37, 180) };
		// In the case 40, 60, the direction meets the side edge at x 19.5, and 19.5 × 60 / 40
		// gives y 29.25. The rotation follows the edge that is hit: 270 for the right side, 90 for
		// the left, 0 for the top and 180 for the bottom.
		foreach (var c in cases) {
			Vector3 cam = PlayTests.Cam;
			foreach (GameObject star in StarsManager.instance.Stars) {
				PlayTests.Put (star.transform, cam, c.dx, c.dy);
			}
			// One frame is enough for the indicators to move.
			play.Do ("wait 0.0167");
			List<GameObject> shown = PlayTests.Shown ("star indicator");
			// All three stars share one position, so their three indicators must all sit at the
			// same point.
			Assert.Equal (3, shown.Count);
			Assert.All (shown, i => {
				Assert.Equal (hud.x + c.x, i.transform.position.x, 0.01f);
				Assert.Equal (hud.y + c.y, i.transform.position.y, 0.01f);
				Assert.Equal (c.rotation, i.transform.rotation.eulerAngles.z);
			});
		}
		Assert.Empty (Engine.Errors);
	}

	[Fact]
	public void TheRightTrailKeepsItsSideWhenThePlaneTurns ()
	{
		Play play = PlayTests.Started ();
		PlayerTrail trail = GameController.instance.player.GetComponent<PlayerTrail> ();
		// Closing on its target the plane tilts less, and the trails' height runs linearly from 2 below the plane
		// at tilt 0.1 through the adjustments, 1.8 to 1.2, at tilts 0.3, 0.5, 0.7 and 0.9.
		foreach (float tilt in new[] { 0.2f, 0.45f, 0.6f, 0.8f }) {
			// Sets the target just far enough ahead of the current heading that one frame's turn
			// of turnSpeed × FrameTime leaves the given tilt.
			PlayTests.Plane.TargetAngle = PlayTests.Heading * Mathf.Deg2Rad + tilt * PlayTests.Plane.turnSpeed * Engine.FrameTime;
			play.Do ("wait 0.0167");
			// Both trails sit at tilt − 2.1, so a tilt of 0.2 puts them at −1.9 and a tilt of 0.8
			// at −1.3.
			Assert.Equal (tilt - 2.1f, trail.trailLeft.transform.localPosition.y, 0.01f);
			Assert.Equal (tilt - 2.1f, trail.trailRight.transform.localPosition.y, 0.01f);
		}
		// A touch far to the left turns the plane hard left.
		play.Do ("touch 100 700", "wait 0.2");
		Assert.Equal (new Vector3 (-1, -1.2f, 0), trail.trailLeft.transform.localPosition);
		// During that turn the left trail stays at x −1 and the right at x 1, both at height −1.2.
		Assert.Equal (new Vector3 (1, -1.2f, 0), trail.trailRight.transform.localPosition);
		Assert.Empty (Engine.Errors);
	}
}
