// Stand-in for the Unity engine, the host's part: the loaded scene's objects, the scene list, one frame
// step (Awake, Start, FixedUpdate, triggers, Update, coroutines, LateUpdate, called by name as Unity
// does), scene loads, key presses, and a record of what the stand-ins were asked to do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public double until;
			public AsyncOperation operation;
			public int frame;
		}

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static double time;
		static int frame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static int? pendingLevel;

		/// <summary>What the stand-ins were asked to do: URLs opened, ads, shares, quit.</summary>
		public static readonly List<string> Recorded = new List<string>();

		/// <summary>The loaded scene's active objects, in the order they were made.</summary>
		public static IEnumerable<GameObject> Objects => objects.Where(g => g.live).ToList();

		public static void Register(int index, Action build) => scenes[index] = build;

		/// <summary>Presses a key for the next step.</summary>
		public static void Press(KeyCode key) => keys.Add(key);

		internal static void Record(string what) => Recorded.Add(what);

		/// <summary>Forgets every object, the scene list and what the stand-ins hold, as a new run would.</summary>
		public static void Reset()
		{
			objects.Clear(); scenes.Clear(); routines.Clear(); loading.Clear(); keys.Clear(); touching.Clear(); Recorded.Clear();
			pendingLevel = null;
			Application.loadedLevel = 0;
			FB.IsLoggedIn = FB.RefuseLogin = false;
			HZInterstitialAd.ready.Clear();
		}

		/// <summary>Every object not kept by DontDestroyOnLoad leaves; the scene registered under index is built.</summary>
		public static void Load(int index)
		{
			foreach (var g in objects.ToList())
				if (!Root(g).kept) Destroy(g);
			Application.loadedLevel = index;
			scenes[index]();
		}

		static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

		internal static void Destroy(GameObject g)
		{
			g.destroyed = true;
			objects.Remove(g);
			foreach (var child in g.transform.children.ToList()) Destroy(child.gameObject);
		}

		public static void Step(float deltaTime)
		{
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			foreach (var m in Scripts(false).Where(s => !s.awoken))
				if (m.gameObject.live)
				{
					m.awoken = true;
					Call(m, "Awake");
				}
			foreach (var m in Scripts(true).Where(s => !s.started))
			{
				m.started = true;
				Call(m, "Start");
			}
			Each("FixedUpdate");
			Triggers();
			Each("Update");
			foreach (var r in routines.ToList())
				if (!r.owner.gameObject) routines.Remove(r);
				else if (r.frame != frame && (r.operation != null ? r.operation.isDone : time + 1e-6 >= r.until)) Resume(r);
			Each("LateUpdate");
			foreach (var operation in loading.ToList())
			{
				if (operation.progress < 0.9f) operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
				else if (operation.allowSceneActivation)
				{
					loading.Remove(operation);
					operation.isDone = true;
					operation.progress = 1f;
					pendingLevel = operation.level;
				}
			}
			keys.Clear();
			if (pendingLevel is int level)
			{
				pendingLevel = null;
				Load(level);
			}
		}

		static List<MonoBehaviour> Scripts(bool enabledOnly) =>
			Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.enabled || !enabledOnly).ToList();

		static void Each(string name)
		{
			foreach (var m in Scripts(true))
				if (m.started && m.enabled && m.gameObject.live) Call(m, name);
		}

		/// <summary>A box marked as a trigger hears OnTriggerEnter in the step another box first overlaps it.</summary>
		static void Triggers()
		{
			var boxes = Object.FindObjectsOfType<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var trigger in boxes.Where(b => b.isTrigger))
				foreach (var other in boxes)
				{
					var d = trigger.transform.position - other.transform.position;
					var s = (trigger.size + other.size) / 2;
					if (other != trigger && Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z
						&& now.Add((trigger, other)) && !touching.Contains((trigger, other)))
						Send(trigger.gameObject, "OnTriggerEnter", other);
				}
			touching = now;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Resume(r);
		}

		static void Resume(Routine r)
		{
			r.frame = frame;
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.operation = r.body.Current as AsyncOperation;
			r.until = r.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
		}

		/// <summary>A button press: the message sent to each active object whose scripts hold that method.</summary>
		public static bool Send(string message)
		{
			var receivers = Objects.Where(g => g.components.OfType<MonoBehaviour>().Any(m => Method(m.GetType(), message) != null)).ToList();
			foreach (var g in receivers) g.SendMessage(message);
			return receivers.Count > 0;
		}

		internal static bool Send(GameObject target, string name, object value)
		{
			bool received = false;
			foreach (var m in target.components.OfType<MonoBehaviour>().ToList())
				received |= Call(m, name, value);
			return received;
		}

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out var method))
				methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method;
		}

		/// <summary>Calls the script's method of that name, if it has one; an exception is printed and the game goes on.</summary>
		static bool Call(MonoBehaviour m, string name, object value = null)
		{
			var method = Method(m.GetType(), name);
			if (method == null) return false;
			try
			{
				method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}
	}
}
