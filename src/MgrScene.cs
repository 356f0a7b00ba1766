/*
 * Per-scene manager that registers itself on App and switches levels behind a fade. When bundles
 * are enabled, it restores NGUI atlas textures from asset bundles after a level loads. LoadLevel
 * sets a lock that is never cleared on this object, so repeat calls during a transition are
 * ignored. Before loading, Deallocate tears down UI components and atlas textures. Event_InitAtlas
 * tells listeners such as MgrLoading that the atlases are ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class MgrScene : MonoBehaviour {
	
	protected string _URL;
	
	public virtual string SceneName {
		get {
			return Application.loadedLevelName;
		}
	}
		
	public UIAtlas[] m_Atlases;
	
	bool _LevelLoadLock = false;
	
	protected virtual void Awake ()
	{
		App.Mgr.MgrScene = this;
		
		if (Application.platform == RuntimePlatform.Android) {
		    _URL = Application.streamingAssetsPath + "/Scenes/";
		} else {
			 _URL = "file://" + Application.streamingAssetsPath + "/Scenes/";
		}
	}
	
	protected virtual void OnLevelWasLoaded (int level)
	{
		if(App.Mgr.EnableBundle)
			StartCoroutine(IE_InitScene());
	}
	
	IEnumerator IE_InitScene ()
	{
		// Atlases must finish loading before the UI roots refresh and listeners are told the scene
		// is ready.
		yield return StartCoroutine (IE_InitAtlas ());
		
		Caching.CleanCache ();
		
		UIRoot[] roots = FindObjectsOfType<UIRoot>();
		foreach (var root in roots) {
			// Turning each UIRoot off and on again makes NGUI rebuild its widgets against the
			// newly assigned atlas textures.
			root.gameObject.SetActive(false);
			root.gameObject.SetActive(true);
		}
		
		App.Mgr.MgrTool.FadeInScene ();
		
		if(Event_InitAtlas != null)
		{
			Event_InitAtlas();
		}
	}
	
	public event Action Event_InitAtlas;
		
	IEnumerator IE_InitAtlas ()
	{
		foreach (UIAtlas atlas in m_Atlases) {
			// The bundle name and the asset name are both the atlas's name. The loaded texture
			// becomes the atlas material's main texture, and the bundle is unloaded right after.
			yield return StartCoroutine(App.Mgr.MgrBundle.IE_LoadAsset(atlas.name , atlas.name , (ob)=>{
				atlas.spriteMaterial.mainTexture = (ob as Texture2D);
			}));
			App.Mgr.MgrBundle.Unload(atlas.name, false);
		}
	}
	
	public void LoadLevel (string levelName , float waitTime = 0.1f)
	{
		if (!_LevelLoadLock) {
			_LevelLoadLock = true;
			// Dropping the old subscribers keeps handlers from the scene being left from firing
			// after the next level's atlases load.
			Event_InitAtlas = null;
			StartCoroutine (IE_LoadLevel (levelName, waitTime));
		}
	}
	
	IEnumerator IE_LoadLevel (string levelName, float waitTime = 0.1f)
	{
		yield return new WaitForSeconds (waitTime);
		
		App.Mgr.MgrTool.FadeOutScene ();
		
		yield return new WaitForSeconds(0.3f);
		
		// Teardown runs after the fade-out wait, so components are destroyed while the screen is
		// faded.
		Deallocate();
		
		Application.LoadLevel (levelName);
	}
		
	public void Deallocate()
	{
		App.Mgr.MgrBundle.Clear (false);
		App.Mgr.MgrTool.m_RMPool.Clear ();
		App.Mgr.MgrTool.StopCoroutines();
		
		UISprite[] sprite = FindObjectsOfType<UISprite> ();
		UIEventListener[] uiListen = FindObjectsOfType<UIEventListener> ();
		
		SpriteAnimation[] sa = FindObjectsOfType<SpriteAnimation> ();
		
		for (int i = 0; i < sa.Length; i++)
		{
			DestroyImmediate(sa[i]);
			sa[i] = null;
		}
		
		for (int i = 0; i < sprite.Length; i++) {
			DestroyImmediate (sprite [i]);
			sprite [i] = null;
		}
		for (int i = 0; i < uiListen.Length; i++) {
			DestroyImmediate (uiListen [i]);
			uiListen [i] = null;
		}
		for (int i = 0; i < m_Atlases.Length; i++) {
			if (App.Mgr.EnableBundle) {
				m_Atlases [i].spriteMaterial.mainTexture = null;
				App.Mgr.MgrBundle.Unload (m_Atlases [i].name, false);
			}
			// After this loop m_Atlases holds only nulls, so this object's atlas list cannot be
			// reloaded.
			m_Atlases [i] = null;
		}
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
	
}
