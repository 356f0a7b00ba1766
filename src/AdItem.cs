/*
 * Displays one large ad image in the ad list and turns it into a link to the advertised app. Init
 * stores the item data and starts downloading the image for the current language. Until the image
 * arrives, a placeholder sized to the configured height holds the space and a loading object
 * shows. After a successful download the image appears at native size, the collider is resized to
 * match, both placeholders are destroyed and a click handler is added.
 */
using UnityEngine;
using System.Collections;

public class AdItem : MonoBehaviour {

  public UISprite _Empty;
  public GameObject _Loading;

  private AdItemMessage m_Message;

  /// <summary>
  /// The UITexture that receives the downloaded image.
  /// </summary>
  private UITexture m_Tex;

  private void Start() {
    m_Tex = GetComponent<UITexture>();
  }

  public void Init(AdItemMessage message) {
    StartCoroutine(IE_Init(message));
  }

  private IEnumerator IE_Init(AdItemMessage message) {
    m_Message = message;
    string url;
    if (Application.systemLanguage == SystemLanguage.Chinese) {
      url = AdView.AdUrlRoot + "Texture/" + message.BigAdTexNameCn + ".jpg";
      // The placeholder takes the configured height before the image loads, matching the spacing
      // AdView already used.
      _Empty.height = message.BigAdTexHeightCn;
    } else {
      url = AdView.AdUrlRoot + "Texture/" + message.BigAdTexNameEn + ".jpg";
      _Empty.height = message.BigAdTexHeightEn;
    }
    using (WWW www = new WWW(url)) {
      www.threadPriority = ThreadPriority.High;
      yield return www;
      if (string.IsNullOrEmpty(www.error)) {
        m_Tex.mainTexture = www.texture;
        m_Tex.width = www.texture.width;
        m_Tex.height = www.texture.height;
        GetComponent<BoxCollider2D>().size = new Vector2(m_Tex.width, m_Tex.height);
        Destroy(_Empty.gameObject);
        Destroy(_Loading);
        UIEventListener.Get(gameObject).onClick += (go) => {
          // A click does not open the store link directly; the link for the build's store is
          // passed as a callback to CreateNumLockView.
          if (m_Message == null) return;
          App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
          switch (App.Mgr._ExportType) {
            case ExportType.GoogleFree:
            case ExportType.GooglePaid:
            App.Mgr.MgrPrefab.CreateNumLockView(() => {
              Application.OpenURL(m_Message.GoogleAdd);
            });
            break;
            case ExportType.AmazonFree:
            case ExportType.AmazonPaid:
            App.Mgr.MgrPrefab.CreateNumLockView(() => {
              Application.OpenURL(m_Message.AmazonAdd);
            });
            break;
            case ExportType.HuaWeiFree:
            case ExportType.HuaWeiPaid:
            App.Mgr.MgrPrefab.CreateNumLockView(() => {
              Application.OpenURL(m_Message.HuaWeiAdd);
            });
            break;
            case ExportType.ApplePay:
            App.Mgr.MgrPrefab.CreateNumLockView(() => {
              Application.OpenURL(m_Message.AppleAdd);
            });
            break;
          }
        };
      } else {
        // A failed download restarts the whole coroutine immediately, repeating until the image
        // loads.
        StartCoroutine(IE_Init(message));
      }
    }
  }
}
