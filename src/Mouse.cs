/*
 * Mouse prop that plays its animation and a sound when the train first overlaps its trigger, or
 * when pressed while not already playing.
 */
using UnityEngine;

public class Mouse : SpriteAnimation
{
	/// <summary>
	/// Counts overlapping train colliders, so the animation starts only on the 0-to-1 entry even
	/// when several train parts pass through.
	/// </summary>
	private int _ColliderNum;

	protected override void Start()
	{
		base.Start();
		tag = "Prop";
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "ExpTrain") {
			if (_ColliderNum == 0) {
				Play(true);
				App.Mgr.MgrAudio.Play(gameObject, "mouse_up", false, 1.0f);
			}
			_ColliderNum++;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.tag == "ExpTrain") {
			_ColliderNum--;
		}
	}

	void OnPress(bool isDown)
	{
		if (isDown && !m_IsPlaying) {
			Play(true);
			App.Mgr.MgrAudio.Play(gameObject, "mouse_up", false, 1.0f);
		}
	}
}
