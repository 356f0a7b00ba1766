// Stand-in for UnityEngine.Object and UnityEngine.GameObject (the Unity engine): objects that equal
// null once destroyed, Instantiate, Destroy and Find*, and GameObjects that hold components in a
// hierarchy and pass messages to them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		/// <summary>
		/// Gives only the name here, unlike Unity's Object.ToString, which also appends the type
		/// name in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !Dead(o); }

		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && m_Destroyed; }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) Engine.Doomed.Add(new KeyValuePair<Object, double>(obj, Engine.Time + t));
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.m_Persistent = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = Engine.FindAll<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll<T>(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_Persistent, m_Asset, m_Live;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Components.Add(new Transform { m_GameObject = this });
			Engine.Created(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)m_Components[0]; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (!m_Live || was == activeInHierarchy) return;
			if (value) Engine.Wake(this); else Engine.Sleep(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			Engine.InitFields(c, typeof(Object));
			m_Components.Add(c);
			if (m_Live && activeInHierarchy && c is Behaviour) Engine.Enable((Behaviour)c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (c is T) found.Add((T)(object)c);
			foreach (Transform child in transform.m_Children.ToArray())
				child.gameObject.Collect(found, includeInactive);
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, false); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, false); }
		public void BroadcastMessage(string methodName) { Engine.Send(this, methodName, null, false, true); }
		public void BroadcastMessage(string methodName, object parameter) { Engine.Send(this, methodName, parameter, true, true); }

		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
