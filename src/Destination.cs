/*
 * Trigger at the end of the track: when the train touches it while the player controls it, it
 * marks the train arrived and loads "Loading" with "Title" queued as the next level.
 */
using UnityEngine;

public class Destination : MonoBehaviour {

	
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "ExpTrain")
        {
            ExpTrain train=(App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
            // The state check keeps contacts in any other train state from ending the level.
            if (train.m_State == ExpTrain.State.InPlayerControl)
            {
                train.Arrived();
                App.Mgr.MgrData.m_LoadingLevelName = "Title";
                App.Mgr.MgrScene.LoadLevel("Loading", 5);
            }
        }
    }
}
