/*
 * Does the same job as the player's bullet for monster fire: it flies forward at 100 units per
 * second and disappears after 5 seconds or on any collision. It deals 10 damage only when the
 * object it hits is named "player".
 */
using UnityEngine;

public class enemyBulletScript : MonoBehaviour
{

	private float m_start;
	
	private float m_end;
	
	// Use this for initialization
	void Start ()
	{
		m_start = Time.time;
		m_end = m_start + 5f;
	}
	void Update ()
	{
		transform.Translate (Vector3.forward * Time.deltaTime * 100f);
		
		if (Time.time > m_end) {
			Destroy(gameObject);
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		if (col != null) {
			Destroy(gameObject);
			
			if (col.gameObject.name == "player")
			{
				col.gameObject.GetComponent<playerScript>().takeDamage(10f);
			}
		}
	}
}
