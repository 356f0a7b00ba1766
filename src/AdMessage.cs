/*
 * Data shapes for the ad configuration JSON that AdButton deserializes with JsonMapper. Type 0
 * selects the fixed per-store ID lists. Any other value selects a random pick from items flagged
 * RandomAd, capped by the per-store MaxNum values. IDs in the lists refer to AppID entries in
 * ADItemMessages.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AdMessage {
  public int Type;

  public Color32 BGColor;

  public int AppMaxNum;
  public int GoogleMaxNum;
  public int AmazonMaxNum;
  public int HuaWeiMaxNum;
  public int OthersMaxNum;

  public List<int> GoogleList;
  public List<int> AppleList;
  public List<int> AmazonList;
  public List<int> HuaWeiList;
  public List<int> OthersList;

  public List<AdItemMessage> ADItemMessages;
}

[System.Serializable]
public class AdItemMessage {
 
  public int AppID;
  public string Name;
  public int SortID;
  public bool RandomAd;
  public string IcoName;

  public string AppleAdd;
  public string GoogleAdd;
  public string AmazonAdd;
  public string HuaWeiAdd;
  public string OthersAdd;

  public string TitleButtonTexNameEn;
  public string TitleButtonTexNameCn;
  public string BigAdTexNameEn;
  public string BigAdTexNameCn;
  /// <summary>
  /// These heights let AdView lay out items before their images load.
  /// </summary>
  public int BigAdTexHeightEn;
  public int BigAdTexHeightCn;
}
