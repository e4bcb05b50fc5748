// Stand-in for the Unity player loop: the calls a host program makes to build scenes and prefabs
// and run frames (Awake, Start, Update, coroutines, animation, LateUpdate, OnGUI, destroys, level
// loads, in Unity's order).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal double resumeAt;
		internal bool done;
	}

	public static class Host
	{
		public struct Draw
		{
			public Texture texture;
			public Rect rect;
			public Color color;
			public float angle;
		}

		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static readonly List<Draw> draws = new List<Draw>();
		public static readonly List<string> errors = new List<string>();
		public static readonly List<string> warnings = new List<string>();
		public static readonly string[] layerNames = new string[32];

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static int buildingAsset;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();
		static List<Component> awaiting;
		internal static string pendingLevel;
		internal static double clock;

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabs[path] = build;
		}

		internal static GameObject buildPrefab(string path)
		{
			buildingAsset++;
			try
			{
				return prefabs[path]();
			}
			finally
			{
				buildingAsset--;
			}
		}

		public static void LoadScene(string name)
		{
			if(!scenes.ContainsKey(name))
			{
				report("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.", errors);
				return;
			}
			foreach(GameObject g in objects.ToArray())
			{
				if(g.transform.parent == null && !g.transform.root.gameObject.keep) destroyNow(g);
			}
			Application.loadedLevelName = name;
			awaiting = new List<Component>();
			try
			{
				scenes[name]();
			}
			finally
			{
				List<Component> built = awaiting;
				awaiting = null;
				foreach(Component c in built) awake(c);
			}
		}

		public static void SetKey(KeyCode key, bool down)
		{
			Input.held[key] = down;
		}

		public static void Reset()
		{
			foreach(GameObject g in objects.ToArray()) destroyNow(g);
			coroutines.Clear();
			toDestroy.Clear();
			pendingLevel = null;
			clock = 0;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Input.held.Clear();
			Input.previous.Clear();
			draws.Clear();
			errors.Clear();
			warnings.Clear();
		}

		internal static void report(string message, List<string> into)
		{
			into.Add(message);
			Console.WriteLine(message);
		}

		static void guard(Action call)
		{
			try
			{
				call();
			}
			catch(Exception e)
			{
				if(e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				report(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, errors);
			}
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		static MethodInfo method(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if(!methods.TryGetValue(key, out m))
			{
				for(Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[key] = m;
			}
			return m;
		}

		static void call(MonoBehaviour b, string name)
		{
			MethodInfo m = method(b.GetType(), name);
			if(m == null || b.destroyed) return;
			guard(() =>
			{
				object result = m.Invoke(b, null);
				if(result is IEnumerator) b.StartCoroutine((IEnumerator)result);
			});
		}

		internal static void awake(Component c)
		{
			if(awaiting != null)
			{
				awaiting.Add(c);
				return;
			}
			MonoBehaviour b = c as MonoBehaviour;
			if(b == null || b.awoken) return;
			b.awoken = true;
			call(b, "Awake");
		}

		internal static GameObject clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> created = new List<Component>();
			GameObject copy = copyTree(source, map, created);
			foreach(KeyValuePair<Object, Object> pair in map)
			{
				if(pair.Key is Component) copyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			foreach(Component c in created) awake(c);
			return copy;
		}

		static GameObject copyTree(GameObject source, Dictionary<Object, Object> map, List<Component> created)
		{
			GameObject copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach(Component c in source.components)
			{
				if(c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				copy.components.Add(n);
				map[c] = n;
				created.Add(n);
			}
			foreach(Transform child in source.transform.children)
			{
				if(!child.gameObject.destroyed) copyTree(child.gameObject, map, created).transform.parent = copy.transform;
			}
			return copy;
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if(o != null && map.TryGetValue(o, out mapped)) return mapped;
			Array array = value as Array;
			if(array != null)
			{
				Array a = (Array)array.Clone();
				for(int i = 0; i < a.Length; i++) a.SetValue(remap(a.GetValue(i), map), i);
				return a;
			}
			IList list = value as IList;
			if(list != null && value.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list) l.Add(remap(item, map));
				return l;
			}
			// Any other reference, an instance of a [Serializable] class included, is handed back
			// as is, so source and clone share it, while Unity's Instantiate gives the clone its
			// own copy.
			return value;
		}

		static bool serialized(FieldInfo f)
		{
			if(f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			// A non-public field is copied here only when it is declared in this stub's assembly,
			// and then with no mark needed, whereas Unity copies a private field only when it
			// carries [SerializeField].
			if(!f.IsPublic && f.DeclaringType.Assembly != typeof(Host).Assembly) return false;
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void copyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for(Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(!serialized(f)) continue;
					object v = f.GetValue(source);
					f.SetValue(copy, v == null ? null : remap(v, map));
				}
			}
			if(source is Animation) ((Animation)copy).copyStates((Animation)source);
		}

		public static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			step(c);
			return c;
		}

		static void step(Coroutine c)
		{
			c.waitingFor = null;
			while(!c.done)
			{
				if(c.owner.destroyed || c.owner.gameObject.destroyed)
				{
					c.done = true;
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more = false;
				guard(() => more = top.MoveNext());
				if(!more)
				{
					c.stack.Pop();
					if(c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if(y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.waitingFor = y;
				if(y is WaitForSeconds) c.resumeAt = clock + ((WaitForSeconds)y).seconds - 1e-6;
				return;
			}
		}

		static bool ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingFor;
			if(w is WaitForEndOfFrame) return endOfFrame;
			if(endOfFrame) return false;
			if(w is WaitForSeconds) return clock >= c.resumeAt;
			if(w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		static void runCoroutines(bool endOfFrame, List<Coroutine> now)
		{
			foreach(Coroutine c in now)
			{
				if(!c.done && ready(c, endOfFrame)) step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void destroyAt(Object obj, double at)
		{
			toDestroy.Add(new KeyValuePair<Object, double>(obj, at));
		}

		static void destroyNow(Object obj)
		{
			if(obj.destroyed) return;
			GameObject g = obj as GameObject;
			if(g == null)
			{
				Component c = (Component)obj;
				// Destroying a Transform is silently skipped here, while Unity refuses it and logs
				// an error.
				if(c is Transform) return;
				c.destroyed = true;
				// A component destroyed on its own is dropped without its OnDestroy being called,
				// unlike Unity, which calls OnDestroy on any MonoBehaviour it destroys.
				c.owner.components.Remove(c);
				return;
			}
			foreach(Transform child in g.transform.children.ToArray()) destroyNow(child.gameObject);
			g.destroyed = true;
			foreach(Component c in g.components)
			{
				if(c is MonoBehaviour) call((MonoBehaviour)c, "OnDestroy");
				c.destroyed = true;
			}
			if(g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			objects.Remove(g);
		}

		static List<T> all<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach(GameObject g in objects.ToArray())
			{
				foreach(Component c in g.components.ToArray())
				{
					if(c is T && !c.destroyed) found.Add((T)c);
				}
			}
			return found;
		}

		// Behaviours made during a frame get their Start before that frame's LateUpdate and level load.
		static List<MonoBehaviour> startPending()
		{
			List<MonoBehaviour> behaviours = all<MonoBehaviour>();
			foreach(MonoBehaviour b in behaviours)
			{
				if(!b.started && b.enabled && !b.destroyed)
				{
					b.started = true;
					call(b, "Start");
				}
			}
			return behaviours;
		}

		public static void Frame()
		{
			Time.frameCount++;
			clock += Time.deltaTime;
			List<MonoBehaviour> behaviours = startPending();
			foreach(MonoBehaviour b in behaviours)
			{
				if(b.started && b.enabled) call(b, "Update");
			}
			List<Coroutine> now = new List<Coroutine>(coroutines);
			runCoroutines(false, now);
			foreach(Animation a in all<Animation>()) a.advance(Time.deltaTime);
			foreach(AudioSource s in all<AudioSource>()) s.advance(1f / 60f);
			startPending();
			foreach(MonoBehaviour b in behaviours)
			{
				if(b.started && b.enabled) call(b, "LateUpdate");
			}
			draws.Clear();
			// OnGUI runs once per behaviour per frame here, while Unity calls it at least twice a
			// frame, for the layout and repaint events, and again for each input event.
			foreach(MonoBehaviour b in behaviours)
			{
				if(b.started && b.enabled)
				{
					GUI.beginCall();
					call(b, "OnGUI");
				}
			}
			runCoroutines(true, new List<Coroutine>(coroutines));
			startPending();
			// Objects whose destroy time has come are removed only here, after OnGUI and the
			// end-of-frame coroutines, while Unity removes them after the current Update loop and
			// before rendering.
			foreach(KeyValuePair<Object, double> d in toDestroy.ToArray())
			{
				if(d.Value <= clock + 1e-6)
				{
					toDestroy.Remove(d);
					destroyNow(d.Key);
				}
			}
			Input.endFrame();
			if(pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}
	}
}
