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
		Scene.objects.RemoveAll (o => o.name.EndsWith ("(Clone)"));
		return GameObject.Find ("player");
	}

	static GameObject Spawn (string prefab, float x, float z) => (GameObject)Object.Instantiate (Resources.Load (prefab), new Vector3 (x, 1, z), Quaternion.identity);

	static int Count (string name) => Scene.objects.Count (o => o.name == name);

	static void Near (Vector3 expected, Vector3 actual) => Assert.True (Vector3.Distance (expected, actual) < 0.01f);

	[Fact]
	public void TheFirstFrameRaisesTheTerrainAndPutsAMonsterOnEachLargeCube ()
	{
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

	[Fact]
	public void AMonsterShootsThePlayerAtSmallerZEachHalfSecondUntilItDies ()
	{
		var player = Clean ();
		Spawn ("monster", 0, 20);
		Program.Play ("500");
		Assert.Contains (player, Scene.objects);
		Program.Play ("100");
		Assert.DoesNotContain (player, Scene.objects);
	}

	[Fact]
	public void ThePlayerDiesAtTheEleventhHitAndFreesTheCursor ()
	{
		var player = Clean ();
		for (int hit = 1; hit <= 11; hit++) {
			Spawn ("enemyBullet", 0, -5);
			Program.Play ("10");
			Assert.Equal (hit < 11, Scene.objects.Contains (player));
			Assert.Equal (hit < 11, Screen.lockCursor);
		}
		Assert.True (Screen.showCursor);
	}
}
