// Stand-in for the Unity engine's player loop and scene handling: one frame per Loop.Frame() at a
// fixed step (Start, Update, LateUpdate, OnGUI, due Invokes, physics, animators, deferred destroys,
// a pending level load), script messages by name, Instantiate's cloning of serialized fields, and
// Time, Debug, Application, PlayerPrefs, QualitySettings and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Loop
	{
		public static float step = 0.02f;
		public static int errors;
		// the host builds a scene by name; false when there is none
		public static Func<string, bool> scene_loader;
		// run once a frame after physics (the Photon stand-in's streams)
		public static event Action frame_end;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroy_queue = new List<Object>();
		internal static bool loading;
		static List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
		static string pending_level;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Later(float time, Action action)
		{
			later.Add(new KeyValuePair<float, Action>(Time.time + time, action));
		}

		static bool Live(Behaviour b)
		{
			return b && b.enabled && b.gameObject.activeInHierarchy;
		}

		public static void Frame()
		{
			// Every frame here lasts exactly step (0.02 s), and Time.time advances by that amount.
			// In Unity, deltaTime is the measured length of each frame.
			Time.deltaTime = step;
			Time.time += step;
			Time.frameCount++;
			Input.Begin();
			List<MonoBehaviour> list = objects.Where(o => !o.asset).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in list)
				if (!b.started && Live(b))
				{
					b.started = true;
					Call(new Component[] { b }, "Start");
				}
			// FixedUpdate is never sent here, and OnGUI runs once per behaviour per frame. Unity
			// can call OnGUI several times a frame, once for each GUI event.
			foreach (string message in new[] { "Update", "LateUpdate", "OnGUI" })
			{
				if (message == "OnGUI")
					GUI.Begin();
				foreach (MonoBehaviour b in list)
					if (b.started && Live(b))
					{
						GUI.drawing = b;
						Call(new Component[] { b }, message);
					}
			}
			GUI.drawing = null;
			List<KeyValuePair<float, Action>> due = later.Where(l => l.Key <= Time.time + 1e-4f).OrderBy(l => l.Key).ToList();
			later.RemoveAll(due.Contains);
			foreach (var l in due)
				l.Value();
			// Physics is stepped once per frame, after the scripts and the due Invokes. Unity runs
			// its fixed-step physics before Update, as many times as the elapsed time needs, which
			// may be zero.
			Physics.Step(step);
			foreach (Animator a in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Animator>()).ToList())
				if (a.enabled)
					a.Tick(step);
			if (frame_end != null)
				frame_end();
			foreach (Object o in destroy_queue.ToList())
				DestroyNow(o);
			destroy_queue.Clear();
			GUI.End();
			if (pending_level != null)
			{
				string level = pending_level;
				pending_level = null;
				Load(level);
			}
		}

		static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			if (go)
			{
				foreach (Transform t in go.transform.Hierarchy())
				{
					t.gameObject.destroyed = true;
					t.gameObject.components.ForEach(c => c.destroyed = true);
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
			}
			else if (o is Component && !(o is Transform))
			{
				o.destroyed = true;
				((Component)o).gameObject.components.Remove((Component)o);
			}
		}

		internal static void LoadLevel(string name) { pending_level = name; }

		static void Clear()
		{
			foreach (GameObject o in objects.ToList())
				DestroyNow(o);
			objects.Clear();
			later.Clear();
			destroy_queue.Clear();
			Resources.prefabs.Clear();
		}

		// clears the scene, has the host build the named one, then wakes its active objects
		public static void Load(string name)
		{
			Clear();
			Debug.Log("LoadLevel " + name);
			loading = true;
			bool found = scene_loader != null && scene_loader(name);
			loading = false;
			if (!found)
				Debug.Log("Level '" + name + "' couldn't be loaded");
			foreach (GameObject o in objects.Concat(Resources.prefabs.Values.SelectMany(p => p.transform.Hierarchy().Select(t => t.gameObject))).ToList())
				o.components.ForEach(c => Serial.Fill(c, 0));
			foreach (GameObject o in objects.ToList())
				if (o.activeInHierarchy && !o.asset)
					Awake(o);
		}

		// Awake for the behaviours of an object that has become active, enabled or not
		internal static void Awake(GameObject go)
		{
			foreach (Transform t in go.transform.Hierarchy().Where(t => t.gameObject.activeInHierarchy).ToList())
				foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList())
					if (!b.awoken && b)
					{
						b.awoken = true;
						Call(new Component[] { b }, "Awake");
					}
		}

		// calls a script method by name on each target that has it, as SendMessage and the loop do
		internal static void Call(IEnumerable<Component> targets, string method, params object[] args)
		{
			Call(targets, method, m => true, args);
		}

		// only the methods that accept takes
		internal static void Call(IEnumerable<Component> targets, string method, Func<MethodInfo, bool> accept, object[] args)
		{
			foreach (Component c in targets.ToList())
			{
				if (!c)
					continue;
				MethodInfo m = Method(c.GetType(), method, args.Length);
				if (m == null || !accept(m))
					continue;
				try
				{
					m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
				}
				catch (TargetInvocationException e)
				{
					errors++;
					Console.WriteLine("Exception in " + c.GetType().Name + "." + method + ": " + e.InnerException);
				}
			}
		}

		internal static MethodInfo Method(Type type, string name, int count)
		{
			string key = type.FullName + "." + name + "/" + count;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo[] all = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == name).ToArray();
				found = all.FirstOrDefault(m => m.GetParameters().Length == count) ?? all.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			return methods[key] = found;
		}

		// the whole stand-in back to its first state (PlayerPrefs as kept), for a new run of the host
		public static void Reset()
		{
			Clear();
			pending_level = null;
			Application.quit = false;
			Time.time = 0;
			Time.frameCount = 0;
			errors = 0;
			PlayerPrefs.Read();
			Input.held.Clear();
			GUI.down = false;
			// A fixed seed makes every run give the same random numbers. Unity seeds its generator
			// differently at each start.
			Random.seed = 1;
			Debug.isDebugBuild = true;
		}
	}

	// what Unity serializes: copies it for Instantiate, and fills empty strings, arrays, lists and
	// [Serializable] classes when a component is created
	static class Serial
	{
		static readonly object not_copied = new object();

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						yield return f;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool Plain(Type t)
		{
			return t.IsClass && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		internal static void Fill(object o, int depth)
		{
			if (depth > 7)
				return;
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (t == typeof(string))
						v = "";
					else if (t.IsArray)
						v = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t) || Plain(t))
						v = Activator.CreateInstance(t);
					f.SetValue(o, v);
				}
				if (v != null && Plain(t))
					Fill(v, depth + 1);
				else if (v is IList)
					foreach (object e in (IList)v)
						if (e != null && Plain(e.GetType()))
							Fill(e, depth + 1);
			}
		}

		internal static Object Instantiate(Object original, Action<Transform> place)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, null, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					Copy(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (place != null)
				place(copy.transform);
			if (copy.activeInHierarchy && !Loop.loading)
				Loop.Awake(copy);
			return map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, active_self = source.active_self };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.game_object = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, go.transform, map);
			return go;
		}

		static void Copy(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object v = Value(f.GetValue(from), map);
				if (v != not_copied)
					f.SetValue(to, v);
			}
		}

		static object Value(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
				return map.ContainsKey(o) ? map[o] : o;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(Value(a.GetValue(i), map), i);
				return n;
			}
			if (IsList(t))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					n.Add(Value(e, map));
				return n;
			}
			if (!Plain(t))
				return not_copied;
			object copy = Activator.CreateInstance(t);
			Copy(v, copy, map);
			return copy;
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		// the host runs as the editor does; a release build has it false
		public static bool isDebugBuild = true;
	}

	public static class Application
	{
		public static bool quit;
		public static void LoadLevel(string name) { Loop.LoadLevel(name); }
		/// <summary>
		/// Here Quit only logs, raises the quit flag for the host and saves the prefs; nothing
		/// stops. Unity's Quit closes the player.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Quit");
			quit = true;
			PlayerPrefs.Write();
		}
	}

	// kept in memory, and between starts in file when the host sets one
	public static class PlayerPrefs
	{
		public static string file;
		internal static Dictionary<string, int> prefs = new Dictionary<string, int>();
		internal static void Read()
		{
			prefs.Clear();
			if (file != null && File.Exists(file))
				foreach (string[] line in File.ReadAllLines(file).Select(l => l.Split('\t')))
					prefs[line[0]] = int.Parse(line[1]);
		}
		internal static void Write()
		{
			if (file == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
		}
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key) { return prefs.ContainsKey(key) ? prefs[key] : 0; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	// prefabs by name; a prefab is an asset, out of the scene
	public static class Resources
	{
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static void Add(GameObject prefab)
		{
			prefabs[prefab.name] = prefab;
			foreach (Transform t in prefab.transform.Hierarchy())
			{
				t.gameObject.asset = true;
				Loop.objects.Remove(t.gameObject);
			}
		}
		public static Object Load(string name) { return prefabs.ContainsKey(name) ? prefabs[name] : null; }
	}
}
