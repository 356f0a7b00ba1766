/*
 * Keeps one App object alive across scenes that owns the game's manager components and forwards a
 * few calls to the Android activity. Mgr returns the live instance, or instantiates the App prefab
 * from Resources if there is none. Awake registers the first instance, keeps it across scene
 * loads, and gathers or creates each manager as a child before any getter returns it. MgrScene and
 * MgrLoading are not created here; each assigns itself in its own Awake. For the HuaWeiFree export
 * type, update checks and price changes go to the current Android activity, and returned ids are
 * kept in PlayerPrefs.
 */
using UnityEngine;

public class App : MonoBehaviour
{
	public ExportType _ExportType;
		
	public bool EnableBundle;
		
	public int _AppID;
	public string _ProductID;
		
	public string _RateUrlApplePay;
		
	public string _RateUrlGoogleFree;
	public string _RateUrlAmazonFree;
	public string _RateUrlHuaWeiFree;
		
	public string _RateUrlGooglePaid;
	public string _RateUrlAmazonPaid;
	public string _RateUrlHuaWeiPaid;
		
	public string _StoreUrlGoogle;
	public string _StoreUrlAmazon;
	public string _StoreUrlHuaWei;
		
	/// <summary>
	/// Backing field for Mgr. Once the object is destroyed it tests false under Unity's object
	/// check, so Mgr builds a fresh instance from the prefab.
	/// </summary>
	private static App mgr;
	MgrTool _MgrTool;
	MgrData _MgrData;
	MgrResource _MgrResource;
		
	MgrBundle _MgrBundle;
		
	MgrAudio _MgrAudio;
		
	MgrPrefab _MgrPrefab;
	MgrUnlock _MgrUnlock;
		
	[HideInInspector] public MgrScene MgrScene;
		
	[HideInInspector] public MgrLoading MgrLoading;
		
	public static App Mgr {
		get {
			if (mgr) {
				return mgr;
			}
			// InitBefore looks up a child named MgrData, so this prefab must carry that child.
			// Instantiating it runs Awake, which already sets mgr before the assignment below.
			GameObject obj = Instantiate(Resources.Load("App")) as GameObject;
			obj.name = "App";
			mgr = obj.GetComponent<App>();
			return mgr;
		}
	}
		
	public MgrTool MgrTool {
		get {
			return _MgrTool;
		}
	}
		
	public MgrData MgrData {
		get {
			return _MgrData;
		}
	}
		
	public MgrResource MgrResource {
		get {
			return _MgrResource;
		}
	}
		
	public MgrBundle MgrBundle {
		get {
			return _MgrBundle;
		}
	}
		
	public MgrAudio MgrAudio {
		get {
			return _MgrAudio;
		}
	}
	
	public MgrPrefab MgrPrefab {
		get {
			return _MgrPrefab;
		}
	}
	
	public MgrUnlock MgrUnlock {
		get {
			return _MgrUnlock;
		}
	}
		
	void Awake ()
	{
		// Only the first instance claims the singleton, but a later one still persists and
		// initializes its own managers.
		if (!mgr) {
			mgr = this;
		}
		DontDestroyOnLoad (this.gameObject);
		InitBefore ();		
		switch (Application.platform) {      
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			Application.targetFrameRate = 60;
			break;
		}
		HWCheckUpdate ();
	}
		
	void Start ()
	{
			
	}
		
	void InitBefore ()
	{
			
		_MgrData = transform.FindChild ("MgrData").GetComponent<MgrData> ();
		_MgrTool = CreateMgr <MgrTool> ();
		_MgrResource = CreateMgr <MgrResource> ();
		_MgrBundle = CreateMgr <MgrBundle> ();
		_MgrAudio = CreateMgr <MgrAudio> ();
		_MgrPrefab = CreateMgr <MgrPrefab> ();
		_MgrUnlock = CreateMgr <MgrUnlock> ();
	}
		
	/// <summary>
	/// Reuses a T already under the prefab, so it can ship preconfigured managers. Otherwise it
	/// creates a child GameObject named after the type, for example MgrAudio.
	/// </summary>
	T CreateMgr<T> () where T : Component
	{	
		T mgr = GetComponentInChildren<T> ();
		if (mgr == null) {
			GameObject go = new GameObject (typeof(T).Name);
			mgr = go.AddComponent<T> ();
			go.transform.parent = transform;
		}
		return mgr;
	}
	
	public void HWDebug (string log)
	{
	}
	
	public void HWCheckUpdate ()
	{
		if (_ExportType == ExportType.HuaWeiFree) {
			AndroidJavaClass jcls1 = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject obj1 = jcls1.GetStatic<AndroidJavaObject> ("currentActivity");
			obj1.Call ("HWCheckUpdate");
		}
	}
	
	public void HWChangePrice (string price)
	{
		if (_ExportType == ExportType.HuaWeiFree) {
			AndroidJavaClass jcls1 = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject obj1 = jcls1.GetStatic<AndroidJavaObject> ("currentActivity");
			obj1.Call ("HWChangePrice", price);
		}
	}
	
	public void HWRequestId (string requestId)
	{
		PlayerPrefs.SetString ("RequestId", requestId);
		// Stored both in PlayerPrefs and in memory, so MgrUnlock can re-check the purchase on a
		// later launch.
		Mgr.MgrData._HWMessage.RequestId = requestId;
	}
	
	public void HWretCode (string retcode)
	{
		PlayerPrefs.SetString ("RetCode", retcode);
	}
}
