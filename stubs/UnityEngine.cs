// A plain stand-in for the Unity engine, which can't run here: only the members that the scripts and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

#pragma warning disable 660, 661

public class SerializeField : Attribute {}

public enum KeyCode { W, S, A, D, Space, Escape, Mouse0, Mouse1, JoystickButton0 }

public struct Color
{
	public float r, g, b, a;
	public static Color green = new () { g = 1, a = 1 };
}

public struct Vector3
{
	public float x, y, z;
	public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 forward => new Vector3 (0, 0, 1);
	public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
	internal float this [int i] => i == 0 ? x : i == 1 ? y : z;
	internal Vector3 Scale (Vector3 s) => new Vector3 (x * s.x, y * s.y, z * s.z);
	public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator - (Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
	/// <summary>
	/// Exact comparison here, unlike Unity, where == treats vectors closer than about 1e-5 as
	/// equal.
	/// </summary>
	public static bool operator == (Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
	public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
	public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp (t, 0, 1);
	public static Vector3 MoveTowards (Vector3 a, Vector3 b, float step) => Distance (a, b) <= step ? b : a + (b - a) * (step / Distance (a, b));
}

public struct Quaternion
{
	N.Quaternion q;
	Quaternion (N.Quaternion q) { this.q = q; }
	internal const float Degree = MathF.PI / 180;
	public static Quaternion identity => new Quaternion (N.Quaternion.Identity);
	// degrees about z, then x, then y
	public static Quaternion Euler (float x, float y, float z) => new Quaternion (N.Quaternion.CreateFromYawPitchRoll (y * Degree, x * Degree, z * Degree));
	public static Quaternion Slerp (Quaternion a, Quaternion b, float t) => new Quaternion (N.Quaternion.Slerp (a.q, b.q, Mathf.Clamp (t, 0, 1)));
	internal static Quaternion Inverse (Quaternion a) => new Quaternion (N.Quaternion.Inverse (a.q));
	public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (a.q * b.q);
	public static Vector3 operator * (Quaternion a, Vector3 v)
	{
		var r = N.Vector3.Transform (new N.Vector3 (v.x, v.y, v.z), a.q);
		return new Vector3 (r.X, r.Y, r.Z);
	}
}

public static class Mathf
{
	public static float Clamp (float v, float min, float max) => Math.Clamp (v, min, max);
	public static float Sin (float f) => MathF.Sin (f);
	// smooth noise in 0..1: a random height at each whole x and y, blended smoothly between them
	public static float PerlinNoise (float x, float y)
	{
		// Value noise from a hashed lattice, unlike Unity's gradient Perlin noise, so the same
		// inputs give other heights than Unity would.
		int i = (int)MathF.Floor (x), j = (int)MathF.Floor (y);
		float u = Smooth (x - i), v = Smooth (y - j);
		return Blend (Blend (Lattice (i, j), Lattice (i + 1, j), u), Blend (Lattice (i, j + 1), Lattice (i + 1, j + 1), u), v);
	}
	static float Smooth (float t) => t * t * (3 - 2 * t);
	static float Blend (float a, float b, float t) => a + (b - a) * t;
	static float Lattice (int i, int j)
	{
		uint h = (uint)(i * 374761393 + j * 668265263);
		h = (h ^ (h >> 13)) * 1274126177;
		return (h ^ (h >> 16)) / (float)uint.MaxValue;
	}
}

public static class Random
{
	static System.Random r = new ();
	public static int seed { set { r = new System.Random (value); } }
	public static int Range (int min, int max) => r.Next (min, max);
	public static float Range (float min, float max) => min + (float)r.NextDouble () * (max - min);
}

public class Object
{
	public string name;

	// a clone in the scene with the original's scale and a copy of each component; scripts start afresh
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
	{
		var o = (GameObject)original;
		var clone = new GameObject (o.name + "(Clone)");
		clone.transform.position = position;
		clone.transform.rotation = rotation;
		clone.transform.localScale = o.transform.localScale;
		// Scripts come back with their field defaults and children are not cloned, unlike Unity,
		// which copies serialized field values and the whole child hierarchy.
		foreach (var c in o.components)
			clone.Add (c is MonoBehaviour ? (Component)Activator.CreateInstance (c.GetType ()) : (Component)c.MemberwiseClone ());
		return clone;
	}

	public static void Destroy (Object obj) => Scene.destroyed.Add ((GameObject)obj);
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public Rigidbody rigidbody => GetComponent<Rigidbody> ();
	public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
}

public class MonoBehaviour : Component
{
	internal bool started;
	// private methods, called by name as Unity does
	internal void Send (string method, params object[] args) => GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, args);
}

public class GameObject : Object
{
	public Transform transform;
	internal List<Component> components = new ();

	public GameObject (string name)
	{
		this.name = name;
		transform = new Transform { gameObject = this };
		Scene.objects.Add (this);
	}

	public T AddComponent<T> () where T : Component, new () => (T)Add (new T ());
	internal Component Add (Component c)
	{
		c.gameObject = this;
		components.Add (c);
		return c;
	}
	public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
	// a destroyed object has no transform and equals null, as in Unity
	public static bool operator == (GameObject a, GameObject b) => a?.transform == b?.transform;
	public static bool operator != (GameObject a, GameObject b) => !(a == b);
	public static GameObject Find (string name) => Scene.objects.Find (o => o.name == name);
}

public class Transform : Component
{
	public Transform parent;
	public Vector3 localPosition, localScale = new Vector3 (1, 1, 1);
	public Quaternion localRotation = Quaternion.identity;

	public Vector3 position {
		get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
		set => localPosition = parent == null ? value : Quaternion.Inverse (parent.rotation) * (value - parent.position);
	}
	public Quaternion rotation {
		get => parent == null ? localRotation : parent.rotation * localRotation;
		set => localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value;
	}
	public Vector3 forward => rotation * Vector3.forward;

	public void Translate (Vector3 v) => position += rotation * v;
	public void Rotate (float x, float y, float z) => localRotation = localRotation * Quaternion.Euler (x, y, z);
	public void LookAt (Vector3 target)
	{
		var d = target - position;
		if (d.magnitude > 0)
			rotation = Quaternion.Euler (-MathF.Atan2 (d.y, MathF.Sqrt (d.x * d.x + d.z * d.z)) / Quaternion.Degree, MathF.Atan2 (d.x, d.z) / Quaternion.Degree, 0);
	}
}

public class Camera : Component
{
	/// <summary>
	/// Takes the first camera found, unlike Unity, which takes the first enabled camera tagged
	/// MainCamera.
	/// </summary>
	public static Camera main => Scene.objects.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null);
}

public class Rigidbody : Component
{
	public Vector3 velocity;
	internal Vector3 force;
	public float mass = 1, drag;
	public bool freezeRotation;
	public void AddForce (Vector3 f) => force += f;
	public void AddRelativeForce (float x, float y, float z) => force += transform.rotation * new Vector3 (x, y, z);
}

public class Collider : Component {}
public class BoxCollider : Collider { public Vector3 size = new (1, 1, 1); }
public class Collision { public GameObject gameObject; }
public struct RaycastHit { public Collider collider; }

public static class Physics
{
	// the nearest box that the ray enters ahead of its origin
	public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit)
	{
		hit = new ();
		float nearest = float.MaxValue;
		foreach (var o in Scene.Boxes ()) {
			var (low, high) = Scene.Bounds (o);
			float enter = float.MinValue, leave = float.MaxValue;
			for (int k = 0; k < 3; k++) {
				float a = (low[k] - origin[k]) / direction[k], b = (high[k] - origin[k]) / direction[k];
				enter = Math.Max (enter, Math.Min (a, b));
				leave = Math.Min (leave, Math.Max (a, b));
			}
			if (enter > 0 && enter <= leave && enter < nearest) {
				nearest = enter;
				hit.collider = o.GetComponent<BoxCollider> ();
			}
		}
		return hit.collider != null;
	}
}

public class TerrainData
{
	public int heightmapWidth, heightmapHeight;
	public float[,] heights;
	public void SetHeights (int x, int y, float[,] h)
	{
		heights ??= new float[heightmapWidth, heightmapHeight];
		// Indexes the given array as [x, y], unlike Unity, whose SetHeights reads it as [y, x].
		for (int i = 0; i < h.GetLength (0); i++)
			for (int j = 0; j < h.GetLength (1); j++)
				heights[x + i, y + j] = h[i, j];
	}
}

public class Terrain : Component { public TerrainData terrainData; }
public static class Time { public static float time, deltaTime; }

public static class Input
{
	public static HashSet<KeyCode> keys = new (), last = new ();
	public static Dictionary<string, float> axes = new ();
	public static bool GetKey (KeyCode k) => keys.Contains (k);
	public static bool GetKeyDown (KeyCode k) => keys.Contains (k) && !last.Contains (k);
	public static bool GetKeyUp (KeyCode k) => !keys.Contains (k) && last.Contains (k);
	/// <summary>
	/// An axis that was never set gives 0 here, unlike Unity, which throws for an axis that is not
	/// set up in the Input Manager.
	/// </summary>
	public static float GetAxis (string name) => axes.GetValueOrDefault (name);
}

public static class Screen { public static bool lockCursor, showCursor; }

public static class Application
{
	public static bool quit;
	public static void Quit () => quit = true;
}

public static class Debug
{
	/// <summary>
	/// Draws nothing, unlike Unity, which draws the ray in the Scene view; Break likewise does
	/// nothing here, where Unity pauses the editor.
	/// </summary>
	public static void DrawRay (Vector3 start, Vector3 dir, Color color) {}
	public static void Break () {}
}

public static class Resources
{
	static Dictionary<string, GameObject> prefabs = new ();
	public static Object Load (string name) => prefabs.GetValueOrDefault (name);
	// the editor's part: the prefab leaves the scene and waits here
	public static void Add (GameObject prefab)
	{
		Scene.objects.Remove (prefab);
		prefabs[prefab.name] = prefab;
	}
}

public static class Scene
{
	public static List<GameObject> objects = new ();
	internal static List<GameObject> destroyed = new ();

	public static void Clear ()
	{
		objects.Clear ();
		Input.last.Clear ();
		Time.time = 0;
		Application.quit = false;
	}

	public static void Frame ()
	{
		var scripts = objects.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
		foreach (var s in scripts.Where (s => !s.started)) {
			s.started = true;
			s.Send ("Start");
		}
		foreach (var s in scripts)
			s.Send ("Update");
		Step ();
		objects.RemoveAll (destroyed.Contains);
		destroyed.ForEach (o => o.transform = null);
		destroyed.Clear ();
		Input.last = new (Input.keys);
		Time.time += Time.deltaTime;
	}

	internal static List<GameObject> Boxes () => objects.Where (o => o.GetComponent<BoxCollider> () != null).ToList ();

	internal static (Vector3, Vector3) Bounds (GameObject o)
	{
		var half = o.GetComponent<BoxCollider> ().size.Scale (o.transform.localScale) * 0.5f;
		return (o.transform.position - half, o.transform.position + half);
	}

	// do the boxes overlap along the axes set in the mask (1 x, 2 y, 4 z)?
	static bool Overlap ((Vector3, Vector3) a, (Vector3, Vector3) b, int axes)
	{
		for (int k = 0; k < 3; k++)
			if ((axes >> k & 1) == 1 && (a.Item1[k] >= b.Item2[k] || b.Item1[k] >= a.Item2[k]))
				return false;
		return true;
	}

	// gravity, forces and drag move each body; one that comes down onto a box without a body stands on it
	static void Step ()
	{
		float dt = Time.deltaTime;
		var boxes = Boxes ();
		foreach (var o in boxes) {
			var rb = o.GetComponent<Rigidbody> ();
			if (rb == null)
				continue;
			rb.velocity += (rb.force * (1 / rb.mass) + new Vector3 (0, -9.81f, 0)) * dt;
			rb.velocity = rb.velocity * Math.Max (0, 1 - rb.drag * dt);
			rb.force = new ();
			float bottom = Bounds (o).Item1.y;
			o.transform.position += rb.velocity * dt;
			foreach (var b in boxes.Where (b => b.GetComponent<Rigidbody> () == null)) {
				var (body, box) = (Bounds (o), Bounds (b));
				if (bottom >= box.Item2.y - 0.001f && body.Item1.y < box.Item2.y && Overlap (body, box, 5)) {
					o.transform.position += new Vector3 (0, box.Item2.y - body.Item1.y, 0);
					rb.velocity.y = 0;
				}
			}
		}
		// OnCollisionEnter goes to both boxes of each pair that touches
		var bounds = boxes.Select (Bounds).ToList ();
		// Every overlapping pair is told again on each frame it overlaps, unlike Unity, which
		// sends OnCollisionEnter only on first contact and needs a rigidbody on one of the pair.
		for (int i = 0; i < boxes.Count; i++)
			for (int j = i + 1; j < boxes.Count; j++)
				if (Overlap (bounds[i], bounds[j], 7)) {
					Touch (boxes[i], boxes[j]);
					Touch (boxes[j], boxes[i]);
				}
	}

	static void Touch (GameObject a, GameObject b)
	{
		foreach (var s in a.components.OfType<MonoBehaviour> ())
			s.Send ("OnCollisionEnter", new Collision { gameObject = b });
	}
}
