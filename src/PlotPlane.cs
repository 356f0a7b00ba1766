/*
 * Helicopter plot that flies to tapped points and carries boxes on a rope joint. A press while
 * waiting starts the loop sound, speeds up the sprite animation, enters the plot and flies to a
 * fixed spot. During the plot, a tap not on a Plane-tagged collider flies there and allows exit,
 * and dragging moves the helicopter directly. LoadingBox hooks a box to the rope on arrival, and
 * UnloadingBox swaps the rope back to a hidden body. IE_Exit flies home and then starts a hovering
 * ping-pong tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlotPlane : Plot
{
	public HingeJoint2D m_RopeHJ2D;

	private Vector3 _TempPos;
	private GameObject _LoadingGo;
	private Transform _Transform;
	private SpriteAnimation _SpriteAnim;
	private Rigidbody2D _HideBox;
	private TweenPosition _TP;
	private Vector3 _StartPos;
	private AudioSource _Audio;

	/// <summary>
	/// Scales drag deltas to a layout 768 units high; on a 1536-pixel-tall screen this is 0.5.
	/// </summary>
	private float MoveRatio = 768.0f / Screen.height;

	protected override void Start()
	{
		base.Start();
		_TempPos = Vector3.zero;
		_StartPos = transform.localPosition;
		_TP = GetComponent<TweenPosition>();

		Physics2D.IgnoreLayerCollision(0, 11);

		_Transform = transform;
		_SpriteAnim = GetComponent<SpriteAnimation>();
		// The joint's initial connected body is kept as the hidden body that UnloadingBox
		// reattaches.
		_HideBox = m_RopeHJ2D.connectedBody;
	}

	void OnPress(bool isDown)
	{
		if (isDown && m_PlotState == State.Wait) {
			_Audio = App.Mgr.MgrAudio.Play(gameObject, "helicopters_loop", true, 1.0f);
			_SpriteAnim.m_DefaultDelta = 0.03f;
			_SpriteAnim.FixDeltas();
			Enter(null);
			MoveTo(new Vector3(-254, 300), null, 1.0f);
		}
	}

	void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
	}

	void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
	}

	void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (m_PlotState == State.InPlot) {
			var wpt = Camera.main.ScreenToWorldPoint(fingerPos);
			var hit2D = Physics2D.Raycast(wpt, Vector2.zero);
			if (hit2D.collider != null && hit2D.collider.tag == "Plane") {
				return;
			}

			var pos = _Transform.parent.InverseTransformPoint(wpt);
			MoveTo(pos);
			CanExit();
		}
	}

	/// <summary>
	/// Clamps y to at least -400. When dur is 0, the duration comes from distance at 0.003 s per
	/// unit, so 500 units takes 1.5 s. handle runs after that duration.
	/// </summary>
	public void MoveTo(Vector3 pos, System.Action handle = null, float dur = 0)
	{
		_TP.enabled = true;
		if (pos.y < -400) {
			pos.y = -400;
		}
		var selfPos = _Transform.localPosition;
		var totalDur = 0.0f;
		if (dur == 0) {
			totalDur = (Vector3.Distance(selfPos, pos)) * 0.003f;
		}
		else {
			totalDur = dur;
		}

		TweenPosition.Begin(gameObject, totalDur, pos);
		if (handle != null) {
			App.Mgr.MgrTool.YieldMethod(handle, totalDur);
		}
	}

	/// <summary>
	/// _LoadingGo lets a later call supersede this one: when the flight ends, the callback returns
	/// early if a different box has been requested since.
	/// </summary>
	public void LoadingBox(GameObject go, System.Action handle = null)
	{
		_LoadingGo = go;
		MoveTo(new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 300), () => {
			if (_LoadingGo != go) {
				return;
			}
			// A previously carried box is marked InGround. The rope then moves to the new box,
			// anchored 60 units up, and the helicopter flies back to the fixed spot.
			var abox = m_RopeHJ2D.connectedBody.GetComponent<AirportBox>();
			if (abox != null) {
				abox.m_State = AirportBox.State.InGround;
			}
			m_RopeHJ2D.connectedBody = go.rigidbody2D;
			m_RopeHJ2D.connectedAnchor = new Vector2(0, 60);
			MoveTo(new Vector3(-254, 300));

			if (handle != null) {
				handle();
			}
		});
	}

	public void UnloadingBox()
	{
		// Moves the hidden body to the carried box's position and reattaches it to the rope,
		// marking it InPlane one second later.
		_HideBox.transform.position = m_RopeHJ2D.connectedBody.transform.position;
		m_RopeHJ2D.connectedBody = _HideBox;
		App.Mgr.MgrTool.YieldMethod(() => {
			_HideBox.GetComponent<AirportBox>().m_State = AirportBox.State.InPlane;
		}, 1.0f);
		m_RopeHJ2D.connectedAnchor = new Vector2(0, 60);
	}

	public void Stop()
	{
		_TP.enabled = false;
	}

	protected override IEnumerator IE_Exit()
	{
		// Flies to the start x at y 0, then slows the animation to 0.15 and bobs between y 0 and
		// 70.
		MoveTo(new Vector3(_StartPos.x, 0), () => {
			_SpriteAnim.m_DefaultDelta = 0.15f;
			_SpriteAnim.FixDeltas();
			_TP.from = new Vector3(_StartPos.x, 0);
			_TP.to = new Vector3(_StartPos.x, 70);
			_TP.style = UITweener.Style.PingPong;
			_TP.ResetToBeginning();
			_TP.PlayForward();
			_Audio.Stop();
		});
		return base.IE_Exit();
	}

	void OnDrag(Vector2 delta)
	{
		// Dragging can't take the helicopter below y -400; at that floor the vertical part of the
		// drag is dropped.
		if (_Transform.localPosition.y < -400) {
			_Transform.localPosition = new Vector3(_Transform.localPosition.x, -400);
			delta = new Vector2(delta.x, 0);
		}

		if (m_PlotState == State.InPlot) {
			// Stopping an active tween lets the drag take over the position.
			_TP.enabled = false;
		}

		delta *= MoveRatio * 2.0f;
		_TempPos.x = _Transform.localPosition.x + delta.x;
		_TempPos.y = _Transform.localPosition.y + delta.y;

		_Transform.localPosition = _TempPos;
	}
}
