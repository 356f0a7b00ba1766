/*
 * Switch plot in which the player flips a lever to choose which of two road pieces is raised. A
 * train touching the sign starts the plot through Enter, which enables the pole collider, its
 * scale tween and finger-drag tracking. Dragging the pole or swiping near it flips m_RoadState,
 * rotates both roads and calls CanExit. IE_Exit stops tracking and later shows a green sign with a
 * beep, while the reset trigger re-arms the sign as red. Update separately bends the body road
 * pieces as the train approaches and leaves this plot's x position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlotBridge8 : Plot
{
	public enum RoadState
	{
		Right,
		Left
	}

	public RoadState m_RoadState;
	public GameObject m_Pole;
	public GameObject m_RoadL;
	public GameObject m_RoadR;
	public GameObject m_Sign;
	public GameObject m_Reset;

	public Quaternion m_L_StartQua;
	public Quaternion m_L_EndQua;
	public Quaternion m_R_StartQua;
	public Quaternion m_R_EndQua;

	public Transform m_BodyRoadL;
	public Transform m_BodyRoadR;

	private float _Distance;

	private Transform _Transform;
	private Transform _ExpTrainTra;
	private ExpTrain _ExpTrain;
	private TweenScale _TweenScale;
	private Animator _SignAnimator;

	private Transform m_PoleTra;
	private bool _CanRot;
	private AudioSource _Audio;

	/// <summary>
	/// Only finger 0 counts, and only within 0.5 units of the pole and within 45° of straight up
	/// from it. While the finger is over the pole (_CanRot) the pole follows it; otherwise a
	/// horizontal swipe flips the road.
	/// </summary>
	private void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (fingerIndex == 0) {
			var wpt = Camera.main.ScreenToWorldPoint(fingerPos);
			var dis = Vector2.Distance(wpt, m_PoleTra.position);
			var ang = Vector2.Angle(wpt - m_PoleTra.position, Vector2.up);
			if (_CanRot) {
				if (dis < 0.5f && ang < 45) {
					// The angle maps to z = 180 ± ang. A finger 30° right of up gives 150 and 30°
					// left gives 210, so 180 is the boundary the drag-out handler tests.
					var euZ = 0.0f;
					if (wpt.x > m_PoleTra.position.x) {
						euZ = 180 - ang;
					}
					else {
						euZ = 180 + ang;
					}
					m_PoleTra.localRotation = Quaternion.Euler(0, 0, euZ);
				}
			}
			else {
				if (dis < 0.5f && ang < 45) {
					// A rightward swipe (delta.x > 30, not moving down by more than 10) switches
					// only from Left. The mirrored swipe switches only from Right.
					if (delta.x > 30 && delta.y > -10 && m_RoadState == RoadState.Left) {
						m_RoadState = RoadState.Right;
						TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, 0.3826835f));
						TweenRotation.Begin(m_RoadL, 1.0f, new Quaternion(0, 0, 0.1736483f, -0.9848077f));
						TweenRotation.Begin(m_RoadR, 1.0f, new Quaternion(0, 0, 0.1736482f, 0.9848078f));
						_Audio.Play();
						_TweenScale.enabled = false;
						CanExit();
					}
					else if (delta.x < -30 && delta.y > -10 && m_RoadState == RoadState.Right) {
						m_RoadState = RoadState.Left;
						TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, -0.3826834f));
						TweenRotation.Begin(m_RoadL, 1.0f, new Quaternion(0, 0, -8.726646E-05f, 1.0f));
						TweenRotation.Begin(m_RoadR, 1.0f, new Quaternion(0, 0, 0.0f, 1.0f));
						_Audio.Play();
						_TweenScale.enabled = false;
						CanExit();
					}
				}
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		// Starting then stopping the change sound keeps a source that later code replays with
		// _Audio.Play().
		_Audio = App.Mgr.MgrAudio.Play(gameObject, "bridge_change", false, 1.0f);
		_Audio.Stop();
		_SignAnimator = m_Sign.GetComponent<Animator>();
		_TweenScale = m_Pole.GetComponent<TweenScale>();
		_TweenScale.enabled = false;
		_Transform = transform;
		_ExpTrainTra = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.m_RightPos;
		_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;

		// The pole can't be touched until the train reaches the sign.
		m_Pole.collider2D.enabled = false;
		m_PoleTra = m_Pole.transform;
		UIEventListener.Get(m_Pole).onDragOver += go => {
			_CanRot = true;
		};
		// On release the pole snaps to the side its angle is on. Above 180° means Left and below
		// means Right. If the angle is still on the current side, the pole just snaps back. Either
		// way the plot may then exit.
		UIEventListener.Get(m_Pole).onDragOut += go => {
			_CanRot = false;
			if (m_RoadState == RoadState.Right) {
				if (m_PoleTra.localRotation.eulerAngles.z > 180.0f) {
					m_RoadState = RoadState.Left;
					TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, -0.3826834f));
					TweenRotation.Begin(m_RoadL, 1.0f, new Quaternion(0, 0, -8.726646E-05f, 1.0f));
					TweenRotation.Begin(m_RoadR, 1.0f, new Quaternion(0, 0, 0.0f, 1.0f));
					_Audio.Play();
				}
				else {
					TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, 0.3826835f));
				}
			}
			else if (m_RoadState == RoadState.Left) {
				if (m_PoleTra.localRotation.eulerAngles.z < 180.0f) {
					m_RoadState = RoadState.Right;
					TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, 0.3826835f));
					TweenRotation.Begin(m_RoadL, 1.0f, new Quaternion(0, 0, 0.1736483f, -0.9848077f));
					TweenRotation.Begin(m_RoadR, 1.0f, new Quaternion(0, 0, 0.1736482f, 0.9848078f));
					_Audio.Play();
				}
				else {
					TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, -0.3826834f));
				}
			}
			_TweenScale.enabled = false;
			CanExit();
		};

		// Disabling the sign collider after the first entry stops the plot from restarting until
		// the reset trigger re-enables it.
		Collider2DListener.Get(m_Sign).TriggerEnter2DListener += (go, other) => {
			if (other.tag == "ExpTrain") {
				Enter(() => {
					_TweenScale.enabled = true;
					m_Pole.collider2D.enabled = true;
					FingerGestures.OnFingerDragMove += OnFingerDragMove;
				});
				m_Sign.collider2D.enabled = false;
			}
		};

		Collider2DListener.Get(m_Reset).TriggerEnter2DListener += (go, other) => {
			if (other.tag == "ExpTrain") {
				m_Sign.collider2D.enabled = true;
				_SignAnimator.Play("Red");
			}
		};
	}

	/// <summary>
	/// Drag tracking is removed before exiting. Two seconds later the sign turns Green with a
	/// looping beep, which is stopped 2.8 s after it starts.
	/// </summary>
	protected override IEnumerator IE_Exit()
	{
		m_Pole.collider2D.enabled = false;
		FingerGestures.OnFingerDragMove -= OnFingerDragMove;
		App.Mgr.MgrTool.YieldMethod(() => {
			_SignAnimator.Play("Green");
			var s = App.Mgr.MgrAudio.Play(m_Sign, "bleeps_loop", true, 1.0f);
			App.Mgr.MgrTool.YieldMethod(() => {
				s.Stop();
			}, 2.8f);
		}, 2.0f);
		return base.IE_Exit();
	}

	void Update()
	{
		// Signed x offset of the train's right edge from this plot, negative before the train
		// arrives.
		_Distance = _ExpTrainTra.position.x - _Transform.position.x;
		if (_Distance < -1 && _Distance > -3) {
			// While the road is Right and the train moves faster than 0.5, the change sound is
			// replayed whenever it is silent.
			if (m_RoadState == RoadState.Right && !_Audio.isPlaying && Mathf.Abs(_ExpTrain.m_Speed) > 0.5f) {
				_Audio.Play();
			}
			// Between -3 and -1 the factor (_Distance + 3) * 0.5 runs from 0 to 1, moving z from
			// the start value toward the end value. At -2 it is halfway. Between -1 and 1 nothing
			// is written, so the pieces hold their last value.
			var dis = (_Distance + 3) * 0.5f * (m_L_StartQua.z - m_L_EndQua.z);
			m_BodyRoadL.localRotation = new Quaternion(0, 0, m_L_StartQua.z - dis, 1.0f);
			var dis2 = (_Distance + 3) * 0.5f * (m_R_StartQua.z - m_R_EndQua.z);
			m_BodyRoadR.localRotation = new Quaternion(0, 0, m_R_StartQua.z - dis2, 1.0f);
		}
		else if (_Distance > 1 && _Distance < 3) {
			if (m_RoadState == RoadState.Right && !_Audio.isPlaying && Mathf.Abs(_ExpTrain.m_Speed) > 0.5f) {
				_Audio.Play();
			}
			// Between 1 and 3 the factor (_Distance - 1) * 0.5 runs from 0 to 1, moving z back
			// from the end value toward the start value. Beyond 3 the exact start rotations are
			// restored.
			var dis = (_Distance - 1) * 0.5f * (m_L_StartQua.z - m_L_EndQua.z);
			m_BodyRoadL.localRotation = new Quaternion(0, 0, m_L_EndQua.z + dis, 1.0f);
			var dis2 = (_Distance - 1) * 0.5f * (m_R_StartQua.z - m_R_EndQua.z);
			m_BodyRoadR.localRotation = new Quaternion(0, 0, m_R_EndQua.z + dis2, 1.0f);
		}
		else if (_Distance > 3) {
			m_BodyRoadL.localRotation = m_L_StartQua;
			m_BodyRoadR.localRotation = m_R_StartQua;
		}
	}
}
