/*
 * On Escape, which Unity also reports for the Android back key, either quits the application or
 * returns to the Title level through the Loading scene. Any BackType other than Quit, including
 * Defult, takes the Title path.
 */
using UnityEngine;

public class QuitApp : MonoBehaviour {

  [SerializeField]
  private BackType _BackType = BackType.Title;

  private void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      if (_BackType == BackType.Quit) {
        Application.Quit();
      } else {
        App.Mgr.MgrData.m_LoadingLevelName = "Title";
        App.Mgr.MgrScene.LoadLevel("Loading", 0);
      }
    }
  }

  public enum BackType {
    Defult,
    Quit,
    Title,
  }
}
