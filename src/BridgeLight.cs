/*
 * Light that reacts when the train's right edge passes its x position. A Line light starts stopped
 * and, once passed, plays a sound and calls Stop(1) a single time. A Point light starts hidden and
 * appears whenever it is hidden with the train past it.
 */
using UnityEngine;

public class BridgeLight : SpriteAnimation
{
	public enum LightType
	{
		Point,
		Line
	}

	public LightType m_Type;

	private bool _On;
	private Transform _ExpTrain;
	private Transform _Transform;

	protected override void Start()
	{
		base.Start();
		_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.m_RightPos;
		_Transform = transform;
		if (m_Type == LightType.Line) {
			Stop();
		}
		else {
			Disappear();
		}
	}

	protected override void Update()
	{
		if (m_Type == LightType.Line) {
			if (_ExpTrain.position.x > _Transform.position.x && !_On) {
				var s = App.Mgr.MgrAudio.Play(gameObject, "bridge_light", false, 1.0f);
				// The returned audio component is destroyed after one second.
				Destroy(s, 1);
				Stop(1);
				_On = true;
			}
		}
		else {
			if (_ExpTrain.position.x > _Transform.position.x && m_IsHide) {
				Appear();
			}
		}
		base.Update();
	}
}
