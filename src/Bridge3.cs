/*
 * Raises a lift bridge when the train passes the marker heading right, and lowers it again when
 * the train backs left past it. Each move stops the train and tweens the root's y to m_EndY or
 * m_StartY over three seconds. Through iTween and ChangeCameraY it shifts the camera's target
 * offset by the same height. It also parents the train to the root until the move ends. _State
 * cycles Start, Anim, End, Anim, Start, so a new move can't begin while one is running.
 */
using UnityEngine;

public class Bridge3 : MonoBehaviour
{
	public float m_StartY;
	public float m_EndY;
	public GameObject m_Root;
	public Transform m_Pos;

	private enum State
	{
		Start,
		Anim,
		End
	}

	private CameraFollow _Camera;
	private Transform _ExpTrainPos;
	private Transform _ExpTrainParent;
	private ExpTrain _ExpTrain;
	private State _State;

	void Start()
	{
		_Camera = (App.Mgr.MgrScene as MS_Expresience).m_Camera;
		_ExpTrainPos = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.m_RightPos;
		_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
		_ExpTrainParent = _ExpTrain.transform.parent;
	}

	void Update()
	{
		if (_ExpTrainPos.position.x > m_Pos.position.x && _ExpTrain.m_State == ExpTrain.State.InPlayerControl && _State == State.Start) {
			App.Mgr.MgrAudio.Play(gameObject, "bridge_updown", false, 1.0f);
			_State = State.Anim;
			_ExpTrain.Stop(false);
			var dur = 3.0f;
			TweenPosition.Begin(m_Root, dur, new Vector3(m_Root.transform.localPosition.x, m_EndY));
			var curY = _Camera.m_TargetOffset.y;
			// The camera offset moves by the bridge's travel. For example, m_StartY 0, m_EndY 200
			// and a current offset of 50 give a target of 250.
			var toY = _Camera.m_TargetOffset.y + (m_EndY - m_StartY);
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", curY,
				"to", toY,
				"time", dur,
				"onupdate", "ChangeCameraY"));
			// After 0.1 s the train is parented to the moving root so it rides along. The parent
			// saved in Start is restored once the move ends.
			App.Mgr.MgrTool.YieldMethod(() => {
				_ExpTrain.transform.parent = m_Root.transform;
			}, 0.1f);
			App.Mgr.MgrTool.YieldMethod(() => {
				_State = State.End;
				_ExpTrain.transform.parent = _ExpTrainParent;
				_ExpTrain.EndStop();
			}, dur);
		}
		else if (_ExpTrainPos.position.x < m_Pos.position.x - 0.1f && _ExpTrain.m_State == ExpTrain.State.InPlayerControl && _State == State.End) {
			// The extra 0.1 below the marker leaves a gap between the raise and lower thresholds.
			App.Mgr.MgrAudio.Play(gameObject, "bridge_updown", false, 1.0f);
			_State = State.Anim;
			_ExpTrain.Stop(false);
			var dur = 3.0f;
			TweenPosition.Begin(m_Root, dur, new Vector3(m_Root.transform.localPosition.x, m_StartY));
			var curY = _Camera.m_TargetOffset.y;
			// Subtracting the same travel returns the camera to its offset from before the raise.
			var toY = _Camera.m_TargetOffset.y - (m_EndY - m_StartY);
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", curY,
				"to", toY,
				"time", dur,
				"onupdate", "ChangeCameraY"));
			App.Mgr.MgrTool.YieldMethod(() => {
				_ExpTrain.transform.parent = m_Root.transform;
			}, 0.1f);
			App.Mgr.MgrTool.YieldMethod(() => {
				_State = State.Start;
				_ExpTrain.transform.parent = _ExpTrainParent;
				_ExpTrain.EndStop();
			}, dur);
		}
	}

	/// <summary>
	/// iTween invokes this by name through onupdate, passing each interpolated value.
	/// </summary>
	void ChangeCameraY(float y)
	{
		_Camera.m_TargetOffset.y = y;
	}
}
