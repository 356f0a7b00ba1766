/*
 * Drives a loading scene. It fades in, waits, loads the level named in MgrData.m_LoadingLevelName
 * additively, then raises Event_LoadingEnd and removes itself.
 */
using System;
using System.Collections;
using UnityEngine;

public class MgrLoading : MonoBehaviour {
	
	void Awake ()
	{
		App.Mgr.MgrLoading = this;
	}
	
	void Start ()
	{
		App.Mgr.MgrTool.FadeInScene();

		StartCoroutine (IE_LoadLevelAdditiveAsync());
	}

	public event Action Event_LoadingEnd;

	private IEnumerator IE_LoadLevelAdditiveAsync ()
	{
		yield return new WaitForSeconds(0.3f);
		
		// With an empty name no level loads, but the end sequence still runs against the current
		// MgrScene.
		if (!string.IsNullOrEmpty(App.Mgr.MgrData.m_LoadingLevelName)) {
			yield return new WaitForEndOfFrame();
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			yield return Application.LoadLevelAdditiveAsync(App.Mgr.MgrData.m_LoadingLevelName);
		}
		yield return new WaitForSeconds(0.3f);
		
		// MgrScene here is the one whose Awake ran last, normally the newly loaded level's.
		// Calling OnLevelWasLoaded on it starts atlas loading when bundles are enabled.
		App.Mgr.MgrScene.BroadcastMessage("OnLevelWasLoaded", 1);
		// With bundles, completion waits for MgrScene's atlas event. Without them it fires after a
		// fixed 3 seconds, the same delay as the Destroy.
		if (App.Mgr.EnableBundle) {
			App.Mgr.MgrScene.Event_InitAtlas += () => {
				if(Event_LoadingEnd != null)
				{
					Event_LoadingEnd();
				}
				Destroy(this.gameObject);
			};
		}
		else {
			App.Mgr.MgrTool.YieldMethod(()=>{
				if(Event_LoadingEnd != null)
				{
					Event_LoadingEnd();
				}
			}
			,3f);
			Destroy(this.gameObject,3);
		}
	}
}
