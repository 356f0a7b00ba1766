/*
 * Runs a Ferris wheel that the player spins by dragging one of two colliders. Which collider is
 * active depends on whether the train's m_RightPos is above or below this wheel, with a margin of
 * 1 unit. Drags change the speed, clamped to ±150 degrees per second, and a click stops the wheel.
 * Moving a finger over a "Prop"-tagged collider switches the train to Inertia driving.
 */
using UnityEngine;

public class SkyWheel : MonoBehaviour {
	public GameObject m_Wheel;
	public GameObject m_ColliderUp;
	public GameObject m_ColliderDown;
	public float m_Speed = 10;
	private Transform _WheelTransform;
	private ExpTrain _ExpTrain;

	void Start(){
		_WheelTransform = m_Wheel.transform;
		_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
		UIEventListener.Get(m_ColliderUp).onDrag +=delegate ( GameObject go,Vector2 delta) {
			// The top collider subtracts the drag and the bottom one adds it, so the rim follows a
			// horizontal drag on either side. A 10-unit right drag on top lowers the speed by 3,
			// which turns the wheel clockwise.
			m_Speed-=delta.x*0.3f;
			if(m_Speed>150)
				m_Speed=150;
			else if(m_Speed<-150)
				m_Speed=-150;
		};
		UIEventListener.Get(m_ColliderDown).onDrag +=delegate ( GameObject go,Vector2 delta) {
			m_Speed+=delta.x*0.3f;
			if(m_Speed>150)
				m_Speed=150;
			else if(m_Speed<-150)
				m_Speed=-150;
		};
		UIEventListener.Get(m_ColliderDown).onClick+=delegate(GameObject go) {
				m_Speed = 0;
		};
		UIEventListener.Get(m_ColliderUp).onClick+=delegate(GameObject go) {
			m_Speed = 0;
		};
	}

	void Update () {
		_WheelTransform.Rotate(Vector3.forward*Time.deltaTime*m_Speed);

		// The activeSelf checks make the swap happen only once each time the train crosses the
		// threshold.
		if (_ExpTrain.m_RightPos.position.y+1 > transform.position.y && m_ColliderDown.activeSelf) {
			m_ColliderUp.SetActive (true);
			m_ColliderDown.SetActive (false);
		} else if (_ExpTrain.m_RightPos.position.y+1 < transform.position.y && m_ColliderUp.activeSelf) {
			m_ColliderUp.SetActive (false);
			m_ColliderDown.SetActive (true);
		}
	}

	/// <summary>
	/// Subscribes here and unsubscribes in OnDisable so a disabled wheel gets no finger events.
	/// </summary>
	void OnEnable() {

		// Register the event(s) to be notified of:
		FingerGestures.OnFingerMove += OnFingerMove;

	}
	
	void OnDisable() {

		// Unregister the event(s):
		FingerGestures.OnFingerMove -= OnFingerMove;

	}

	void OnFingerMove( int fingerIndex, Vector2 fingerPos ) {
		Vector3 direction = Camera.main.ScreenToWorldPoint(fingerPos);
		// A zero direction makes the raycast test only the point under the finger.
		RaycastHit2D hit = Physics2D.Raycast (direction, Vector2.zero);
		if (hit.collider != null && hit.collider.tag == "Prop") {
			_ExpTrain.m_DriveState = ExpTrain.DriveState.Inertia;
		}
	}
}
