/*
 * Controls the player in first person. Update runs a fixed sequence each frame: it keeps the
 * playerPitch and playerYaw helpers at the player's position, applies keyboard or else gamepad
 * forces, turns body and camera, advances the jump state machine, bobs the camera, fires, and
 * adjusts aim. m_speed is shared state: aim sets it to 30 while aiming or 50 otherwise, and move,
 * gamepadMove and jump use it as a force magnitude on the next frame. Health drops through
 * takeDamage; below zero the player object is destroyed and the cursor released.
 */
using UnityEngine;

public class playerScript : MonoBehaviour
{
	
	private enum jumping
	{
		notJumping, jumpUpward, jumpDownward
	};
	
	[SerializeField]
	private float m_speed;
	
	[SerializeField]
	private float m_mousePitch;
	[SerializeField]
	private float m_mouseYaw;
	[SerializeField]
	private float m_rotationSpeed;
	
	[SerializeField]
	private float m_jumpTime;
	[SerializeField]
	private jumping m_jumping;
	
	private GameObject m_playerPitch;
	private GameObject m_playerYaw;
	
	[SerializeField]
	private float m_shootDelay;
	[SerializeField]
	private float m_nextFire;
	private GameObject m_gun;
	private GameObject m_bullet;
	
	
	[SerializeField]
	private float m_health;
	
	[SerializeField]
	private Vector3 m_direction;
	
	[SerializeField]
	private Vector3 m_neutralGun;
	[SerializeField]
	private Vector3 m_aimedGun;
	
	// Use this for initialization
	void Start ()
	{
		// Rotation comes only from look, so physics must not tip the body over.
		rigidbody.freezeRotation = true;
		
		m_speed = 50f;
		m_rotationSpeed = 150f;
		
		m_jumpTime = 0f;
		// Starting in the falling state makes jump wait for zero vertical velocity before the
		// first jump is allowed.
		m_jumping = jumping.jumpDownward;
		
		Screen.lockCursor = true;
		Screen.showCursor = false;
		
		m_playerPitch = GameObject.Find ("playerPitch");
		
		m_playerYaw = GameObject.Find ("playerYaw");

		m_gun = GameObject.Find ("rifle");
		m_bullet = (GameObject)Resources.Load ("bullet");
		
		m_neutralGun = m_gun.transform.localPosition;
		m_aimedGun = new Vector3 (0f, -0.5f, 2.5f);
	
		m_shootDelay = 0.3f;
		m_nextFire = 0f;
		
		m_health = 100f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_playerPitch.transform.position = transform.position;
		m_playerYaw.transform.position = transform.position;

		// Keyboard input takes priority. The gamepad is read only while none of W, A, S or D is
		// held.
		if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.D)) {
			move ();
		} else {
			gamepadMove ();
		}
			
		// Mouse and pad feed the same pitch accumulator. The pad call passes true so its pitch
		// axis adds instead of subtracting.
		look ("Mouse Y", "Mouse X", false);
		look ("Pitch", "Yaw", true);
	
		startJump ();
		jump ();
		
		headBob ();
		
		shoot ();
		
		aim ();
		
		
		if (Input.GetKeyUp (KeyCode.Escape)) {
			endGame ();
		}
		
		if (m_health < 0) {
			m_health = 0;
			dead ();
		}
	}
	
	private void move ()
	{	
		if (Input.GetKey (KeyCode.W)) {
			// Force is added only while total speed is below 50, which caps how fast the keys can
			// accelerate the body.
			if (rigidbody.velocity.magnitude < 50f)
				rigidbody.AddRelativeForce (0, 0, m_speed);
		}
		
		if (Input.GetKey (KeyCode.S)) {
			if (rigidbody.velocity.magnitude < 50f)
				rigidbody.AddRelativeForce (0, 0, -m_speed);
		}
		
		if (Input.GetKey (KeyCode.A)) {
			if (rigidbody.velocity.magnitude < 50f)
				rigidbody.AddRelativeForce (-m_speed, 0, 0);
		}
		
		if (Input.GetKey (KeyCode.D)) {
			if (rigidbody.velocity.magnitude < 50f)
				rigidbody.AddRelativeForce (m_speed, 0, 0);
		}
	}
	
	private void gamepadMove ()
	{
		rigidbody.AddRelativeForce (Input.GetAxis ("X Axis") * m_speed, 0, Input.GetAxis ("Y Axis") * m_speed);
	}
	
	private void look (string axisY, string axisX, bool pad)
	{
		if (!pad)
			m_mousePitch -= Input.GetAxis (axisY) * m_rotationSpeed * Time.deltaTime;
		else
			m_mousePitch += Input.GetAxis (axisY) * m_rotationSpeed * Time.deltaTime;
		
		// Accumulated pitch is clamped to ±60 degrees. Yaw is a per-frame delta applied to the
		// helper, so it needs no clamp.
		m_mousePitch = Mathf.Clamp (m_mousePitch, -60f, 60f);
		
		m_mouseYaw = Input.GetAxis (axisX) * m_rotationSpeed * Time.deltaTime;
		
		m_playerYaw.transform.Rotate (0, m_mouseYaw, 0);
		
		m_playerPitch.transform.localRotation = Quaternion.Euler (m_mousePitch, 0, 0);
		// Body and camera ease toward the helper rotations by 5 × deltaTime each frame instead of
		// snapping.
		transform.rotation = Quaternion.Slerp (transform.rotation, m_playerYaw.transform.rotation, 5f * Time.deltaTime);
		Camera.main.transform.localRotation = Quaternion.Slerp (Camera.main.transform.localRotation, m_playerPitch.transform.rotation, 5f * Time.deltaTime);
	}
	
	
	private void startJump ()
	{
		// In the grounded state, the jump timer resets and the body gets mass 1 and drag 5.
		if (m_jumping == jumping.notJumping) {
			m_jumpTime = 0f;
			
			if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.JoystickButton0)) {
				// Velocity at takeoff is stored so jump can keep pushing in that direction through
				// the whole arc.
				m_direction = rigidbody.velocity;
				m_jumping = jumping.jumpUpward;
			}

			rigidbody.mass = 1;
			rigidbody.drag = 5;
		}
	}

	private void jump ()
	{
		if (m_jumping == jumping.jumpUpward) {
			// Upward thrust lasts about 0.5 s of accumulated frame time. At 60 fps, that is
			// roughly 30 frames of force m_speed.
			if (m_jumpTime < 0.5f) {
				m_jumpTime += 1f * Time.deltaTime;
				
				rigidbody.AddRelativeForce (0f, m_speed, 0f);
				rigidbody.AddForce (m_direction);
			} else if (m_jumpTime > 0.5f) {
				m_jumping = jumping.jumpDownward;
			}
			rigidbody.mass = 1f;
			rigidbody.drag = 10f;


		} else if (m_jumping == jumping.jumpDownward) {
			rigidbody.AddForce (m_direction);
			
			// Landing is detected only when vertical velocity is exactly zero. Until then the body
			// is heavy (mass 150) with no drag.
			if (rigidbody.velocity == new Vector3 (rigidbody.velocity.x, 0f, rigidbody.velocity.z)) {
				m_jumping = jumping.notJumping;
			}
			rigidbody.mass = 150f;
			rigidbody.drag = 0;
		} 

	}
	
	private void shoot ()
	{
		if (Input.GetKey (KeyCode.Mouse0) || Input.GetAxis ("Right Trigger") > 0) {
			// Holding fire shoots at most once every 0.3 s. Each bullet takes the camera's
			// rotation, so it travels where the view points.
			if (Time.time > m_nextFire) {
				m_nextFire = Time.time + m_shootDelay;
				Instantiate (m_bullet, m_gun.transform.position, Camera.main.transform.rotation);
			}
		}
	}
	
	private void aim ()
	{
		if (Input.GetKey (KeyCode.Mouse1)) {
			
			m_gun.transform.localPosition = Vector3.Lerp (m_gun.transform.localPosition, m_aimedGun, Time.deltaTime * 10f);

			m_speed = 30f;
		} else {
			m_gun.transform.localPosition = Vector3.Lerp (m_gun.transform.localPosition, m_neutralGun, Time.deltaTime * 10f);
			
			m_speed = 50f;
		}
		
		// The trigger value (0 to 1) pulls the gun toward the aimed position on top of the
		// mouse-driven lerp. The speed check below overrides the one above.
		m_gun.transform.localPosition = Vector3.Lerp (m_gun.transform.localPosition, m_aimedGun, Input.GetAxis ("Left Trigger"));
		
		if (Input.GetAxis ("Left Trigger") > 0.5f || Input.GetKey (KeyCode.Mouse1)) {
			
			m_speed = 30f;
		} else {
			
			m_speed = 50f;
		}
	}
	
	private void headBob ()
	{
		// Adds a sine-shaped vertical nudge scaled by deltaTime, repeating about every 2.1 s (2π /
		// 3).
		Camera.main.transform.position += (new Vector3 (0f, Mathf.Sin (Time.time * 3.0f) * 0.1f, 0f)) * Time.deltaTime;
	}
	
	private void endGame ()
	{
		Debug.Break ();
		Application.Quit ();
	}
	
	public void takeDamage (float damage)
	{
		m_health -= damage;
	}
	
	/// <summary>
	/// After this, monsters see the player as null and stop tracking it.
	/// </summary>
	private void dead ()
	{
		Screen.lockCursor = false;
		Screen.showCursor = true;
		Destroy (gameObject);
	}
}
