/*
 * Runs timed work on this one MonoBehaviour's coroutines: a single delayed call, repeats at random
 * intervals, a short rotation shake, and scene fades passed on to FadeScene. A repeat lives only
 * while its delegate is in m_RMPool and its object exists. StopCoroutines ends all of these at
 * once but leaves the delegates in the pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class MgrTool : MonoBehaviour {
	
	// the repeats started by RandomMethod; one that leaves the pool ends
	public List<Action> m_RMPool = new List<Action> ();
	
	public void YieldMethod (Action method, float yieldTime)
	{
		StartCoroutine (IE_YieldMethod (method, yieldTime));
	}
	
	IEnumerator IE_YieldMethod (Action method, float yieldTime)
	{
		yield return new WaitForSeconds (yieldTime);
		if (method != null)
			method ();
	}
	
	// runs method again and again, each time after a random wait between min and max, while go lives
	public void RandomMethod (GameObject go, Action method, float min, float max)
	{
		m_RMPool.Add (method);
		StartCoroutine (IE_RandomMethod (go, method, min, max));
	}
	
	IEnumerator IE_RandomMethod (GameObject go, Action method, float min, float max)
	{
		while (true) {
			yield return new WaitForSeconds (Random.Range (min, max));
			// Removing the delegate from m_RMPool, or destroying go, ends the repeat only at its
			// next wake, not at once.
			if (!go || !m_RMPool.Contains (method)) {
				m_RMPool.Remove (method);
				yield break;
			}
			method ();
		}
	}
	
	public void StopCoroutines ()
	{
		StopAllCoroutines ();
	}
	
	public void TweenShake (GameObject go, float delay = 0)
	{
		StartCoroutine (IE_TweenShake (go, delay));
	}
	
	IEnumerator IE_TweenShake (GameObject go, float delay)
	{
		yield return new WaitForSeconds (delay);
		if (!go)
			yield break;
		Quaternion start = go.transform.localRotation;
		// Four swings of 0.05 s each alternate +8 and -8 degrees about z from the starting
		// rotation, and one more tween then returns to the start. A destroyed object stops the
		// loop.
		for (int i = 0; i < 4 && go; i++) {
			TweenRotation.Begin (go, 0.05f, start * Quaternion.Euler (0, 0, i % 2 == 0 ? 8 : -8));
			yield return new WaitForSeconds (0.05f);
		}
		if (go)
			TweenRotation.Begin (go, 0.05f, start);
	}
	
	public void FadeInScene ()
	{
		FadeScene.FadeIn ();
	}
	
	public void FadeOutScene ()
	{
		FadeScene.FadeOut ();
	}
}
