/*
 * Handles the full-game unlock bought through the store. On start it may re-verify a stored
 * request id through the Android activity. A result string of true unlocks train and experience
 * ids 0 to 5 in MgrData. PaySuccess and a successful server restore also run the callback stored
 * by MgrPrefab and close any UnlockView. HWCheckRestore posts the stored user name and product
 * name, waits 3 seconds, then hides the dialog's waiting indicator and ignores any later reply.
 */
using UnityEngine;
using System.Collections;
using System;

public class MgrUnlock : MonoBehaviour {
	
	public Action _SuccessfulHandle;
	void Start()
	{			
		HWRestore();
	}
	
	public void HWRestore()
	{						
		if (App.Mgr._ExportType == ExportType.HuaWeiFree) {
			
			// If id 5 is unlocked in either set, the purchase is taken as already applied and no
			// check is made.
			if(App.Mgr.MgrData.m_TrainUnlock[5] == true ||
				   App.Mgr.MgrData.m_ExpUnlock[5] == true)
			{
				return;
			}
			
			if(PlayerPrefs.HasKey("RequestId"))
			{
				HWCheckPay(PlayerPrefs.GetString("RequestId"));
			}
		}	
	}

    public void PaySuccess(string isSuccess)
    {			
		// Only the exact string true counts; any other value leaves unlock state and the dialog
		// unchanged.
		if(isSuccess == "true")
		{			
			// Both loops cover ids 0 to 5, which includes id 5 that HWRestore checks.
			for (int i = 0; i < 6; i++) 
				App.Mgr.MgrData.m_TrainUnlock[i] = true;
			
			for (int i = 0; i < 6; i++)
				App.Mgr.MgrData.m_ExpUnlock[i] = true;
			
			if(_SuccessfulHandle != null)
			{				
				_SuccessfulHandle();
			}
			
			UnlockView uv = FindObjectOfType<UnlockView>();
			if(uv)
				Destroy(uv.gameObject);
		}
    }	
	
	public void HWCheckPay( string requestId)
	{
		AndroidJavaClass jcls1 = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject obj1 = jcls1.GetStatic<AndroidJavaObject> ("currentActivity");
		obj1.Call ("HWCheckPay", requestId);
	}
	
	public void CheckPayResultInfo(string isSuccess)
	{
		
		if(isSuccess == "true") {
			for (int i = 0; i < 6; i++) 
				App.Mgr.MgrData.m_TrainUnlock[i] = true;
			
			for (int i = 0; i < 6; i++)
				App.Mgr.MgrData.m_ExpUnlock[i] = true;
		}
	}
	
	//huawei user restore
	public void HWCheckRestore()
	{	
		App.Mgr.MgrData._HWMessage.UserName = PlayerPrefs.GetString("HWUserName");
		
		WWWForm wForm = new WWWForm();
		wForm.AddField("buyUser",App.Mgr.MgrData._HWMessage.UserName);
		wForm.AddField("productName",App.Mgr.MgrData._HWMessage.ProductName);
		
		// Both closures below capture these locals, so the timeout and the reply each see what the
		// other did.
		string m_ServerBackInfo = string.Empty;
		bool m_OutTime = false;
		
		string url = "http://hwrestore.trainstudio.example/recoveryBuy";
		
		StartCoroutine(SendPost(url,wForm, (msg)=>{
		
			// A reply arriving after the 3-second timeout is ignored, even if it reports success.
			if(m_OutTime)
			{
				return;
			}
			
			m_ServerBackInfo = msg;
			if(m_ServerBackInfo == "true")
			{

				for (int i = 0; i <6; i++) 
					App.Mgr.MgrData.m_TrainUnlock[i] = true;
				
				for (int i = 0; i < 6; i++)
					App.Mgr.MgrData.m_ExpUnlock[i] = true;
				
				if(_SuccessfulHandle != null)
				{				
					_SuccessfulHandle();
				}
				
				UnlockView uv = FindObjectOfType<UnlockView>();
				if(uv)
					Destroy(uv.gameObject);
			}
		}) );
		
		// After 3 seconds without a true reply, the request is marked as timed out and the
		// dialog's wait indicator is hidden.
		App.Mgr.MgrTool.YieldMethod(()=>{
			
			if(m_ServerBackInfo != "true")
			{
				m_OutTime = true;
				UnlockView uv = FindObjectOfType<UnlockView>();
				if(uv)
					uv._Waite.SetActive(false);
			}
		}	
		,3);
	}
	
	IEnumerator SendGet(string _url)
	{
		WWW getData = new WWW(_url);
		yield return getData;
		// A failed request is only logged and backinfo never runs, so the caller's timeout is what
		// ends the wait.
		if(getData.error != null)
		{
			Debug.Log(getData.error);
		}else
		{
			Debug.Log(getData.text);
		}
	}
	
	IEnumerator SendPost(string _url ,WWWForm _wForm, Action<string> backinfo)
	{
		WWW postData = new WWW(_url , _wForm);
		yield return postData;
		if(postData.error != null)
		{
			Debug.Log(postData.error);
		}else
		{
			if(backinfo != null)
			{
				backinfo(postData.text);
			}
		}
	}
}
