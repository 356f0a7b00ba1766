/*
 * Sizes the panel rect from the screen aspect at a fixed width of 1024, minus the title height. On
 * a screen 1080 wide and 1920 tall the height is about 1820, and the panel gets about 1760.
 */
using UnityEngine;

public class FixAdView : MonoBehaviour {

  public float m_TitleHeight = 60;

  private void Start() {
    UIPanel panel = GetComponent<UIPanel>();
    float newHeight = 1024f * Screen.height / Screen.width;
    panel.SetRect(0, -0.5f * newHeight - 0.5f * m_TitleHeight, 2000, newHeight - m_TitleHeight);
  }
}
