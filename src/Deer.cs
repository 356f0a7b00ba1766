/*
 * Each press alternates the deer's sprite animation between Play(true) and Play(false), playing
 * the elk sound every time. _IsForward records which call comes next.
 */
using UnityEngine;

public class Deer : MonoBehaviour
{
	private SpriteAnimation _Anim;

	private bool _IsForward = true;

	void Start()
	{
		tag = "Prop";
		_Anim = GetComponent<SpriteAnimation>();
	}

	void OnPress(bool isDown)
	{
		if (isDown) {
			if (_IsForward) {
				_Anim.Play(true);
				App.Mgr.MgrAudio.Play(gameObject, "touch_elk", false, 1.0f);
				_IsForward = false;
			}
			else {
				App.Mgr.MgrAudio.Play(gameObject, "touch_elk", false, 1.0f);
				_Anim.Play(false);
				_IsForward = true;
			}
		}
	}
}
