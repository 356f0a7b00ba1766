/*
 * Shows one promo button once the ad configuration has downloaded, and opens the full ad list when
 * it is pressed. Init picks a server root by store build and country, fetches the JSON config into
 * AdView's static fields, then chooses one app ID. That ID comes either from a fixed store list
 * (Type 0) or from a random selection capped by a store limit. It then downloads that app's button
 * image and shows it at half size. AdView's Start reads the static Message this fills, so the
 * config download has to succeed before the ad view opens.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class AdButton : MonoBehaviour {

  public GameObject _Button;
  public TweenPosition _Tween;

  private IEnumerator Init() {
    // Offline devices skip all loading, and the button destroys itself.
    if (Application.internetReachability != NetworkReachability.NotReachable) {
      int appID = 0;

      // Sets AdView.AdUrlRoot, which every URL built below starts with.
      SwithAdress();

      yield return new WaitForSeconds(0.1f);

      // Get message
      string path = AdView.AdUrlRoot + "AdConfig.json?t=" + Random.value;
      using (WWW www = new WWW(path)) {
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
          AdView.Message = JsonMapper.ToObject<AdMessage>(www.text);
        } else {
          // A failed config download removes the button entirely.
          Destroy(gameObject);
          yield break;
        }
      }

      // Type 0 takes the first ID of the build's store list, or the second when the first is this
      // app itself. A one-entry list naming this app gives 0, which then matches an item only if
      // one has AppID 0.
      if (AdView.Message.Type == 0) {
        switch (App.Mgr._ExportType) {
          case ExportType.ApplePay:
          if (App.Mgr._AppID == AdView.Message.AppleList[0]) {
            appID = AdView.Message.AppleList.Count > 1 ? AdView.Message.AppleList[1] : 0;
          } else {
            appID = AdView.Message.AppleList[0];
          }
          break;
          case ExportType.AmazonFree:
          case ExportType.AmazonPaid:
          if (App.Mgr._AppID == AdView.Message.AmazonList[0]) {
            appID = AdView.Message.AmazonList.Count > 1 ? AdView.Message.AmazonList[1] : 0;
          } else {
            appID = AdView.Message.AmazonList[0];
          }
          break;
          case ExportType.GoogleFree:
          case ExportType.GooglePaid:
          if (App.Mgr._AppID == AdView.Message.GoogleList[0]) {
            appID = AdView.Message.GoogleList.Count > 1 ? AdView.Message.GoogleList[1] : 0;
          } else {
            appID = AdView.Message.GoogleList[0];
          }
          break;
          case ExportType.HuaWeiFree:
          case ExportType.HuaWeiPaid:
          if (App.Mgr._AppID == AdView.Message.HuaWeiList[0]) {
            appID = AdView.Message.HuaWeiList.Count > 1 ? AdView.Message.HuaWeiList[1] : 0;
          } else {
            appID = AdView.Message.HuaWeiList[0];
          }
          break;
        }

      } else {
        // Otherwise it collects items flagged RandomAd that have a link for the current store. As
        // a side effect it sets _MaxNum to that store's cap, which is used below.
        List<int> appIDs = new List<int>();
        foreach (AdItemMessage m in AdView.Message.ADItemMessages) {
          if (!m.RandomAd)
            continue;
          switch (App.Mgr._ExportType) {
            case ExportType.ApplePay:
            AdView._MaxNum = AdView.Message.AppMaxNum;
            if (string.IsNullOrEmpty(m.AppleAdd))
              continue;
            break;
            case ExportType.AmazonFree:
            case ExportType.AmazonPaid:
            AdView._MaxNum = AdView.Message.AmazonMaxNum;
            if (string.IsNullOrEmpty(m.AmazonAdd))
              continue;
            break;
            case ExportType.GoogleFree:
            case ExportType.GooglePaid:
            AdView._MaxNum = AdView.Message.GoogleMaxNum;
            if (string.IsNullOrEmpty(m.GoogleAdd))
              continue;
            break;
            case ExportType.HuaWeiFree:
            case ExportType.HuaWeiPaid:
            AdView._MaxNum = AdView.Message.HuaWeiMaxNum;
            if (string.IsNullOrEmpty(m.HuaWeiAdd))
              continue;
            break;
          }
          appIDs.Add(m.AppID);
        }
        // Drops entries equal to the running app's ID so the app does not advertise itself.
        for (int i = 0; i < appIDs.Count; i++) {
          if (App.Mgr._AppID == appIDs[i]) {
            appIDs.Remove(appIDs[i]);
          }
        }
        AdView.RandomList = new List<int>();
        if (AdView._MaxNum != 0 && appIDs.Count > 0) {
          // Trims at random down to the cap, then moves a random entry to the front _MaxNum times.
          // For example, [3,5,8] with cap 2 may become [3,8] and then [8,3]; the result is kept in
          // RandomList for AdView.
          while (appIDs.Count > AdView._MaxNum) {
            appIDs.RemoveAt(Random.Range(0, appIDs.Count));
          }
          for (int i = 0; i < AdView._MaxNum; i++) {
            int id = Random.Range(0, appIDs.Count);
            int temp = appIDs[id];
            appIDs.RemoveAt(id);
            appIDs.Insert(0, temp);
          }
          AdView.RandomList = appIDs;
          // The button's app is the front entry, or the second entry when the front is this app.
          if (App.Mgr._AppID == AdView.RandomList[0]) {
            appID = AdView.RandomList[1];
          } else {
            appID = AdView.RandomList[0];
          }
        }
      }

      // Only the item matching the chosen ID gets its button image, and the system language picks
      // the Chinese or English texture name.
      for (int i = 0; i < AdView.Message.ADItemMessages.Count; i++) {
        if (appID == AdView.Message.ADItemMessages[i].AppID) {
          string pathButton, pathTex;
          if (Application.systemLanguage == SystemLanguage.Chinese) {
            pathButton = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameCn + ".png";
            pathTex = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].BigAdTexNameCn + ".jpg";
          } else {
            pathButton = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameEn + ".png";
            pathTex = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].BigAdTexNameEn + ".jpg";
          }

          Debug.Log(pathButton);
          using (WWW wwwIco = new WWW(pathButton)) {
            wwwIco.threadPriority = ThreadPriority.High;
            yield return wwwIco;
            if (string.IsNullOrEmpty(wwwIco.error)) {
              UITexture uitex = _Button.GetComponent<UITexture>();
              uitex.mainTexture = wwwIco.texture;
              // The image is shown at half its downloaded size, so a 256x128 image becomes 128x64.
              // The tween is enabled only once an image has arrived.
              uitex.height = wwwIco.texture.height / 2;
              uitex.width = wwwIco.texture.width / 2;
              _Tween.enabled = true;
            }
          }
        }
      }
    } else {
      Destroy(gameObject);
    }
    // Click handling is attached only after loading finishes.
    UIEventListener.Get(_Button).onClick += OnClick;
  }

  private void OnClick(GameObject go) {
    // Clearing onClick blocks repeat clicks until IE_UnlockClick re-adds the handler 0.3 seconds
    // later.
    UIEventListener.Get(_Button).onClick = null;
    App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
    if (Application.internetReachability != NetworkReachability.NotReachable) {
      // The ad view prefab is instantiated from Resources only while online.
      Instantiate(Resources.Load("Ad/AdView"));
    }
    StartCoroutine(IE_UnlockClick());
  }

  private IEnumerator IE_UnlockClick() {
    yield return new WaitForSeconds(0.3f);
    UIEventListener.Get(_Button).onClick += OnClick;
  }

  /// <summary>
  /// Picks the ad server root from the store build, and for one build type also from UnlockView's
  /// country code. Export types not listed keep the previous AdUrlRoot.
  /// </summary>
  private void SwithAdress() {
    switch (App.Mgr._ExportType) {
      case ExportType.ApplePay:
      if (UnlockView._CountryCode == "CN") {
        AdView.AdUrlRoot = "http://cn.games.example/ad/";
      } else {
        AdView.AdUrlRoot = "http://us2.games.example/ad/";
      }
      break;
      case ExportType.GoogleFree:
      case ExportType.GooglePaid:
      case ExportType.AmazonFree:
      case ExportType.AmazonPaid:
      AdView.AdUrlRoot = "http://us.games.example/ad/";
      break;
      case ExportType.HuaWeiFree:
      case ExportType.HuaWeiPaid:
      AdView.AdUrlRoot = "http://cn2.games.example/ad/";
      break;
    }
  }
}
