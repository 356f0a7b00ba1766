/*
 * Starts the looping school-bus music for this scene, waiting for the atlas event when bundles are
 * enabled.
 */
using UnityEngine;

public class MS_SelectExperience : MgrScene {
	void Start () {
		if(App.Mgr.EnableBundle)
		{
			App.Mgr.MgrScene.Event_InitAtlas+=delegate() {
				App.Mgr.MgrAudio.Play(this.gameObject,"schoolbus_loop",true,1);
			};
		}
		else
		{
			App.Mgr.MgrAudio.Play(this.gameObject,"schoolbus_loop",true,1);
		}
	}
}
