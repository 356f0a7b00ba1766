/*
 * Builds the scrollable list of ad images and closes it on request. Its static fields are shared
 * state that AdButton fills from the downloaded config. Start reads Message, so the config must
 * already be loaded. Start tints the background and picks the ID list: the fixed per-store list
 * for Type 0, otherwise RandomList. The items are then laid out top to bottom.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdView : MonoBehaviour {

  public static int _MaxNum;
  public static string AdUrlRoot = "http://games.example/AD/";

  public static AdMessage Message;
  public static List<int> RandomList; 

  public GameObject _Root;
  public GameObject _AdItem;
  public GameObject _AdSpace;
  public GameObject _Close;
  public GameObject _MoveView;
  public UITexture _BG;

  private void Start() {
    // Alpha is forced to 255 so the configured background color is always opaque.
    Message.BGColor.a = 255;
    _BG.color = Message.BGColor;
    if (Message.Type == 0) {
      switch (App.Mgr._ExportType)
      {
      case ExportType.ApplePay:
        InitAdItems(Message.AppleList);
        break;
      case ExportType.GoogleFree:
      case ExportType.GooglePaid:
        InitAdItems(Message.GoogleList);
        break;
      case ExportType.AmazonFree:
      case ExportType.AmazonPaid:
        InitAdItems(Message.AmazonList);
        break;
      case ExportType.HuaWeiFree:
      case ExportType.HuaWeiPaid:
        InitAdItems(Message.HuaWeiList);
        break;
      }
    } else {
      InitAdItems(RandomList);
    }

    UIEventListener.Get(_Close).onPress = (go, isDown) => {
      if (isDown == true) {
        App.Mgr.MgrAudio.Play(gameObject, "button_press", false, 1f);
        Destroy(gameObject);
        // After the view is destroyed, assets no longer referenced are unloaded and a garbage
        // collection is forced.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
      }
    };
  }

  public void InitAdItems(List<int> list) {
    // A one-entry list centers its single item with an anchor and disables scrolling. If that
    // entry is this app, nothing is added.
    if (list.Count == 1) {
      foreach (int key in list) {
        if (key == App.Mgr._AppID)
          continue;
        _MoveView.AddComponent<UIAnchor>().side = UIAnchor.Side.Center;
        _MoveView.GetComponent<UIScrollView>().enabled = false;
        foreach (AdItemMessage m in Message.ADItemMessages) {
          if (key == m.AppID) {
            GameObject go = NGUITools.AddChild(_MoveView, _AdItem);
            go.GetComponent<AdItem>().Init(m);
            go.transform.localPosition = new Vector3(0, 0, 0);
            return;
          }
        }
      }
      return;
    }

    // Items stack downward from a spacer at -10: each item is centered half its height below
    // localY, followed by another spacer, and each spacer takes 20 units. With heights 300 and
    // 200, spacers sit at -10, -330 and -550, and the items at -170 and -440.
    int localY = 0;
    GameObject space = NGUITools.AddChild(_MoveView, _AdSpace);
    space.transform.localPosition = new Vector3(0, -10, 0);
    localY -= 20;
    foreach (int key in list) {
      if (key == App.Mgr._AppID)
        continue;
      foreach (AdItemMessage m in Message.ADItemMessages) {
        if (key == m.AppID) {
          GameObject go = NGUITools.AddChild(_MoveView, _AdItem);
          go.GetComponent<AdItem>().Init(m);
          if (Application.systemLanguage == SystemLanguage.Chinese) {
            go.transform.localPosition = new Vector3(0, localY - m.BigAdTexHeightCn / 2, 0);
            localY -= m.BigAdTexHeightCn;
          } else {
            go.transform.localPosition = new Vector3(0, localY - m.BigAdTexHeightEn / 2, 0);
            localY -= m.BigAdTexHeightEn;
          }

          GameObject space2 = NGUITools.AddChild(_MoveView, _AdSpace);
          space2.transform.localPosition = new Vector3(0, localY - 10, 0);
          localY -= 20;
        }
      }
    }
  }
}
