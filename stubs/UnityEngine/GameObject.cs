// Stand-in for Unity's GameObject: components, hierarchy, active state, Find, SendMessage by reflection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_comps = new List<Component>();
		internal Transform m_tr;
		internal bool m_activeSelf = true, m_keep, m_asset, m_held;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			m_name = name;
			m_tr = new Transform();
			m_tr.m_go = this;
			m_comps.Add(m_tr);
			Engine.Register(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_tr; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as a tag in this stub, while Unity throws when the tag is not
		/// defined in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && (m_tr.m_parent == null || m_tr.m_parent.m_go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			Engine.Refresh(this);
		}

		public Component AddComponent(Type type)
		{
			// Only the first type named by each RequireComponent is added here, while Unity also
			// adds the second and third types that the attribute can name.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			Engine.Sync(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_comps)
				if (type.IsInstanceOfType(c) && !c.m_dead)
					return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_comps)
				if (c.GetType().Name == type && !c.m_dead)
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			Component[] all = GetComponentsInChildren(typeof(T), false);
			return all.Length > 0 ? (T)(object)all[0] : default(T);
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			foreach (GameObject go in Engine.Subtree(this))
				if (includeInactive || go.activeInHierarchy)
					foreach (Component c in go.m_comps)
						if (type.IsInstanceOfType(c) && !c.m_dead)
							l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_tr; t != null; t = t.m_parent)
			{
				Component c = t.m_go.GetComponent(typeof(T));
				if (c != null && t.m_go.activeInHierarchy)
					return (T)(object)c;
			}
			return default(T);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Find by name or by path ("a/b/c", "/root/child"), active objects only.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.m_tr.m_parent != null))
						continue;
					Transform t = go.m_tr.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, the same as a tag no active object
		/// carries, while Unity throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			if (!Engine.Message(this, methodName) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
