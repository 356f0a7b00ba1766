/*
 * Rabbit prop that re-rolls its behaviour every eight seconds, after a random 0–5 s head start. It
 * runs with a 30% chance, crouches with 50% and otherwise stays still, possibly turning around
 * each time. A tap makes it run unless it is already running.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Rabbit : MonoBehaviour
{
	public SpriteAnimation m_Crouch;
	public SpriteAnimation m_Run;

	private float _IntervalTime = 8.0f;
	private float _TempTime;

	private Transform _Transform;
	private Vector3 _StartPos;
	private Vector3 _StartScale;

	void Start()
	{
		tag = "Prop";
		_Transform = transform;
		_StartScale = _Transform.localScale;
		_StartPos = _Transform.localPosition;
		_TempTime = Random.Range(0.0f, 5.0f);
	}

	void Update()
	{
		_TempTime += Time.deltaTime;
		if (_TempTime > _IntervalTime) {
			_TempTime = 0;
			m_Run.Stop();
			m_Crouch.Stop();
			var n = Random.value;
			// A value of exactly 0.3 matches neither branch, so the rabbit then stays still.
			if (n < 0.3f) {
				if (Random.value < 0.5f) {
					// Negating x scale mirrors the sprite, and y scale is forced to 1.
					_Transform.localScale = new Vector3(_Transform.localScale.x * -1, 1);
				}
				m_Run.Play(true);
			}
			if (0.3f < n && n < 0.8f) {
				if (Random.value < 0.5f) {
					_Transform.localScale = new Vector3(_Transform.localScale.x * -1, 1);
				}
				m_Crouch.Play(true);
			}
		}

		if (m_Run.m_IsPlaying) {
			// Straying more than 300 units from the start places it at x 290 or -290, with its
			// scale reset from the start scale.
			if (_Transform.localPosition.x - _StartPos.x > 300) {
				_Transform.localPosition = new Vector3(290, _StartPos.y);
				_Transform.localScale = new Vector3(_StartScale.x * -1, 1);
			}
			else if (_Transform.localPosition.x - _StartPos.x < -300) {
				_Transform.localPosition = new Vector3(-290, _StartPos.y);
				_Transform.localScale = _StartScale;
			}
			// Speed is 0.2 units per second times the x scale, whose sign sets the direction.
			_Transform.Translate(Vector3.left * Time.deltaTime * 0.2f * _Transform.localScale.x);
		}
	}

	void OnPress(bool isDown)
	{
		if (isDown) {
			if (m_Run.m_IsPlaying) {
				return;
			}
			m_Crouch.Stop();

			App.Mgr.MgrAudio.Play(gameObject, "rabbit_jump", false, 1.0f);
			if (Random.value < 0.5f) {
				_Transform.localScale = new Vector3(_Transform.localScale.x * -1, 1);
			}
			m_Run.Play(true);
		}
	}
}
