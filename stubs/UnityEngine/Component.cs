// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (the Unity engine), with coroutines,
// Invoke and the yield instructions that the engine's frame loop understands.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }

		public Collider2D collider2D { get { return m_GameObject.collider2D; } }
		public Rigidbody2D rigidbody2D { get { return m_GameObject.rigidbody2D; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool m_Awoken, m_On, m_Started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (!m_GameObject.m_Live || !m_GameObject.activeInHierarchy) return;
				if (value) Engine.Enable(this); else Engine.Disable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Unlike Unity, which refuses to start a coroutine on an inactive GameObject, this starts
		/// one whether or not the object is active.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = this, m_Routine = routine };
			Engine.Routines.Add(co);
			Engine.Advance(co);
			return co;
		}

		public void StopAllCoroutines() { Engine.StopRoutines(this); }

		public void Invoke(string methodName, float time)
		{
			Engine.Invokes.Add(new Engine.Call(this, methodName, Engine.Time + time));
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal object m_Wait;
		internal int m_Frame;
		internal double m_Until;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
