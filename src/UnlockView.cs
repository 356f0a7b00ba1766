/*
 * Runs an unlock screen. Start shows the Chinese or English panel by system language, wires button
 * handlers that depend on the export type, and for some export types sets price text and toggles
 * the _Restores and _Laters objects. With ApplePay, buy and restore show the _Waite overlay and
 * start a locked three-second coroutine. With GoogleFree and AmazonFree, buy opens a store URL and
 * _Restore leaves to the title. With HuaWeiFree, buy asks the Android activity to sign in or pay.
 */
using UnityEngine;
using System;
using System.Collections;
using CnControls;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class UnlockView : MonoBehaviour{
    public GameObject _Close;
    public GameObject _Get;
    public GameObject _Restore;
    public GameObject _Waite;
    public GameObject _Chinese;
    public GameObject _English;
    public UILabel _ChinesePrice;
    public UILabel _EnglishPrice;

    public GameObject[] _Restores;
    public GameObject[] _Laters;

    public string _ProjectID;

    /// <summary>
    /// When set, buy and restore on ApplePay and restore on HuaWeiFree run inside
    /// CreateNumLockView's callback instead of acting at once.
    /// </summary>
    public bool _UseKidLock;

    /// <summary>
    /// m_CanClick is the HuaWeiFree buy debounce, and m_PayLock keeps IE_Unlock and IE_Restore from
    /// overlapping. m_PaySignNum counts sign-in attempts.
    /// </summary>
    private bool m_CanClick = true;
    private bool m_PayLock = false;
    private Action m_Handle;
    private int m_PaySignNum;

    public void Init(Action successfulHandle){
        m_Handle = successfulHandle;
    }

    public static string _CountryCode = string.Empty;

    void Start () {
        _ProjectID = App.Mgr._ProductID;

        InitLanguage();
        InitListener();
        // Sets both labels to the same fixed price text for HuaWeiFree only; other export types
        // keep the scene's label text.
        if(App.Mgr._ExportType == ExportType.HuaWeiFree) {
            _ChinesePrice.text = "¥ 12.00";
            _EnglishPrice.text = "¥ 12.00";
        }
        // Export types without a case here, such as GooglePaid, leave the _Restores and _Laters
        // objects in their scene state.
        switch(App.Mgr._ExportType) {
            case ExportType.ApplePay:
            case ExportType.HuaWeiFree:
                foreach (var each in _Restores) {
                    each.SetActive(true);
                }
                foreach (var each in _Laters) {
                    each.SetActive(false);
                }
                break;
            case ExportType.GoogleFree:
            case ExportType.AmazonFree:
                foreach (var each in _Restores) {
                    each.SetActive(false);
                }
                foreach (var each in _Laters) {
                    each.SetActive(true);
                }
                break;
        }
    }


    private void InitLanguage() {
        if (Application.systemLanguage == SystemLanguage.Chinese) {
            _Chinese.SetActive(true);
            _English.SetActive(false);
        }
        else {
            _English.SetActive(true);
            _Chinese.SetActive(false);
        }
    }

    private void InitListener() {
        UIEventListener.Get(_Close).onClick += (go) => {
            App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
            // Destroy takes effect at the end of the frame, so the following lines still run. The
            // target scene name is stored before the Loading scene is loaded.
            Destroy(gameObject);
            App.Mgr.MgrData.m_LoadingLevelName = "Title";
            App.Mgr.MgrScene.LoadLevel("Loading", 0f);
        };
        switch(App.Mgr._ExportType) {
            case ExportType.ApplePay:
                UIEventListener.Get(_Get).onClick += (go) => {
                    // An active _Waite overlay marks a request in progress, so further clicks are
                    // ignored while it shows.
                    if (_Waite.activeSelf)
                        return;
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    if(_UseKidLock) {
                        App.Mgr.MgrPrefab.CreateNumLockView(transform.parent.gameObject, () => {
                            _Waite.SetActive(true);
                            StartCoroutine(IE_Unlock());
                        });
                    }
                    else {
                        _Waite.SetActive(true);
                        StartCoroutine(IE_Unlock());
                    }
                };
                UIEventListener.Get(_Restore).onClick += (go) => {
                    if (_Waite.activeSelf)
                        return;
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    if(_UseKidLock) {
                        App.Mgr.MgrPrefab.CreateNumLockView(transform.parent.gameObject, () => {
                            _Waite.SetActive(true);
                            StartCoroutine(IE_Restore());
                        });
                    }
                    else {
                        _Waite.SetActive(true);
                        StartCoroutine(IE_Restore());
                    }
                };
                break;
            case ExportType.AmazonFree:
                UIEventListener.Get(_Get).onClick += (go) => {
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    // The store URL opens only inside the callback given to CreateNumLockView;
                    // this path does not consult _UseKidLock.
                    App.Mgr.MgrPrefab.CreateNumLockView(transform.parent.gameObject,()=> {
                        Application.OpenURL(App.Mgr._StoreUrlAmazon);
                    });
                };
                // In GoogleFree and AmazonFree builds, the _Restore button acts like _Close and
                // returns to the Title scene.
                UIEventListener.Get(_Restore).onClick += (go) => {
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    Destroy(gameObject);
                    App.Mgr.MgrData.m_LoadingLevelName = "Title";
                    App.Mgr.MgrScene.LoadLevel("Loading", 0f);
                };
                break;
            case ExportType.GoogleFree:
                UIEventListener.Get(_Get).onClick += (go) => {
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    App.Mgr.MgrPrefab.CreateNumLockView(transform.parent.gameObject, () => {
                        Application.OpenURL(App.Mgr._StoreUrlGoogle);
                    });
                };
                UIEventListener.Get(_Restore).onClick += (go) => {
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    Destroy(gameObject);
                    App.Mgr.MgrData.m_LoadingLevelName = "Title";
                    App.Mgr.MgrScene.LoadLevel("Loading", 0f);
                };
                break;
            case ExportType.HuaWeiFree:
                UIEventListener.Get(_Get).onClick += (go) => {
                    // Clicks are ignored until the callback passed to YieldMethod with 0.5f sets
                    // m_CanClick back to true.
                    if (!m_CanClick)
                        return;
                    m_CanClick = false;
                    App.Mgr.MgrTool.YieldMethod(() => {
                        m_CanClick = true;
                    }, 0.5f);
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    // Only the first click made while SignIn is not the string "true" asks for
                    // sign-in. m_PaySignNum then stays above zero, so every later click takes the
                    // payment path whatever SignIn holds.
                    if (App.Mgr.MgrData._HWMessage.SignIn != "true" && m_PaySignNum == 0) {
                        m_PaySignNum++;
                        // Gets the current Android activity through UnityPlayer.currentActivity
                        // and calls its Java method HWSignIn.
                        AndroidJavaClass myUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject currentActivity = myUnity.GetStatic<AndroidJavaObject>("currentActivity");
                        currentActivity.Call("HWSignIn");
                    }
                    else {
                        App.Mgr.MgrPrefab.CreateNumLockView(transform.parent.gameObject, ()=> {
                            AndroidJavaClass myUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                            AndroidJavaObject currentActivity = myUnity.GetStatic<AndroidJavaObject>("currentActivity");
                            currentActivity.Call("HWPay");
                        });
                    }
                };
                UIEventListener.Get(_Restore).onClick += (go) => {
                    if (_Waite.activeSelf)
                        return;
                    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                    if(_UseKidLock) {
                        App.Mgr.MgrPrefab.CreateNumLockView(transform.parent.gameObject, () => {
                            _Waite.SetActive(true);
                            // Restore here goes to MgrUnlock.HWCheckRestore instead of the
                            // IE_Restore coroutine.
                            App.Mgr.MgrUnlock.HWCheckRestore();
                        });
                    }
                    else {
                        _Waite.SetActive(true);
                        App.Mgr.MgrUnlock.HWCheckRestore();
                    }
                };
                break;
        }
    }

    IEnumerator IE_Unlock() {
        // Runs only when m_PayLock is free and the device reports some network reachability;
        // otherwise the coroutine ends at once. When it runs, it logs the start and holds the lock
        // for three seconds.
        if (m_PayLock == false && Application.internetReachability != NetworkReachability.NotReachable) {
            Debug.Log("Begin Unlock!");
            m_PayLock = true;
            yield return new WaitForSeconds(3f);
            m_PayLock = false;
        }
    }

    IEnumerator IE_Restore() {
        // Uses the same lock and reachability rule as IE_Unlock and shares m_PayLock with it, so
        // an unlock and a restore cannot overlap.
        if (m_PayLock == false && Application.internetReachability != NetworkReachability.NotReachable) {
            Debug.Log("Begin Restore!");
            m_PayLock = true;
            yield return new WaitForSeconds(3f);
            m_PayLock = false;
        }
    }
}
