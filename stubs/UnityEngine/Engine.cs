// Stand-in for the Unity engine's player loop (internal to the stand-in): the world's objects, the
// messages Awake, OnEnable, Start, Update and the rest, coroutines, Invoke, end-of-frame destroys and
// scene loads, Instantiate's deep copy of serialized fields, and the log of side effects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects are taken through Awake, OnEnable and Start. Each frame then runs its fixed steps,
	/// updates, coroutines, invokes, timed destroys and scene loads in a set order, all over static
	/// lists that Reset empties.
	/// </summary>
	internal static class Engine
	{
		internal sealed class Call
		{
			internal readonly MonoBehaviour m_Target;
			internal readonly string m_Method;
			internal readonly double m_Time;
			internal Call(MonoBehaviour target, string method, double time) { m_Target = target; m_Method = method; m_Time = time; }
		}

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<GameObject> Pending = new List<GameObject>();
		internal static readonly List<Behaviour> StartQueue = new List<Behaviour>();
		internal static readonly List<Coroutine> Routines = new List<Coroutine>();
		internal static readonly List<Call> Invokes = new List<Call>();
		internal static readonly List<KeyValuePair<Object, double>> Doomed = new List<KeyValuePair<Object, double>>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> Loads = new List<KeyValuePair<string, AsyncOperation>>();
		internal static readonly List<Action> Posted = new List<Action>();
		internal static readonly List<string> Lines = new List<string>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static readonly List<string> SceneOrder = new List<string>();
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		internal static double Time, FixedTime;
		internal static float DeltaTime;
		internal static int FrameCount, BuildDepth;
		internal static bool InFixed, AssetMode;
		internal static string LoadedLevel = "";

		internal static void Log(string line)
		{
			Lines.Add(line);
			Console.WriteLine(line);
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Log("exception: " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		internal static void Safe(Delegate handlers, params object[] args)
		{
			if (handlers == null) return;
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try { d.DynamicInvoke(args); }
				catch (Exception e) { LogException(e); }
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			Objects.Clear(); Pending.Clear(); StartQueue.Clear(); Routines.Clear(); Invokes.Clear(); Doomed.Clear();
			Loads.Clear(); Posted.Clear(); Lines.Clear(); Scenes.Clear(); SceneOrder.Clear(); Assets.Clear(); Keys.Clear(); KeysDown.Clear();
			Time = FixedTime = 0; DeltaTime = 0; FrameCount = BuildDepth = 0; InFixed = AssetMode = false; LoadedLevel = "";
			Physics2D.Reset();
			FingerGestures.Clear();
		}

		// ---- objects and their life ----

		internal static void Created(GameObject go)
		{
			Objects.Add(go);
			if (AssetMode) go.m_Asset = true;
			else if (BuildDepth > 0) Pending.Add(go);
			else go.m_Live = true;
		}

		internal static void Build(Action build)
		{
			BuildDepth++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { BuildDepth--; }
			if (BuildDepth > 0) return;
			GameObject[] made = Pending.ToArray();
			Pending.Clear();
			foreach (GameObject go in made) go.m_Live = !go.m_Destroyed;
			foreach (GameObject go in made)
				if (go.m_Live && go.activeInHierarchy) WakeSelf(go);
		}

		internal static void Enable(Behaviour b)
		{
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.m_On && !b.m_Destroyed && b.gameObject.activeInHierarchy)
			{
				b.m_On = true;
				Send(b, "OnEnable");
				if (!b.m_Started) StartQueue.Add(b);
			}
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.m_On) return;
			b.m_On = false;
			Send(b, "OnDisable");
		}

		static void WakeSelf(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is Behaviour && !c.m_Destroyed && go.activeInHierarchy) Enable((Behaviour)c);
		}

		internal static void Wake(GameObject go)
		{
			WakeSelf(go);
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf && child.gameObject.m_Live) Wake(child.gameObject);
		}

		internal static void Sleep(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is Behaviour) Disable((Behaviour)c);
				if (c is MonoBehaviour) StopRoutines((MonoBehaviour)c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) Sleep(child.gameObject);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.transform.m_Destroyed = go.m_Destroyed = true;
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				Objects.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp is Transform) return;
			if (comp is Behaviour)
			{
				Behaviour b = (Behaviour)comp;
				Disable(b);
				if (b.m_Awoken) Send(b, "OnDestroy");
			}
			if (comp is MonoBehaviour) StopRoutines((MonoBehaviour)comp);
			if (comp != null) comp.gameObject.m_Components.Remove(comp);
			o.m_Destroyed = true;
		}

		internal static T[] FindAll<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Objects)
			{
				if (go.m_Asset || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
					if (c is T) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod) { found = m; break; }
			s_Methods[key] = found;
			return found;
		}

		internal static void Send(Component c, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = (hasArg ? Find(c.GetType(), name, 1) : null) ?? Find(c.GetType(), name, 0);
			if (m == null) return;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				args = new[] { arg == null || p.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, p) };
			}
			try
			{
				IEnumerator routine = m.Invoke(c, args) as IEnumerator;
				if (routine != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (Exception e) { LogException(e); }
		}

		/// <summary>
		/// When no component has the method, nothing happens, whereas Unity's SendMessage by
		/// default logs an error for a message without a receiver.
		/// </summary>
		internal static void Send(GameObject go, string name, object arg, bool hasArg, bool broadcast)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
				if (!c.m_Destroyed) Send(c, name, arg, hasArg);
			if (!broadcast) return;
			foreach (Transform child in go.transform.m_Children.ToArray())
				Send(child.gameObject, name, arg, hasArg, true);
		}

		internal static void SendTo(string objectName, string name, object arg)
		{
			foreach (GameObject go in Objects.ToArray())
				if (go.m_Live && go.name == objectName) { Send(go, name, arg, true, false); return; }
		}

		static void Each(string name)
		{
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.m_Live || go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.m_Started && b.m_On && !b.m_Destroyed) Send(b, name);
				}
			}
		}

		static void RunStarts()
		{
			while (StartQueue.Count > 0)
			{
				Behaviour[] queue = StartQueue.ToArray();
				StartQueue.Clear();
				foreach (Behaviour b in queue)
				{
					if (b.m_Destroyed || b.m_Started || !b.m_On) continue;
					b.m_Started = true;
					Send(b, "Start");
				}
			}
		}

		// ---- coroutines ----

		internal static void Advance(Coroutine co)
		{
			try
			{
				if (co.m_Routine.MoveNext())
				{
					co.m_Wait = co.m_Routine.Current;
					co.m_Frame = FrameCount;
					if (co.m_Wait is WaitForSeconds) co.m_Until = Time + ((WaitForSeconds)co.m_Wait).m_Seconds;
					else if (co.m_Wait is IEnumerator) co.m_Wait = co.m_Owner.StartCoroutine((IEnumerator)co.m_Wait);
					return;
				}
			}
			catch (Exception e) { LogException(e); }
			co.m_Done = true;
			Routines.Remove(co);
		}

		internal static void StopRoutines(MonoBehaviour owner)
		{
			Routines.RemoveAll(co => co.m_Owner == (object)owner);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.m_Frame >= FrameCount) return false;
			if (w is WaitForSeconds) return Time >= co.m_Until - 1e-6;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void Pump(bool endOfFrame)
		{
			foreach (Coroutine co in Routines.ToArray())
				if (!co.m_Done && Routines.Contains(co) && Ready(co, endOfFrame)) Advance(co);
		}

		// ---- the frame ----

		internal static void Frame(float dt)
		{
			FrameCount++;
			Action[] posted = Posted.ToArray();
			Posted.Clear();
			foreach (Action a in posted)
			{
				try { a(); }
				catch (Exception e) { LogException(e); }
			}
			double end = Time + dt;
			// Every fixed step owed is run, with no cap on catch-up and no clamp on the frame's
			// delta time, unlike Unity's maximum allowed timestep. If the step were 0.02, a 0.1
			// frame would run five fixed steps here.
			while (FixedTime + Physics2D.Step <= end + 1e-9)
			{
				FixedTime += Physics2D.Step;
				Time = FixedTime;
				InFixed = true;
				RunStarts();
				Each("FixedUpdate");
				Physics2D.Simulate();
				InFixed = false;
			}
			Time = end;
			DeltaTime = dt;
			RunStarts();
			Each("Update");
			Pump(false);
			foreach (Call call in Invokes.ToArray())
			{
				if (call.m_Time > Time + 1e-6) continue;
				Invokes.Remove(call);
				if (call.m_Target) Send(call.m_Target, call.m_Method);
			}
			Each("LateUpdate");
			// OnGUI is sent once a frame here, while Unity calls it several times a frame, at
			// least for layout and repaint.
			Each("OnGUI");
			KeysDown.Clear();
			Pump(true);
			foreach (KeyValuePair<Object, double> doom in Doomed.ToArray())
			{
				if (doom.Value > Time + 1e-6) continue;
				Doomed.Remove(doom);
				DestroyNow(doom.Key);
			}
			KeyValuePair<string, AsyncOperation>[] loads = Loads.ToArray();
			Loads.Clear();
			foreach (KeyValuePair<string, AsyncOperation> load in loads) LoadNow(load.Key, load.Value);
		}

		static void LoadNow(string name, AsyncOperation op)
		{
			Action build;
			op.isDone = true;
			if (!Scenes.TryGetValue(name, out build))
			{
				Log("scene missing: " + name);
				return;
			}
			if (!op.m_Additive)
				foreach (GameObject go in Objects.ToArray())
					if (go.transform.m_Parent == null && !go.m_Asset && !go.m_Persistent) DestroyNow(go);
			Build(build);
			Log((op.m_Additive ? "scene added: " : "scene loaded: ") + name);
			if (op.m_Additive) return;
			LoadedLevel = name;
			foreach (GameObject go in Objects.ToArray())
				if (go.m_Live) Send(go, "OnLevelWasLoaded", SceneOrder.IndexOf(name), true, false);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CopyTree(src, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), typeof(Object), map);
				copy.transform.localPosition = src.transform.position;
				copy.transform.localRotation = src.transform.rotation;
				copy.name = src.name + "(Clone)";
			});
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null)
			{
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go;
				go.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_Children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(type, stop)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		/// <summary>
		/// As Unity's serializer does for a new component: serialized strings, arrays, lists and
		/// [Serializable] class fields left null get an empty value.
		/// </summary>
		internal static void InitFields(object o, Type stop)
		{
			foreach (FieldInfo f in SerializedFields(o.GetType(), stop))
			{
				Type t = f.FieldType;
				if (f.GetValue(o) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
				object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
				if (!(v is string) && !(v is IEnumerable)) InitFields(v, typeof(object));
				f.SetValue(o, v);
			}
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
		{
			for (Type t = type; t != null && t != stop; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType))
						yield return f;
		}

		static bool Serialized(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = v as Array;
			if (array != null)
			{
				Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(array.GetValue(i), map), i);
				return a;
			}
			object n = Activator.CreateInstance(v.GetType(), true);
			if (v is IList)
				foreach (object item in (IList)v) ((IList)n).Add(CopyValue(item, map));
			else
				CopyFields(v, n, v.GetType(), typeof(object), map);
			return n;
		}
	}
}
