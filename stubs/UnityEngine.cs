// Stand-in for the Unity engine (Unity 4 API): only the members the game's scripts call, doing the
// plain work. Not a rebuilt engine: nothing is rendered, and nothing moves by itself. The host's part
// (scenes, frame steps, coroutines, triggers) is in Engine.cs.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		internal static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * Mathf.PI / 360f, s = (float)Math.Sin(half) / axis.magnitude;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		// Unity's order: z about forward, then x about right, then y about up.
		internal static Quaternion Euler(Vector3 e) =>
			AngleAxis(e.y, new Vector3(0, 1, 0)) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, new Vector3(0, 0, 1));

		internal Vector3 eulerAngles => new Vector3(
			Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1f, 1f))),
			Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

		static float Degrees(double radians) => (float)((radians * 180 / Math.PI % 360 + 360) % 360);

		internal Quaternion inverse => new Quaternion(-x, -y, -z, w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * q.inverse;
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Round(float f) => (float)Math.Round(f);
		public static float Abs(float f) => Math.Abs(f);
		internal static float Clamp01(float f) => Math.Clamp(f, 0f, 1f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>
		/// Unity's float Range can return max; NextDouble stays below 1, so here the result stays
		/// below max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object o) => o is Rect r && r == this;
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color blue => new Color { b = 1, a = 1 };
	}

	public struct Ray
	{
		public Vector3 origin, direction;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Transform transform;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
		public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here; Unity reports the real window or screen size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// Ignored here; in Unity this attribute adds the named component when the script is added.
	/// </summary>
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class Object
	{
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) => o != null && !o.destroyed;
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.Objects.SelectMany(g => g.components).OfType<T>().ToArray();
		/// <summary>
		/// Only game objects can be destroyed here, and at once; Unity also takes components and
		/// waits until the frame ends.
		/// </summary>
		public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		internal readonly System.Collections.Generic.List<Component> components = new System.Collections.Generic.List<Component>();
		internal bool active = true, kept;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal bool live => !destroyed && active && (transform.parent == null || transform.parent.gameObject.live);
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake waits for the next Engine.Step here; Unity calls it inside AddComponent on an
			// active object.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() =>
			components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

		public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => g.tag == tag).ToArray();

		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.Send(this, methodName, value)) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class Transform : Component
	{
		Transform mParent;
		internal readonly System.Collections.Generic.List<Transform> children = new System.Collections.Generic.List<Transform>();
		/// <summary>
		/// A world position only: moving a parent leaves its children where they are, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		/// <summary>
		/// Reads and writes the world rotation, since rotations ignore the parent here; in Unity
		/// this is relative to the parent.
		/// </summary>
		public Vector3 localEulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * new Vector3(0, 1, 0);
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void Rotate(Vector3 eulerAngles) => rotation = rotation * Quaternion.Euler(eulerAngles);
		public Vector3 InverseTransformPoint(Vector3 point) => rotation.inverse * (point - position);
		public Vector3 InverseTransformDirection(Vector3 direction) => rotation.inverse * direction;

		public Transform parent
		{
			get => mParent;
			set { mParent?.children.Remove(this); mParent = value; value?.children.Add(this); }
		}
	}

	/// <summary>An axis-aligned box of the given size around its transform.</summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;
	}

	/// <summary>Holds its values; the host sets rpm as a physics engine would report it.</summary>
	public class WheelCollider : Component
	{
		/// <summary>
		/// Not a Collider here, so FindObjectsOfType&lt;Collider&gt;, triggers and raycasts never
		/// see a wheel; in Unity WheelCollider derives from Collider.
		/// </summary>
		public float radius = 0.5f, suspensionDistance = 0.3f, rpm, motorTorque, brakeTorque, steerAngle;
	}

	/// <summary>Holds its values; the host sets velocity as a physics engine would report it.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5f;
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

		/// <summary>A plain orthographic mapping of x and y onto the screen, centred on the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			// Ignores the camera's rotation and perspective, unlike Unity, which uses its full
			// projection.
			float scale = Screen.height / (2 * orthographicSize);
			var c = transform.position;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * scale, Screen.height / 2f + (p.y - c.y) * scale, p.z - c.z);
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray.origin, ray.direction, out hit, distance);

		/// <summary>The nearest box the ray meets within distance; a box the ray starts inside is skipped.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = default;
			var d = direction / direction.magnitude;
			bool found = false;
			foreach (var box in Object.FindObjectsOfType<Collider>())
			{
				float near = float.MinValue, far = float.MaxValue;
				int axis = 0;
				for (int a = 0; a < 3; a++)
				{
					float lo = box.transform.position[a] - box.size[a] / 2 - origin[a], hi = lo + box.size[a];
					if (d[a] == 0) { if (lo > 0 || hi < 0) far = -1; continue; }
					float t1 = Math.Min(lo / d[a], hi / d[a]), t2 = Math.Max(lo / d[a], hi / d[a]);
					if (t1 > near) { near = t1; axis = a; }
					far = Math.Min(far, t2);
				}
				if (near < 0 || near > far || near > distance) continue;
				var normal = new float[3];
				normal[axis] = -Math.Sign(d[axis]);
				hit = new RaycastHit { point = origin + d * near, normal = new Vector3(normal[0], normal[1], normal[2]), transform = box.transform };
				distance = near;
				found = true;
			}
			return found;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		/// <summary>
		/// Only recorded: no browser opens and the program does not quit, unlike Unity's calls.
		/// </summary>
		public static void OpenURL(string url) => Engine.Record("opened " + url);
		public static void Quit() => Engine.Record("quit");

		public static AsyncOperation LoadLevelAsync(int index)
		{
			var operation = new AsyncOperation { level = index };
			Engine.loading.Add(operation);
			return operation;
		}
	}

	public class AsyncOperation
	{
		internal int level;
		internal bool isDone;
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
