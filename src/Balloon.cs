/*
 * Makes a tappable prop drift at random around its starting local position. On the first press it
 * plays a pop sound, hides its child, switches its sprite animation to a one-shot break sequence
 * and destroys itself one second later.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Balloon : SpriteAnimation
{
	public GameObject Child;
	public string ActionName;

	private int Offset = 100;
	private Vector3 _StartPos;

	protected override void Start()
	{
		base.Start();
		tag = "Prop";
		_StartPos = transform.localPosition;
		// Random.Range with int arguments excludes the upper bound, so each drift target lies from
		// -100 to 99 units from the start on both axes. The two-argument Vector3 sets z to 0.
		App.Mgr.MgrTool.RandomMethod(gameObject, () => {
			TweenPosition.Begin(gameObject, 3.0f, new Vector3(_StartPos.x + Random.Range(-Offset, Offset), _StartPos.y + Random.Range(-Offset, Offset)));
		}, 3.0f, 3.0f);
		UIEventListener.Get(gameObject).onPress += OnMyPress;
	}

	void OnMyPress(GameObject go, bool isDown)
	{
		if (isDown) {
			App.Mgr.MgrAudio.Play(gameObject, "ballon_break", false, 1.0f);
			Child.gameObject.SetActive(false);

			m_NamePrefix = ActionName;
			m_Loop = false;
			m_LastFrameType = LastFrameType.Empty;
			Play(true);
			// Clearing the handler keeps further presses from restarting the break during the
			// second before destruction.
			UIEventListener.Get(gameObject).onPress = null;
			Destroy(gameObject, 1.0f);
		}
	}
}
