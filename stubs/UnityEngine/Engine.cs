// Stand-in for the Unity player loop: object registry, life cycle, coroutines, Invoke, Destroy, scene loads, inspector fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}
		sealed class Build
		{
			public readonly List<GameObject> made = new List<GameObject>();
			public bool asset;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static string pendingScene;
		static readonly List<Build> builds = new List<Build>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.m_tr.m_parent == null)
					DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			loads.Clear();
			builds.Clear();
			pendingScene = null;
		}

		// ---- registry ----
		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (builds.Count > 0)
			{
				Build b = builds[builds.Count - 1];
				go.m_held = true;
				go.m_asset = b.asset;
				b.made.Add(go);
			}
		}
		internal static void Attach(GameObject go, Component c)
		{
			c.m_go = go;
			go.m_comps.Add(c);
			if (c is MonoBehaviour mb)
				behaviours.Add(mb);
		}
		internal static List<GameObject> SceneObjects() { return objects.FindAll(g => !g.m_asset && !g.m_dead); }
		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> l = new List<GameObject> { root };
			for (int i = 0; i < l.Count; i++)
				foreach (Transform c in l[i].m_tr.m_children)
					l.Add(c.m_go);
			return l;
		}
		// A hidden object kept across scene loads, carrying a new T: the stand-ins' own runners.
		internal static T Resident<T>(string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.m_keep = true;
			return go.AddComponent<T>();
		}
		internal static string PathOf(GameObject go) { return go.m_tr.m_parent == null ? go.name : PathOf(go.m_tr.m_parent.m_go) + "/" + go.name; }
		static bool Live(GameObject go) { return !go.m_dead && !go.m_held && !go.m_asset && go.activeInHierarchy; }

		// ---- calls into game code ----
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		static MethodInfo[] MethodsNamed(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			if (!methods.TryGetValue(key, out MethodInfo[] found))
			{
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type t = type; t != null && l.Count == 0 && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(All))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
							l.Add(m);
				l.Sort((a, b) => a.GetParameters().Length - b.GetParameters().Length);
				methods[key] = found = l.ToArray();
			}
			return found;
		}
		// Prints an exception like Unity's console, without the engine's own reflection frames.
		internal static void Report(Exception e)
		{
			List<string> lines = new List<string>();
			foreach (string l in e.ToString().Split('\n'))
				if (!l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_") && !l.Contains(" UnityEngine.Engine."))
					lines.Add(l.TrimEnd('\r'));
			// Goes straight to standard output in this stub; Unity instead routes an uncaught
			// exception through its own log, where Application.logMessageReceived sees it.
			Console.WriteLine("Exception: " + string.Join("\n", lines));
		}
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Report(e);
				return null;
			}
		}
		// Calls the method of that name with the value if it takes one; false if there is none.
		static bool TryCall(MonoBehaviour mb, string name, object value, bool hasValue, out object result)
		{
			result = null;
			MethodInfo[] ms = MethodsNamed(mb.GetType(), name);
			if (ms.Length == 0)
				return false;
			MethodInfo m = ms[0];
			if (hasValue || m.GetParameters().Length == 1)
				foreach (MethodInfo c in ms)
				{
					ParameterInfo[] ps = c.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					{
						m = c;
						break;
					}
				}
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			result = Invoke(mb, m, args);
			return true;
		}
		// Calls the method of that name if there is one, and runs the coroutine it gives.
		static bool Call(MonoBehaviour mb, string name)
		{
			if (!TryCall(mb, name, null, false, out object r))
				return false;
			if (r is IEnumerator e)
				StartRoutine(mb, e);
			return true;
		}
		internal static object CallMethod(MonoBehaviour mb, string name, object value, bool coroutine, bool quiet = false)
		{
			if (TryCall(mb, name, value, value != null, out object r) || quiet)
				return r;
			Debug.LogError(coroutine ? "Coroutine '" + name + "' couldn't be started!" : "Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
			return null;
		}
		internal static bool Message(GameObject go, string name)
		{
			bool any = false;
			if (go.m_dead || !go.activeInHierarchy)
				return false;
			foreach (Component c in go.m_comps.ToArray())
				if (c is MonoBehaviour mb && !mb.m_dead && Call(mb, name))
					any = true;
			return any;
		}

		// ---- life cycle ----
		// Brings a component's Awake/OnEnable/OnDisable state in line with its object's.
		internal static void Sync(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_dead)
				return;
			GameObject go = mb.m_go;
			if (!Live(go))
			{
				if (mb.m_live)
				{
					mb.m_live = false;
					Call(mb, "OnDisable");
				}
				if (!go.activeInHierarchy)
					StopRoutines(mb);
				return;
			}
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
				if (mb.m_dead || !Live(go))
					return;
			}
			if (mb.m_enabled && !mb.m_live)
			{
				mb.m_live = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.m_enabled && mb.m_live)
			{
				mb.m_live = false;
				Call(mb, "OnDisable");
			}
		}
		internal static void Refresh(GameObject root)
		{
			foreach (GameObject go in Subtree(root))
				foreach (Component c in go.m_comps.ToArray())
					Sync(c);
		}

		// ---- destruction ----
		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o))
				return;
			if (o is GameObject go)
			{
				List<GameObject> sub = Subtree(go);
				foreach (GameObject g in sub)
					foreach (Component c in g.m_comps.ToArray())
						if (c is MonoBehaviour mb && mb.m_live)
						{
							mb.m_live = false;
							Call(mb, "OnDisable");
						}
				foreach (GameObject g in sub)
					foreach (Component c in g.m_comps.ToArray())
						if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_dead)
							Call(mb, "OnDestroy");
				if (go.m_tr.m_parent != null)
					go.m_tr.m_parent.m_children.Remove(go.m_tr);
				go.m_tr.m_parent = null;
				foreach (GameObject g in sub)
				{
					g.m_dead = true;
					foreach (Component c in g.m_comps)
						Kill(c);
				}
				objects.RemoveAll(g => g.m_dead);
				behaviours.RemoveAll(b => b.m_dead);
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb.m_live)
					{
						mb.m_live = false;
						Call(mb, "OnDisable");
					}
					if (mb.m_awoken)
						Call(mb, "OnDestroy");
				}
				comp.m_go.m_comps.Remove(comp);
				Kill(comp);
				behaviours.Remove(comp as MonoBehaviour);
			}
			else
				o.m_dead = true;
		}
		static void Kill(Component c)
		{
			c.m_dead = true;
			if (c is MonoBehaviour mb)
			{
				StopRoutines(mb);
				invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null)
				return null;
			if (!Live(mb.m_go) || mb.m_dead)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine r = new Coroutine { m_owner = mb };
			r.m_stack.Push(e);
			routines.Add(r);
			Step(r);
			return r;
		}
		static void Step(Coroutine r)
		{
			while (!r.m_done)
			{
				IEnumerator e = r.m_stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Report(ex);
					Finish(r);
					return;
				}
				if (r.m_done)
					return;
				if (!more)
				{
					r.m_stack.Pop();
					if (r.m_stack.Count == 0)
					{
						Finish(r);
						return;
					}
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator sub)
				{
					r.m_stack.Push(sub);
					continue;
				}
				r.m_wait = y;
				r.m_frame = Time.frameCount;
				if (y is WaitForSeconds w)
					r.m_until = Time.time + w.m_seconds;
				return;
			}
		}
		static void Finish(Coroutine r)
		{
			r.m_done = true;
			routines.Remove(r);
			foreach (Coroutine q in routines.ToArray())
				if (ReferenceEquals(q.m_wait, r) && !q.m_done)
					Step(q);
		}
		internal static void StopRoutines(MonoBehaviour mb)
		{
			foreach (Coroutine r in routines.ToArray())
				if (ReferenceEquals(r.m_owner, mb))
				{
					r.m_done = true;
					routines.Remove(r);
				}
		}
		// After Update, from the frame after the yield.
		static bool Ready(Coroutine r)
		{
			object w = r.m_wait;
			if (r.m_frame >= Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= r.m_until;
			if (w is Coroutine c)
				return c.m_done;
			if (w is AsyncOperation op)
				return op.isDone;
			if (w is WWW www)
				return www.isDone;
			return true;
		}
		static void RunRoutines()
		{
			foreach (Coroutine r in routines.ToArray())
				if (!r.m_done && Ready(r))
					Step(r);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.time < i.at)
					continue;
				invokes.Remove(i);
				CallMethod(i.owner, i.method, null, false);
			}
		}

		// ---- frames ----
		static void Each(string message, bool started)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_live && !mb.m_dead && mb.m_started == started)
				{
					if (!started)
						mb.m_started = true;
					Call(mb, message);
				}
		}
		internal static void Frame()
		{
			Time.Advance();
			Each("Start", false);
			// Runs exactly once per frame in this stub, whereas Unity runs FixedUpdate on its
			// fixed timestep, zero or several times in one frame.
			Each("FixedUpdate", true);
			Each("Update", true);
			RunRoutines();
			RunInvokes();
			Each("LateUpdate", true);
			Host.GuiBegin();
			Each("OnGUI", true);
			Host.GuiEnd();
			foreach (KeyValuePair<Object, float> d in pendingDestroy.ToArray())
				if (d.Value <= Time.time)
				{
					pendingDestroy.Remove(d);
					DestroyNow(d.Key);
				}
			foreach (AsyncOperation op in loads.ToArray())
			{
				// Progress climbs by 0.3 per frame and is capped at 0.9, so a load that starts at
				// 0 reads 0.3, 0.6, then 0.9 on its third frame. It then loads the scene and jumps
				// to 1, but only if activation is allowed and no plain scene load is pending.
				// Unity's progress follows the real loading instead.
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (op.progress >= 0.9f && op.allowSceneActivation && pendingScene == null)
				{
					loads.Remove(op);
					LoadNow(op.m_scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				LoadNow(s);
			}
		}

		// ---- scenes and prefabs ----
		internal static void LoadNow(string name)
		{
			if (!Host.Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects())
				if (go.m_tr.m_parent == null && !go.m_keep)
					DestroyNow(go);
			pendingDestroy.RemoveAll(d => Object.Dead(d.Key));
			// The index handed to OnLevelWasLoaded is the scene's position among the Host.Scenes
			// keys, not a build-settings index as in Unity; the lookup above ensures the name is
			// present.
			int index = new List<string>(Host.Scenes.Keys).IndexOf(name);
			Application.loadedLevelName = name;
			BuildObjects(build, false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_live && !mb.m_dead)
					TryCall(mb, "OnLevelWasLoaded", index, true, out object r);
		}
		// Runs a builder with Awake held back; fills its null inspector fields, then wakes the scene's objects.
		internal static GameObject BuildObjects(Func<GameObject> build, bool asset)
		{
			Build b = new Build { asset = asset };
			builds.Add(b);
			GameObject result = null;
			try
			{
				result = build();
			}
			catch (Exception e)
			{
				Report(e);
			}
			for (int i = 0; i < b.made.Count; i++)
				if (b.made[i].m_tr.m_parent == null || !b.made[i].m_tr.m_parent.m_go.m_held)
					foreach (GameObject go in Subtree(b.made[i]))
						foreach (Component c in go.m_comps.ToArray())
							Fill(c, 0, new List<Type> { c.GetType() }, b);
			builds.Remove(b);
			foreach (GameObject go in b.made)
				go.m_held = false;
			if (!asset)
				foreach (GameObject go in b.made)
					if (!go.m_dead)
						foreach (Component c in go.m_comps.ToArray())
							Sync(c);
			return result;
		}
		internal static void BuildObjects(Action build, bool asset) { BuildObjects(() => { build(); return null; }, asset); }

		// ---- inspector fields ----
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
		// Public (not [NonSerialized]) instance fields of a type Unity serializes; for stand-in components all their own fields.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (!serialized.TryGetValue(type, out FieldInfo[] fs))
			{
				List<FieldInfo> l = new List<FieldInfo>();
				bool comp = typeof(Component).IsAssignableFrom(type);
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				{
					bool stub = comp && t.Assembly == typeof(Engine).Assembly;
					foreach (FieldInfo f in t.GetFields(All))
						if (!f.IsLiteral && !f.IsInitOnly && (stub || (f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0 && Serializable(f.FieldType))))
							l.Add(f);
				}
				serialized[type] = fs = l.ToArray();
			}
			return fs;
		}
		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType)
				return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine")
				|| ((t.Attributes & TypeAttributes.Serializable) != 0 && GameType(t) && !typeof(Delegate).IsAssignableFrom(t));
		}
		static bool GameType(Type t) { return t.Assembly != typeof(Engine).Assembly && t.Assembly != typeof(object).Assembly && !t.Assembly.GetName().Name.StartsWith("System"); }
		const int FillDepth = 3;
		static void Fill(Component c, int depth, List<Type> chain, Build b)
		{
			if (!GameType(c.GetType()) || c.m_dead)
				return;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				Type t = f.FieldType;
				if (!GameType(f.DeclaringType) || f.GetValue(c) != null)
					continue;
				if (t == typeof(string))
					f.SetValue(c, "");
				else if (t.IsArray)
					f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(t));
				else if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && depth < FillDepth && !chain.Contains(t))
				{
					Component found = null;
					if (GameType(t))
						foreach (GameObject go in b.asset ? b.made : SceneObjects())
							if ((found = go.GetComponent(t)) != null)
								break;
					if (found == null && !t.IsAbstract)
					{
						GameObject ph = new GameObject(f.Name);
						ph.layer = c.gameObject.layer;
						ph.m_tr.m_parent = c.transform;
						c.transform.m_children.Add(ph.m_tr);
						found = t == typeof(GameObject) ? ph.m_tr : ph.GetComponent(t) ?? ph.AddComponent(t);
						List<Type> next = new List<Type>(chain) { t };
						foreach (Component pc in ph.m_comps.ToArray())
							Fill(pc, depth + 1, next, b);
					}
					if (found != null)
						f.SetValue(c, t == typeof(GameObject) ? (object)found.m_go : found);
				}
				else if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && GameType(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		// ---- Instantiate ----
		internal static Object Copy(Object original, Vector3? position, Quaternion rotation)
		{
			if (Object.Dead(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component oc ? oc.m_go : original as GameObject;
			if (src == null)
			{
				Object o = original.ShallowCopy();
				o.m_name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			copy.m_name = src.name + "(Clone)";
			foreach (KeyValuePair<object, Object> kv in map)
				if (kv.Key is Component sc && !(sc is Transform))
					foreach (FieldInfo f in SerializedFields(sc.GetType()))
						f.SetValue(kv.Value, CopyValue(f.GetValue(sc), map, 0));
			copy.m_tr.m_pos = position ?? src.m_tr.position;
			copy.m_tr.m_rot = position.HasValue ? rotation : src.m_tr.rotation;
			if (!copy.m_held && !copy.m_asset)
				Refresh(copy);
			return map[original];
		}
		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, Object> map)
		{
			GameObject g = new GameObject(s.m_name);
			g.m_activeSelf = s.m_activeSelf;
			g.layer = s.layer;
			g.tag = s.tag;
			g.m_tr.m_pos = s.m_tr.m_pos;
			g.m_tr.m_rot = s.m_tr.m_rot;
			g.m_tr.m_scale = s.m_tr.m_scale;
			if (parent != null)
			{
				g.m_tr.m_parent = parent;
				parent.m_children.Add(g.m_tr);
			}
			map[s] = g;
			map[s.m_tr] = g.m_tr;
			foreach (Component c in s.m_comps)
				if (!(c is Transform) && !c.m_dead)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					Attach(g, n);
					if (c is Behaviour cb)
						((Behaviour)n).m_enabled = cb.m_enabled;
					map[c] = n;
				}
			foreach (Transform child in s.m_tr.m_children)
				CopyTree(child.m_go, g.m_tr, map);
			return g;
		}
		static object CopyValue(object v, Dictionary<object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v is Delegate)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a)
			{
				Array r = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < r.Length; i++)
						r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v)
					l.Add(CopyValue(x, map, depth + 1));
				return l;
			}
			if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && (GameType(t) || t.Assembly == typeof(Engine).Assembly) && depth < 7 && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				foreach (FieldInfo f in SerializedFields(t))
					f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
