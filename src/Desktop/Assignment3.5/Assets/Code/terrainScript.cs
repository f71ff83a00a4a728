/*
 * Generates a random hilly heightmap once at start. It draws a hill frequency in 0 to 39 and a
 * height divisor in 6 to 14, then writes scaled-down Perlin noise sampled over the heightmap grid
 * to the attached Terrain.
 */
using UnityEngine;

public class terrainScript : MonoBehaviour {

	private float m_hillCount;
	private float m_antiHillHeight;

	private float[,] m_heightMap;

	// Use this for initialization
	void Start () {
		// The hill count becomes the noise frequency passed as tileSize. Both fields must be set
		// before GenerateTerrain reads them.
		m_hillCount = RandomGen (0, 40);
		m_antiHillHeight = RandomGen (6, 15);

		GenerateTerrain (GetComponent<Terrain> (),m_hillCount);
	}
	
	// Update is called once per frame
	void Update () {
	}

	int RandomGen (int min, int max)
	{   
		return Random.Range (min, max);
	}
	
	float RandomGen (float min, float max)
	{   
		return Random.Range (min, max);
	}

	void GenerateTerrain(Terrain terrain, float tileSize)
	{
		m_heightMap = new float[terrain.terrainData.heightmapWidth, terrain.terrainData.heightmapHeight];

		for (int i = 0; i < terrain.terrainData.heightmapWidth; i++) {
			for (int j = 0; j < terrain.terrainData.heightmapHeight; j++) {
				
				// Sample coordinates run from 0 to tileSize across the grid; with 10 hills, the
				// middle column samples x = 5. Noise of about 0 to 1 divided by 6 to 14 keeps
				// heights below roughly a sixth of the terrain's full height.
				m_heightMap[i, j] = Mathf.PerlinNoise (((float)i / terrain.terrainData.heightmapWidth )* tileSize, ((float)j / terrain.terrainData.heightmapHeight)* tileSize) / m_antiHillHeight;
			}
		}

		terrain.terrainData.SetHeights (0, 0, m_heightMap);
	}
}
