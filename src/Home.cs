/*
 * A lock-protected button that loads the next level. The first click unlocks it; a second click
 * within two seconds sends the game to m_NextLevel through the Loading scene. The m_Lock property
 * both stores the state and plays the cross-fade between the two sprites, and IE_ReLock sets it
 * back to locked after two seconds. _PressLock ignores input for half a second after each click.
 */
using UnityEngine;
using System.Collections;

public class Home : MonoBehaviour {

  public GameObject m_LockSprite;
  public GameObject m_UnlockSprite;

  public string m_NextLevel;

  private bool _PressLock;

  private bool _Lock = true;

  public bool m_Lock {
    get {
      return _Lock;
    }
    set {
      _Lock = value;
      if (_Lock) {
        TweenScale.Begin(m_LockSprite, 0.3f, new Vector3(1, 1, 1));
        TweenAlpha.Begin(m_LockSprite, 0.3f, 1);

        TweenScale.Begin(m_UnlockSprite, 0.3f, Vector3.zero);
        TweenAlpha.Begin(m_UnlockSprite, 0.3f, 0);

        App.Mgr.MgrTool.TweenShake(m_LockSprite, 0.3f);
      } else {
        m_UnlockSprite.SetActive(true);

        TweenScale.Begin(m_UnlockSprite, 0.3f, new Vector3(1, 1, 1));
        TweenAlpha.Begin(m_UnlockSprite, 0.3f, 1);

        TweenScale.Begin(m_LockSprite, 0.3f, Vector3.zero);
        TweenAlpha.Begin(m_LockSprite, 0.3f, 0);

        App.Mgr.MgrTool.TweenShake(m_UnlockSprite, 0.3f);
      }
    }
  }

  private void Start() {
    // With bundles enabled, the button stays hidden until the scene manager raises
    // Event_InitAtlas.
    if (App.Mgr.EnableBundle) {
      App.Mgr.MgrScene.Event_InitAtlas += () => {
        gameObject.SetActive(true);
      };
      gameObject.SetActive(false);
    }
    // The unlock sprite starts at zero scale, so only the lock sprite shows.
    m_UnlockSprite.transform.localScale = Vector3.zero;
  }



  private void OnPress(bool isDown) {
    if (_PressLock) return;
    if (isDown) {
      // Press feedback grows the visible sprite to 1.2, and release restores it to 1.
      if (m_Lock) {
        TweenScale.Begin(m_LockSprite, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
      } else {
        TweenScale.Begin(m_UnlockSprite, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
      }
    } else {
      if (m_Lock) {
        TweenScale.Begin(m_LockSprite, 0.2f, new Vector3(1, 1, 1));
      } else {
        TweenScale.Begin(m_UnlockSprite, 0.2f, new Vector3(1, 1, 1));
      }
    }
  }

  private void OnClick() {
    if (_PressLock) return;
    _PressLock = true;
    App.Mgr.MgrTool.YieldMethod(() => {
      _PressLock = false;
    }, 0.5f);
    if (m_Lock) {
      m_Lock = false;
      App.Mgr.MgrAudio.Play(App.Mgr.MgrAudio.gameObject, "button_press", false, 1f);
      StartCoroutine(IE_ReLock());
    } else {
      App.Mgr.MgrAudio.Play(App.Mgr.MgrAudio.gameObject, "button_confirm", false, 1f);
      // The target level name is stored in MgrData before the Loading scene is loaded.
      App.Mgr.MgrData.m_LoadingLevelName = m_NextLevel;
      App.Mgr.MgrScene.LoadLevel("Loading", 0);
      TweenScale.Begin(m_UnlockSprite, 0.2f, new Vector3(1, 1, 1));
    }
  }

  /// <summary>
  /// Started on every unlock; if no level load has happened within two seconds, the button locks
  /// again.
  /// </summary>
  private IEnumerator IE_ReLock() {
    yield return new WaitForSeconds(2);
    m_Lock = true;
  }
}
