/*
 * Shows a rating prompt once a launch counter kept in PlayerPrefs passes 2, picking the Chinese or
 * English Spine character by system language and starting its animation loop. Clicking OK plays a
 * sound and a shake, then hands CreateNumLockView a callback that opens the rating URL for the
 * current export type, resets the counter to -3 and destroys the prompt. While the counter is 2 or
 * less, Start does nothing else, so OK never gets a click handler.
 */
using UnityEngine;
using System;
using CnControls;
using Spine.Unity;
using Random = UnityEngine.Random;
using Spine;

public class Rate : MonoBehaviour{
    public GameObject OK;
    public GameObject _Chinese;
    public GameObject _English;

    private SkeletonAnimation m_SkeletonAni;

    /// <summary>
    /// Backed by the PlayerPrefs key "RateInterval" with a default of 0, so the count survives
    /// restarts; every read and write goes straight to PlayerPrefs.
    /// </summary>
    public int _RateInterval {
        get { return PlayerPrefs.GetInt("RateInterval", 0); }
        set { PlayerPrefs.SetInt("RateInterval", value); }
    }

    void Start () {
        // Incremented on every Start before the check. From a fresh 0 the values run 1, 2, 3, so
        // the prompt first appears on the third Start. Until the user rates, the value keeps
        // climbing and the prompt shows on each later Start.
        _RateInterval++;
        if (_RateInterval > 2){
            OK.SetActive(true);
            if (Application.systemLanguage == SystemLanguage.Chinese) {
                _Chinese.SetActive(true);
                _English.SetActive(false);
                m_SkeletonAni = _Chinese.GetComponent<SkeletonAnimation>();
                PlayAni();
            }
            else {
                _Chinese.SetActive(false);
                _English.SetActive(true);
                m_SkeletonAni = _English.GetComponent<SkeletonAnimation>();
                PlayAni();
            }
            // Export types without a case below get only the sound and the shake, and the prompt
            // is not destroyed.
            UIEventListener.Get(OK).onClick += (go) => {
                App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
                App.Mgr.MgrTool.TweenShake(OK, 0);
                switch (App.Mgr._ExportType) {
                    case ExportType.ApplePay:
                        App.Mgr.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.Mgr._RateUrlApplePay);
                            // Resetting to -3 means the next Starts read -2, -1, 0, 1, 2, 3, so
                            // the prompt returns on the sixth Start after rating.
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;
                    case ExportType.GoogleFree:
                        App.Mgr.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.Mgr._RateUrlGoogleFree);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;
                    case ExportType.GooglePaid:
                        App.Mgr.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.Mgr._RateUrlGooglePaid);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;
                    case ExportType.AmazonFree:
                        App.Mgr.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.Mgr._RateUrlAmazonFree);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;
                    case ExportType.AmazonPaid:
                        App.Mgr.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.Mgr._RateUrlAmazonPaid);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;
                    case ExportType.HuaWeiFree:
                        App.Mgr.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.Mgr._RateUrlHuaWeiFree);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;
                    case ExportType.HuaWeiPaid:
                        App.Mgr.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.Mgr._RateUrlHuaWeiPaid);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        });
                        break;
                }
            };
        }
    }

    private void PlayAni() {
        // Plays the "chuxian" clip once, then queues the looping "xipaizi" clip on the same track
        // with zero delay so it takes over when the first clip ends.
        m_SkeletonAni.state.SetAnimation(0, "chuxian", false);
        m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0);
        App.Mgr.MgrTool.RandomMethod(gameObject, () => {
            // Random.Range with int bounds excludes the upper bound, so rand is 0, 1 or 2 and
            // exactly one branch runs. Each branch plays a one-shot clip, and the loop clip is
            // queued again after it.
            int rand = Random.Range(0, 3);
            if (rand == 0) {
                m_SkeletonAni.state.SetAnimation(0, "xipaizizayan", false);
            }
            else if (rand == 1) {
                m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnao", false);
            }
            else if (rand == 2) {
                m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnaozayan", false);
            }
            m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0);
        }, 3, 5);
    }
}
