/*
 * A confetti piece that stays hidden and kinematic until Begin shows it, launches it with a
 * random, mostly upward force and starts a fade after 2 s.
 */
using UnityEngine;

public class ColorBarItem : MonoBehaviour
{
    UISprite _Sprite;

    void Start()
    {
        _Sprite = GetComponent<UISprite>();
        _Sprite.spriteName = "礼花0" + Random.Range(1, 10);


        _Sprite.MakePixelPerfect();
        _Sprite.enabled = false;
        rigidbody2D.isKinematic = true;

    }

    void Begin()
    {
        _Sprite.enabled = true;
        rigidbody2D.isKinematic = false;
        rigidbody2D.AddForce(new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(6.5f, 8.5f)));
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            TweenAlpha.Begin(gameObject, 0.5f, 0);
        }, 2f);
    }
}
