/*
 * Instantiates the number-lock and unlock dialog prefabs from Resources under an NGUI parent and
 * hands each the success callback. The overloads without a parent attach to the first UIRoot
 * found. The unlock dialog overloads also store the callback on MgrUnlock, so purchase results
 * arriving later from outside the dialog can still invoke it.
 */
using UnityEngine;
using System;

public class MgrPrefab : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	//加载数字锁
	public GameObject CreateNumLockView(Action successfulHandle){
		UnityEngine.Object prefab = Resources.Load("Lock/NumLockView",typeof(GameObject));
		// FindObjectOfType returns null when no UIRoot is loaded, and this line then throws, so a
		// UI root must exist before calling.
		GameObject uiRoot = FindObjectOfType<UIRoot>().gameObject;
		GameObject go = NGUITools.AddChild(uiRoot,prefab as GameObject);
		NumLockView nlv = go.GetComponent<NumLockView>();
		nlv.Init(successfulHandle);
		return go;
	}
	
	
	
	public GameObject CreateNumLockView(GameObject parent,Action successfulHandle){
		UnityEngine.Object prefab = Resources.Load("Lock/NumLockView",typeof(GameObject));
		GameObject go = NGUITools.AddChild(parent,prefab as GameObject);
		NumLockView nlv = go.GetComponent<NumLockView>();
		nlv.Init(successfulHandle);
		return go;
	}
	
	//加载提示解锁框
	public GameObject CreateUnlockView(Action successfulHandle)
	{
		// Each call overwrites the previous callback, so only the most recently opened unlock
		// dialog's handler runs on purchase success.
		App.Mgr.MgrUnlock._SuccessfulHandle = successfulHandle;
		
		UnityEngine.Object prefab = Resources.Load("Lock/UnlockView",typeof(GameObject));
		GameObject uiRoot = FindObjectOfType<UIRoot>().gameObject;
		GameObject go = NGUITools.AddChild(uiRoot,prefab as GameObject);
		UnlockView uv = go.GetComponent<UnlockView>();
		uv.Init(successfulHandle);
		return go;
	}
	
	
	public GameObject CreateUnlockView(GameObject parent,Action successfulHandle)
	{
		App.Mgr.MgrUnlock._SuccessfulHandle = successfulHandle;
			
		UnityEngine.Object prefab = Resources.Load("Lock/UnlockView",typeof(GameObject));
		GameObject go = NGUITools.AddChild(parent,prefab as GameObject);
		UnlockView uv = go.GetComponent<UnlockView>();
		uv.Init(successfulHandle);
		return go;
	}
}
