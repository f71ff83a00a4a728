using System.Linq;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the one scene, run one after another.
public class GameTests
{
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
}
