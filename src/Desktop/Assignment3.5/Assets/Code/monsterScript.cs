/*
 * Drives a monster every frame: it turns to face the player on the horizontal plane, closes in
 * while 10 to 40 units away, and fires enemyBullet copies at most every 0.5 s when its forward ray
 * hits the player first. Health starts at 100 and is lowered by takeDamage from player bullets.
 * Once it drops below zero, the monster returns to its start position with full health.
 */
using UnityEngine;

public class monsterScript : MonoBehaviour
{
	private float m_health;
	
	[SerializeField]
	private RaycastHit m_hit;
	
	private float m_nextFire;
	
	private float m_shootDelay;
	
	private GameObject m_player;
	
	private GameObject m_bullet;
	
	private Vector3 m_startPos;

	// Use this for initialization
	void Start ()
	{
		m_startPos = transform.position;
		// Looked up once. After the player object is destroyed, it compares equal to null, so the
		// check in Update stops tracking.
		m_player = GameObject.Find ("player");
		m_bullet = (GameObject)Resources.Load("enemyBullet");
		
		m_health = 100f;
		
		m_shootDelay = 0.5f;
		m_nextFire = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Debug.DrawRay (transform.position, transform.forward * 70, Color.green);
		
		if (m_player != null) {
			transform.LookAt (new Vector3 (m_player.transform.position.x, transform.position.y, m_player.transform.position.z));
		
			// Beyond 40 units the monster stays put, and inside 10 it holds its distance. It moves
			// at 10 units per second.
			if (Vector3.Distance (m_player.transform.position, transform.position) > 10f && Vector3.Distance (m_player.transform.position, transform.position) < 40f) {
				transform.position = Vector3.MoveTowards (transform.position, m_player.transform.position, Time.deltaTime * 10f);
			}
		}
		
		if (Physics.Raycast (transform.position, transform.forward * 80, out m_hit)) {
			if (m_hit.collider != null) {
				if (m_hit.collider.gameObject == m_player) {
					shoot ();
				}
			}
		}
		
		// Any vertical motion counts as airborne, so the monster gets mass 100 with no drag. A
		// vertical velocity of exactly zero restores mass 1 and drag 5.
		if (rigidbody.velocity.y > 0 || rigidbody.velocity.y < 0) {
			rigidbody.mass = 100;
			rigidbody.drag = 0;
		} else if (rigidbody.velocity.y == 0) {
			rigidbody.mass = 1;
			rigidbody.drag = 5;
		}
		
		
		// The check is strictly below zero. With 10 damage per bullet, health goes from 100 to 0
		// after ten hits, and the eleventh hit (-10) triggers the reset.
		if (m_health < 0) {
			m_health = 0;
			dead ();
		}
	}
	
	void shoot ()
	{
		if (Time.time > m_nextFire) {
			Instantiate (m_bullet, transform.position + transform.forward, transform.rotation);
			m_nextFire = Time.time + m_shootDelay;
		}
	}
	
	public void takeDamage (float damage)
	{
		m_health -= damage;
	}
	
	private void dead ()
	{
		m_health = 100f;
		transform.position = m_startPos;
	}
}
