/*
 * Sprite animation that MgrTool's RandomMethod plays forward, with 3 and 8 as the bounds passed
 * for its random timing.
 */
using UnityEngine;

public class Dolphin : SpriteAnimation
{
    protected override void Start()
    {
        base.Start();
        App.Mgr.MgrTool.RandomMethod(gameObject,()=>
        {
            this.Play(true);
        },3,8);
    }
}
