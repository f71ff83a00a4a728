/*
 * Builds the level at start by placing 50 large cubes (each side 1 to 100) and 50 small cubes
 * (each side 1 to 10) at random X and Z positions within ±300. One monster is spawned on top of
 * each large cube. Each cube's transform is set on the loaded "Cube" resource and then copied into
 * the scene by Render, so position and scale must be set before Render runs.
 */
using UnityEngine;

public class mapGeneratorScript : MonoBehaviour
{
	private const int CUBE_COUNT = 100;
	private const int LARGE_CUBE_COUNT = 50;

	private GameObject [] m_cube;
	
	private GameObject m_monster;
	
	private Vector3 m_monsterPos;
	
	// Use this for initialization
	void Start ()
	{
		m_cube = new GameObject[CUBE_COUNT];
		m_monster = (GameObject)Resources.Load ("monster");
		
		for (int i = 0; i < LARGE_CUBE_COUNT; ++i)
		{
			m_cube [i] = (GameObject)Resources.Load ("Cube");
			m_cube [i].transform.position = new Vector3 (RandomGen (-300.0f, 300.0f), 0.5f, RandomGen (-300.0f, 300.0f));
			m_cube [i].transform.localScale = new Vector3 (RandomGen (1f, 100f), RandomGen (1f, 100f), RandomGen (1f, 100f));
			Render (m_cube[i]);
			
			spawnMonsters(m_cube[i]);
		}
		for (int i = LARGE_CUBE_COUNT; i < CUBE_COUNT; ++i)
		{
			m_cube [i] = (GameObject)Resources.Load ("Cube");
			m_cube [i].transform.position = new Vector3 (RandomGen (-300.0f, 300.0f), 0.5f, RandomGen (-300.0f, 300.0f));
			m_cube [i].transform.localScale = new Vector3 (RandomGen (1f, 10f), RandomGen (1f, 10f), RandomGen (1f, 10f));
			Render (m_cube[i]);
		}
	}

	void spawnMonsters(GameObject cube)
	{

		// Places the monster 1 unit above the cube's top face. For example, a cube at y 0.5 with
		// height 20 gives 0.5 + 10 + 1 = 11.5.
		m_monsterPos = new Vector3 (cube.transform.position.x, cube.transform.position.y+cube.transform.localScale.y * 0.5f+1f, cube.transform.position.z);
		Instantiate(m_monster, m_monsterPos, Quaternion.identity);
	}

	void Update ()
	{
	}

	//Overloaded random generator functions
	int RandomGen (int min, int max)
	{   
		// Unity's integer Range excludes max, while the float overload below includes it.
		return Random.Range (min, max);
	}
	
	float RandomGen (float min, float max)
	{   
		return Random.Range (min, max);
	}

	void Render (GameObject spawnObject)
	{
		Instantiate (spawnObject, spawnObject.transform.position, spawnObject.transform.rotation);
	}
}
