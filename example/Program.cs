// The editor's part: builds the scene and the prefabs that the scripts expect, then plays frames with the keys and axes read from standard input.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main ()
	{
		// Float parsing and the F2 output then use a dot whatever the machine's locale, so an
		// input such as "X Axis=0.5" reads as one half.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Build ();
		string line;
		// Stops when standard input ends or once Application.quit is set; each input line gives
		// exactly one status line.
		while (!Application.quit && (line = System.Console.ReadLine ()) != null)
			System.Console.WriteLine (Play (line));
	}

	static GameObject Box (string name, Vector3 position, Vector3 size)
	{
		var o = new GameObject (name);
		o.transform.position = position;
		o.AddComponent<BoxCollider> ().size = size;
		return o;
	}

	static GameObject Child (string name, GameObject parent, Vector3 position)
	{
		var o = new GameObject (name);
		o.transform.parent = parent.transform;
		o.transform.localPosition = position;
		return o;
	}

	public static void Build ()
	{
		Scene.Clear ();
		// Each frame adds this fixed step to Time.time, so 100 frames make one second.
		Time.deltaTime = 0.01f;
		// A 1×2×1 box centred at y 1 has its bottom at 0, which is exactly the top face of the
		// terrain box below.
		var player = Box ("player", new Vector3 (0, 1, 0), new Vector3 (1, 2, 1));
		player.AddComponent<Rigidbody> ();
		player.AddComponent<playerScript> ();
		// The camera is the player's child and the rifle is the camera's child, so both follow the
		// player, and the rifle also follows the camera's own rotation.
		var camera = Child ("Main Camera", player, new Vector3 (0, 0.6f, 0));
		camera.AddComponent<Camera> ();
		Child ("rifle", camera, new Vector3 (0.5f, -0.6f, 1.5f));
		new GameObject ("playerPitch");
		new GameObject ("playerYaw");

		var terrain = Box ("Terrain", new Vector3 (0, -0.5f, 0), new Vector3 (1000, 1, 1000));
		terrain.AddComponent<Terrain> ().terrainData = new TerrainData { heightmapWidth = 33, heightmapHeight = 33 };
		terrain.AddComponent<terrainScript> ();
		new GameObject ("Map").AddComponent<mapGeneratorScript> ();

		var monster = Box ("monster", new Vector3 (), new Vector3 (1, 2, 1));
		monster.AddComponent<Rigidbody> ();
		monster.AddComponent<monsterScript> ();
		// Resources.Add takes each prefab out of the scene, so its scripts never run and its box
		// never collides; only clones made by Instantiate act.
		Resources.Add (monster);
		Resources.Add (Box ("Cube", new Vector3 (), new Vector3 (1, 1, 1)));
		Resources.Add (Box ("bullet", new Vector3 (), new Vector3 (0.5f, 0.5f, 0.5f)).AddComponent<bulletScript> ().gameObject);
		Resources.Add (Box ("enemyBullet", new Vector3 (), new Vector3 (0.5f, 0.5f, 0.5f)).AddComponent<enemyBulletScript> ().gameObject);
	}

	// "frames, key, Axis=value, ...": holds those for that many frames, then tells what the scene holds
	public static string Play (string line)
	{
		// A line "50, W, X Axis=1" splits into [50], [W] and [X Axis, 1]: one-part entries are
		// parsed as KeyCode names, and two-part entries set axes.
		var parts = line.Split (',').Select (p => p.Trim ().Split ('=')).ToArray ();
		// Clearing comes first, so a key lasts only for the line that names it, and GetKeyUp fires
		// on the first frame of the next line.
		Input.keys.Clear ();
		Input.axes.Clear ();
		foreach (var held in parts.Skip (1))
			if (held.Length > 1)
				Input.axes[held[0]] = float.Parse (held[1]);
			else
				Input.keys.Add (System.Enum.Parse<KeyCode> (held[0]));
		for (int n = int.Parse (parts[0][0]); n > 0 && !Application.quit; n--)
			Scene.Frame ();
		var p = GameObject.Find ("player")?.transform.position;
		// Only clones are listed, counted by name, for example "bullet(Clone) 4".
		var clones = Scene.objects.Where (o => o.name.EndsWith ("(Clone)")).GroupBy (o => o.name).Select (g => g.Key + " " + g.Count ());
		return $"t={Time.time:F2} player {(p == null ? "gone" : $"({p.Value.x:F2}, {p.Value.y:F2}, {p.Value.z:F2})")} cursor {(Screen.lockCursor ? "locked" : "free")}; {string.Join (", ", clones)}";
	}
}
