/*
 * Lowers a bridge once the train's right edge passes the m_Pos marker while the player controls
 * the train. The train is stopped and the root rotates to m_EndQua over two seconds. A sound plays
 * near the end of the rotation, and then the train is released.
 */
using UnityEngine;

public class Bridge2 : MonoBehaviour
{
	public Quaternion m_StartQua;
	public Quaternion m_EndQua = new Quaternion(0, 0, -0.1568654f, 0.98762f);
	public Transform m_Pos;
	public GameObject m_Root;

	private enum State
	{
		Start,
		Anim,
		End
	}

	private State m_State;

	private Transform _ExpTrainPos;
	private ExpTrain _ExpTrain;

	void Start()
	{
		_ExpTrainPos = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.m_RightPos;
		_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
	}

	void Update()
	{
		// m_State only advances from Start to Anim to End, so this fires at most once.
		if (_ExpTrainPos.position.x > m_Pos.position.x && _ExpTrain.m_State == ExpTrain.State.InPlayerControl && m_State == State.Start) {
			m_State = State.Anim;
			_ExpTrain.Stop(false);
			var dur = 2.0f;
			TweenRotation.Begin(m_Root, dur, m_EndQua);
			_ExpTrain.InitBodyDistance();
			App.Mgr.MgrTool.YieldMethod(() => {
				// The sound starts 0.15 s before the 2 s rotation ends, at 1.85 s.
				App.Mgr.MgrAudio.Play(gameObject, "bridge_down", false, 1.0f).volume = 2;
			}, dur - 0.15f);
			App.Mgr.MgrTool.YieldMethod(() => {
				m_State = State.End;
				_ExpTrain.EndStop();
			}, dur);
		}
	}
}
