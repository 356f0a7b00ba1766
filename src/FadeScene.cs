/*
 * Draws a full-screen white overlay in OnGUI whose alpha moves each frame. FadeIn and FadeOut
 * reuse one lazily created instance and reset its alpha and direction.
 */
using UnityEngine;

public class FadeScene : MonoBehaviour
{
    private Texture2D _Tex;
    private Color _Color;

    private float _Dir;

    private static FadeScene _Fade;
    public static FadeScene Fade
    {
        get
        {
            // A destroyed instance tests false, so a new one is created.
            if (_Fade)
                return _Fade;
            _Fade = new GameObject("Fade Scene").AddComponent<FadeScene>();
            return _Fade;
        }
    }

    // Use this for initialization
    void Init(float startA, float dir)
    {
        _Color = Color.white;
        _Color.a = startA;
        _Dir = dir;
        // Frees the previous texture before making a new one, so repeated fades don't pile up
        // textures.
        Destroy(_Tex);
        _Tex = new Texture2D(1,1);
        _Tex.SetPixel(0, 0, Color.white);
        _Tex.Apply();
    }

    void OnGUI()
    {
        // FadeIn fades from 1 to 0 in 0.625 s at 1.6 per second. FadeOut fades from 0 to 1 in 0.5
        // s at 2 per second.
        _Color.a += _Dir * 2 * Time.deltaTime;
        _Color.a = Mathf.Clamp01(_Color.a);

        GUI.color = _Color;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _Tex);
    }

    public static void FadeIn()
    {
        Fade.Init(1, -0.8f);
    }

    public static void FadeOut()
    {
        Fade.Init(0, 1);
    }
}
