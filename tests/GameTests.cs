/*
 * xUnit tests drive the example's scene through Program.Build and Program.Play, the same path that
 * standard input takes, and then check positions, object counts and flags in the static Scene.
 * Most tests start from Clean, which rebuilds the scene, plays one frame and strips every clone.
 * They then add prefabs with Spawn and play a number of frames, each 0.01 s long. Because Scene,
 * Input, Time and Application are static, each test rebuilds the scene before it asserts anything.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the one scene, run one after another.
public class GameTests
{
	// the example's scene after its first frame, without the random cubes and monsters
	static GameObject Clean ()
	{
		Program.Build ();
		Program.Play ("1");
		// The first frame adds the cubes and monsters counted in the first test; removing every
		// clone leaves only the objects built by hand.
		Scene.objects.RemoveAll (o => o.name.EndsWith ("(Clone)"));
		return GameObject.Find ("player");
	}

	/// <summary>
	/// At y 1 a box of height 2 rests on the terrain's top at 0.
	/// </summary>
	static GameObject Spawn (string prefab, float x, float z) => (GameObject)Object.Instantiate (Resources.Load (prefab), new Vector3 (x, 1, z), Quaternion.identity);

	static int Count (string name) => Scene.objects.Count (o => o.name == name);

	static void Near (Vector3 expected, Vector3 actual) => Assert.True (Vector3.Distance (expected, actual) < 0.01f);

	[Fact]
	public void TheFirstFrameRaisesTheTerrainAndPutsAMonsterOnEachLargeCube ()
	{
		// A fixed seed makes the random layout the same on every run.
		Random.seed = 1;
		Program.Build ();
		Program.Play ("1");
		Assert.Equal (100, Count ("Cube(Clone)"));
		Assert.Equal (50, Count ("monster(Clone)"));
		var cubes = Scene.objects.Where (o => o.name == "Cube(Clone)").Select (o => o.transform);
		foreach (var (cube, monster) in cubes.Zip (Scene.objects.Where (o => o.name == "monster(Clone)")))
			Near (cube.position + new Vector3 (0, cube.localScale.y / 2 + 1, 0), monster.transform.position);
		var heights = GameObject.Find ("Terrain").GetComponent<Terrain> ().terrainData.heights.Cast<float> ().ToList ();
		Assert.Equal (33 * 33, heights.Count);
		Assert.True (heights.Distinct ().Count () > 1);
		Assert.All (heights, h => Assert.InRange (h, 0, 1 / 6f));
	}

	static Vector3 Walked (string held)
	{
		var player = Clean ();
		Program.Play ("50, " + held);
		// Returns the distance walked from the start point (0, 1, 0) in 50 frames, which is half a
		// second.
		return player.transform.position - new Vector3 (0, 1, 0);
	}

	[Fact]
	public void KeysAndPadWalkThePlayerAndAimingSlowsIt ()
	{
		Assert.True (Walked ("W").z > 1);
		Assert.True (Walked ("S").z < -1);
		Assert.True (Walked ("A").x < -1);
		Assert.True (Walked ("D").x > 1);
		var pad = Walked ("X Axis=1, Y Axis=1");
		Assert.True (pad.x > 1 && pad.z > 1);
		// Holding aim must cost at least half a unit of the distance that W alone covers.
		Assert.True (Walked ("W, Mouse1").z < Walked ("W").z - 0.5f);
		Assert.True (Walked ("Y Axis=1, Left Trigger=1").z < Walked ("Y Axis=1").z - 0.5f);
	}

	[Fact]
	public void MouseAndPadTurnThePlayerAndTiltTheCameraNoFurtherThanSixtyDegrees ()
	{
		foreach (var (turn, tilt, up) in new[] { ("Mouse X", "Mouse Y", 1), ("Yaw", "Pitch", -1) }) {
			var player = Clean ();
			Program.Play ("60, " + turn + "=1");
			Assert.True (player.transform.forward.x > 0.5f);
			for (int way = 1; way >= -1; way -= 2) {
				Program.Play ("300, " + tilt + "=" + way);
				// Sixty degrees gives a forward y of sin 60° ≈ 0.8660, so 0.8661 is the cap; after
				// 3 s the tilt must be past 0.85. The sign up is flipped for the pad because its
				// pitch turns the other way.
				Assert.InRange ((Camera.main.transform.localRotation * Vector3.forward).y * up * way, 0.85f, 0.8661f);
			}
		}
	}

	[Fact]
	public void SpaceOrButtonJumpsAndThePlayerLandsToJumpAgain ()
	{
		var player = Clean ();
		foreach (var key in new[] { "Space", "JoystickButton0" }) {
			Program.Play ("30, " + key);
			Assert.True (player.transform.position.y > 1.5f);
			Program.Play ("150");
			// The player must be back on the ground at y 1 to three decimal places before the next
			// jump key is tried.
			Assert.Equal (1f, player.transform.position.y, 3);
		}
	}

	[Fact]
	public void FireShootsFromTheRifleAtOnceThenEachPointThreeSeconds ()
	{
		Clean ();
		Program.Play ("1, Mouse0");
		Near (GameObject.Find ("rifle").transform.position, GameObject.Find ("bullet(Clone)").transform.position);
		Program.Play ("99, Mouse0");
		// The first frame plus 99 more make 1.0 s, so with shots at 0, 0.3, 0.6 and 0.9 s there
		// are 4 bullets.
		Assert.Equal (4, Count ("bullet(Clone)"));
		Clean ();
		Program.Play ("1, Right Trigger=1");
		Assert.Equal (1, Count ("bullet(Clone)"));
	}

	[Fact]
	public void AimingBringsTheRifleUnderTheCameraAndBack ()
	{
		Clean ();
		var rifle = GameObject.Find ("rifle").transform;
		Program.Play ("100, Mouse1");
		Near (new Vector3 (0, -0.5f, 2.5f), rifle.localPosition);
		Program.Play ("100");
		Near (new Vector3 (0.5f, -0.6f, 1.5f), rifle.localPosition);
	}

	[Fact]
	public void TheCameraBobsWhileThePlayerStands ()
	{
		Clean ();
		float height = Camera.main.transform.localPosition.y;
		Program.Play ("10");
		// Ten frames with nothing held must still change the camera's height.
		Assert.NotEqual (height, Camera.main.transform.localPosition.y);
	}

	[Fact]
	public void LettingGoOfEscapeQuits ()
	{
		Clean ();
		Program.Play ("1, Escape");
		// Pressing Escape does not quit; releasing it on the next line's frame does.
		Assert.False (Application.quit);
		Program.Play ("1");
		Assert.True (Application.quit);
	}

	[Fact]
	public void ABulletFliesFiveSecondsAndTheEleventhHitSendsAMonsterBack ()
	{
		var player = Clean ();
		var bullet = Spawn ("bullet", 0, 5);
		Program.Play ("10");
		// Ten frames are 0.1 s, so moving from z 5 to 15 means the bullet flies along +z at 100
		// units per second.
		Assert.Equal (15f, bullet.transform.position.z, 2);
		Program.Play ("500");
		// After five seconds in all, the bullet has been destroyed.
		Assert.Equal (0, Count ("bullet(Clone)"));

		var monster = Spawn ("monster", 0, 50);
		// With the player destroyed, the monster's x must stay at exactly 5 through ten hits and
		// be 0 after the eleventh.
		Object.Destroy (player);
		Program.Play ("1");
		monster.transform.position = new Vector3 (5, 1, 50);
		for (int hit = 1; hit <= 11; hit++) {
			Spawn ("bullet", 5, 45);
			Program.Play ("10");
			Assert.Equal (hit < 11 ? 5f : 0f, monster.transform.position.x);
		}
	}

	[Fact]
	public void AMonsterTwentyAwayClosesInToTenAndOneSixtyAwayStays ()
	{
		var player = Clean ();
		var near = Spawn ("monster", 20, 0);
		var far = Spawn ("monster", 0, 60);
		Program.Play ("200");
		// Two seconds bring the near monster to about 10 units away, facing the player along −x.
		Assert.InRange (Vector3.Distance (near.transform.position, player.transform.position), 9.85f, 10.05f);
		Assert.True (near.transform.forward.x < -0.99f);
		// At 60 units away, the far monster has not moved at all.
		Assert.Equal (60f, far.transform.position.z);
	}

	[Fact]
	public void AMonsterShootsThePlayerAtSmallerZEachHalfSecondUntilItDies ()
	{
		var player = Clean ();
		Spawn ("monster", 0, 20);
		Program.Play ("500");
		Assert.Contains (player, Scene.objects);
		Program.Play ("100");
		Assert.DoesNotContain (player, Scene.objects);
		// More frames with the player gone must run without throwing.
		Program.Play ("10");
	}

	[Fact]
	public void ThePlayerDiesAtTheEleventhHitAndFreesTheCursor ()
	{
		var player = Clean ();
		for (int hit = 1; hit <= 11; hit++) {
			// Each enemy bullet starts at z −5, which is a smaller z than the player's.
			Spawn ("enemyBullet", 0, -5);
			Program.Play ("10");
			Assert.Equal (hit < 11, Scene.objects.Contains (player));
			// The cursor stays locked for as long as the player lives.
			Assert.Equal (hit < 11, Screen.lockCursor);
		}
		Assert.True (Screen.showCursor);
	}
}
