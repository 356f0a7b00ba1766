/*
 * Base for roadside plots. Enter stops the train in place and after 1 s gives it system control.
 * It then turns off camera follow and scaling and moves and zooms the camera onto m_CameraCenter
 * over m_InAndOutTime before marking the plot InPlot. CanExit shows the completion prompt once,
 * and that prompt calls Exit. Exit tweens the camera back to its saved position at size 1, turns
 * the camera scripts back on and calls EndStop. m_PlotState tracks these phases for subclasses.
 */
using UnityEngine;
using System.Collections;

public class Plot : MonoBehaviour
{
	public State m_PlotState = State.Wait;
	public Transform m_CameraCenter;
	public float m_FieldSize = 0.65f;
	public float m_InAndOutTime = 1f;
	
	protected ExpTrain m_ExpTrain;
	protected CameraFollow m_CameraFollow;
	protected CameraScale m_CameraScale;
	protected bool m_InPlot = false;
	private Complete _Complete;
	private bool _CanExit;
	private Vector3 _TempCameraPos;
	
	protected virtual void Start ()
	{
		m_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
		m_CameraFollow = Camera.main.GetComponent<CameraFollow>();
		m_CameraScale = Camera.main.GetComponent<CameraScale>();
		_Complete = (App.Mgr.MgrScene as MS_Expresience).m_Complete;
	}

	public void Enter(System.Action handle = null)
	{
		StartCoroutine(IE_Enter(handle));
	}

	protected virtual IEnumerator IE_Enter(System.Action handle)
	{
		m_PlotState = State.ComeIn;
		// Passing true keeps the head kinematic after Stop's 0.8 s delay.
		m_ExpTrain.Stop(true);
		yield return new WaitForSeconds(1f);
		m_ExpTrain.m_State = ExpTrain.State.InSystemControl;
		_CanExit = false;
		m_CameraFollow.enabled = false;
		m_CameraScale.enabled = false;
		// Saved after follow is turned off, so Exit returns the camera to where it was at this
		// moment.
		_TempCameraPos = Camera.main.transform.position;
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", m_CameraCenter.position.x, "y", m_CameraCenter.position.y, 
		                                                  "time", m_InAndOutTime, "easetype", iTween.EaseType.linear, "ignoretimescale", false));
		TweenOrthoSize.Begin(Camera.main.gameObject, m_InAndOutTime, m_FieldSize);
		yield return new WaitForSeconds(m_InAndOutTime);
		m_PlotState = State.InPlot;
		if (handle != null) {
			handle();
		}
	}
	
	public void CanExit()
	{
		// Ensures the completion prompt is set up once per visit; IE_Enter clears the flag.
		if (!_CanExit) {
			_CanExit = true;
			_Complete.Init(Exit, 2f, true);
			_Complete.Appear();
		}
	}

	public void Exit()
	{
		StartCoroutine(IE_Exit());
	}

	protected virtual IEnumerator IE_Exit()
	{
		m_PlotState = State.GoOut;
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", _TempCameraPos.x, "y", _TempCameraPos.y, 
		                                                  "time", m_InAndOutTime, "easetype", iTween.EaseType.linear, "ignoretimescale", false));
		TweenOrthoSize.Begin(Camera.main.gameObject, m_InAndOutTime, 1f);
		yield return new WaitForSeconds(m_InAndOutTime);
		m_CameraFollow.enabled = true;
		m_CameraScale.enabled = true;
		m_ExpTrain.EndStop();
		m_PlotState = State.Wait;
	}

	public enum State
	{
		Wait,
		ComeIn,
		InPlot,
		GoOut,
	}
}
