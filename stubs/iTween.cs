// Stand-in for iTween (a Unity tweening plug-in): MoveTo moves an object's world x and y, and ValueTo
// sends its "onupdate" message each frame with a value from "from" to "to" (an int when "from" is
// one), both linearly over "time" seconds and ending exactly on the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	Hashtable m_Args;
	Vector3 m_From, m_To;
	float m_Time, m_Elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3 p = target.transform.position;
		Launch(target, args, p, new Vector3(Number(args, "x", p.x), Number(args, "y", p.y), p.z));
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, new Vector3(Number(args, "from", 0), 0), new Vector3(Number(args, "to", 0), 0));
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static void Launch(GameObject target, Hashtable args, Vector3 from, Vector3 to)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_Args = args;
		tween.m_From = from;
		tween.m_To = to;
		tween.m_Time = Number(args, "time", 1f);
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		float f = m_Time > 0 ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
		Vector3 v = f >= 1 ? m_To : Vector3.Lerp(m_From, m_To, f);
		if (m_Args.ContainsKey("onupdate"))
			SendMessage((string)m_Args["onupdate"], m_Args["from"] is int ? (object)(int)Math.Round(v.x) : v.x);
		else
			transform.position = v;
		if (f >= 1) Destroy(this);
	}
}
