// Stand-in for NGUI's containers (NGUI, a Unity UI plug-in): UIPanel keeps the rect SetRect gives it;
// UIRoot, UIScrollView and UIAnchor are markers that the game finds, enables or adds.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Rect clipRect;

	public void SetRect(float x, float y, float width, float height) { clipRect = new Rect(x, y, width, height); }
}

public class UIRoot : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
	public enum Side { Center }

	public Side side;
}
