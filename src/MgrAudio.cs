/*
 * Plays a clip from the audio resource root on any GameObject, adding an AudioSource there only if
 * one is missing.
 */
using UnityEngine;

public class MgrAudio : MonoBehaviour {
	
	public AudioSource Play (GameObject go, string audioName, bool loop = false, float volume = 1.0f)
	{
		AudioClip clip = App.Mgr.MgrResource.Load(audioName, ResourceRoot.AudioRoot) as AudioClip;
		
		// The reused source is overwritten, so a new call replaces whatever clip that object was
		// playing.
		AudioSource source = go.GetComponent <AudioSource>();
		if (source == null) {
			source = go.AddComponent <AudioSource>();
		}
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		source.playOnAwake = false;
		source.Play();
		return source;
	}
}
