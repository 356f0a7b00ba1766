/*
 * Dock plot. When the train's trigger overlaps, the crane pulses and the crane, rotator and box
 * become pressable. The first press enters the plot; later presses inside it run the crane
 * sequence, one at a time. The sequence lowers the box onto the ship, which sails 2000 units away
 * and back. Each run hides one idle box, and CanExit then offers to leave. Leaving the trigger or
 * exiting clears the press handlers.
 */
using UnityEngine;
using System.Collections;

public class PlotDock : Plot 
{
	public GameObject Crane;
	public GameObject Rota;
	public GameObject Box;
	public GameObject BoxBody;
	public GameObject Rope1;
	public GameObject Rope2;
	public GameObject Rope3;
	public GameObject Ship;
	public GameObject[] IdleBoxes;

	private Vector3 _BoxStartPos;
	private bool _IsAnim;
	private int _ColliderNum;
	private int _BoxIndex;
	private ExpTrain _ExpTrain;
	private Transform _TrainCenterPos;

	protected override void Start ()
	{
		base.Start();
		// Saved so each run can put the box back in place.
		_BoxStartPos = BoxBody.transform.position;
		_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
		// Hinge1 stands for the train's centre. Update uses it to reset the overlap count once the
		// train is over 1.8 away while waiting.
		_TrainCenterPos = _ExpTrain.m_Parts.m_Hinge1.transform;
	}

	void OnMyPress(GameObject go, bool isDown)
	{
		if (isDown) {
			if (m_PlotState == State.Wait) {
				Enter();
				TweenScale.Begin(Crane, 1f, new Vector3(1f, 1f));
			}
			else if (m_PlotState == State.InPlot && !_IsAnim) {
				Anim();
			}
		}
	}

	void CraneScale()
	{
		TweenScale ts = Crane.GetComponent<TweenScale>();
		if (ts == null) {
			ts = Crane.AddComponent<TweenScale>();
		}
		ts.from = new Vector3(1f, 1f, 1f);
		ts.to = new Vector3(1.2f, 1.2f, 1f);
		ts.style = UITweener.Style.PingPong;
		ts.ResetToBeginning();
		ts.PlayForward();
	}

	void Anim()
	{
		StartCoroutine(IE_Anim());
	}

	IEnumerator IE_Anim()
	{
		_IsAnim = true;
		App.Mgr.MgrAudio.Play(gameObject, "crane_harbor");
		// Turns the rotator to its first target before lowering the box.
		TweenRotation.Begin(Rota, 1f, new Quaternion(0f, 0f, -0.0008726645f, 0.9999996f));
		yield return new WaitForSeconds(1f);
		TweenPosition.Begin(Box, 1f, new Vector3(Box.transform.localPosition.x, -160f));
		TweenScale.Begin(Rope1, 1f, new Vector3(1f, 2.2f));
		TweenScale.Begin(Rope2, 1f, new Vector3(1f, 2.2f));
		yield return new WaitForSeconds(1f);
		Rope3.GetComponent<SpriteAnimation>().Play(true);
		// Reparented so the box travels with the ship.
		BoxBody.transform.parent = Ship.transform;
		yield return new WaitForSeconds(0.6f);
		App.Mgr.MgrAudio.Play(Ship, "ship_horn");
		TweenPosition.Begin(Ship, 2f, new Vector3(Ship.transform.localPosition.x - 2000f, Ship.transform.localPosition.y));
		TweenPosition.Begin(Box, 1f, new Vector3(Box.transform.localPosition.x, 44.80424f));
		TweenScale.Begin(Rope1, 1f, new Vector3(1f, 1f));
		TweenScale.Begin(Rope2, 1f, new Vector3(1f, 1f));
		yield return new WaitForSeconds(1f);
		TweenRotation.Begin(Rota, 1f, new Quaternion(0f, 0f, -0.1372717f, 0.9905335f));
		yield return new WaitForSeconds(1f);
		Rope3.GetComponent<SpriteAnimation>().Stop(0);
		// Hides IdleBoxes[0..3] on successive runs. On the fifth run all boxes reappear and index
		// 0 is hidden again, so IdleBoxes needs at least four entries.
		if (_BoxIndex == 4) {
			foreach (GameObject go in IdleBoxes) {
				go.SetActive(true);
			}
			_BoxIndex = 0;
		}
		IdleBoxes[_BoxIndex].SetActive(false);
		_BoxIndex++;
		BoxBody.transform.position = _BoxStartPos;
		BoxBody.transform.parent = Box.transform;
		BoxBody.transform.localScale = new Vector3(1f, 1f, 1f);
		// Mirrored while it sails back, then unmirrored on arrival.
		Ship.transform.localScale = new Vector3(-1f, 1f, 1f);
		TweenPosition.Begin(Ship, 2f, new Vector3(Ship.transform.localPosition.x + 2000f, Ship.transform.localPosition.y));
		yield return new WaitForSeconds(2f);
		Ship.transform.localScale = new Vector3(1f, 1f, 1f);
		CanExit();
		_IsAnim = false;
	}

	void Update ()
	{
		// Holds the box upright every frame while the rotator turns.
		Box.transform.rotation = Quaternion.identity;
		if (Vector3.Distance(_TrainCenterPos.position, transform.position) > 1.8f && m_PlotState == State.Wait) {
			_ColliderNum = 0;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "ExpTrain") {
			// Counts overlapping train colliders. Handlers are added only on the first entry and
			// cleared when the last one leaves, so they don't stack.
			if (_ColliderNum == 0) {
				CraneScale();
				UIEventListener.Get(Crane).onPress += OnMyPress;
				UIEventListener.Get(BoxBody).onPress += OnMyPress;
				UIEventListener.Get(Rota).onPress += OnMyPress;
			}
			_ColliderNum++;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.tag == "ExpTrain") {
			_ColliderNum--;
			if (_ColliderNum == 0) {
				TweenScale.Begin(Crane, 1f, new Vector3(1f, 1f));
				UIEventListener.Get(Crane).onPress = null;
				UIEventListener.Get(BoxBody).onPress = null;
				UIEventListener.Get(Rota).onPress = null;
			}
		}
	}

	protected override IEnumerator IE_Exit()
	{
		UIEventListener.Get(Crane).onPress = null;
		UIEventListener.Get(BoxBody).onPress = null;
		UIEventListener.Get(Rota).onPress = null;
		// Returns the base enumerator, so StartCoroutine runs the base exit after the handlers are
		// cleared.
		return base.IE_Exit();
	}
}
