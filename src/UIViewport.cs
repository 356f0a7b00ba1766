using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it act as if its viewport rectangle was set to the specified world coordinates.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    /// <summary>
    /// Cache the camera and fall back to the main camera as the source.
    /// </summary>

    void Start()
    {
        mCam = camera;
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    /// <summary>
    /// Calculate the position of the camera.
    /// </summary>

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Screen y grows upward, so the bottom-right point's y is the rect's bottom edge and
            // tl.y minus br.y is its height.
            Rect rect = new Rect(
                tl.x / Screen.width,
                br.y / Screen.height,
                (br.x - tl.x) / Screen.width,
                (tl.y - br.y) / Screen.height);

            // Scales the view with the region's height share, e.g. fullSize 1 and a region half
            // the screen tall gives 0.5.
            float size = fullSize * rect.height;

            // Assigned only on change, because this runs every frame.
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
