/*
 * Tags itself as a prop and, on each press, plays its sprite animation forward with a water sound,
 * restarting it on repeated presses.
 */
using UnityEngine;

public class Ship1 : SpriteAnimation
{
	protected override void Start() 
    {
        base.Start();
        this.tag = "Prop";
	}

    void OnPress(bool isDown)
    {
        if(isDown)
        {
            this.Play(true);
            App.Mgr.MgrAudio.Play(gameObject, "ship_water", false);
        }
    }
}
