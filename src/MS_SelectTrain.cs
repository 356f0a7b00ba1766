/*
 * Starts the looping train-select music for this scene, waiting for the atlas event when bundles
 * are enabled.
 */
using UnityEngine;

public class MS_SelectTrain : MgrScene {
	
	void Start () {
		if(App.Mgr.EnableBundle)
		{
			App.Mgr.MgrScene.Event_InitAtlas+=delegate() {
				App.Mgr.MgrAudio.Play(this.gameObject,"train_select_loop",true,1);
			};
		}
		else
		{
			App.Mgr.MgrAudio.Play(this.gameObject,"train_select_loop",true,1);
		}
	}
}
