/*
 * Tags itself as a prop and, on each press, alternates between playing its sprite animation
 * forward with one sound and backward with another, starting forward.
 */
using UnityEngine;

public class Chair : MonoBehaviour
{
    private SpriteAnimation _Anim;
    private bool _IsForward = true;

	void Start()
    {
        this.tag = "Prop";
        _Anim = GetComponent<SpriteAnimation>();
	}

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            // _IsForward selects the direction of the next press, not the current one, so the
            // press after a forward play always plays backward.
            if (_IsForward)
            {
                _Anim.Play(true);
                App.Mgr.MgrAudio.Play(gameObject, "chair_wood", false);
                _IsForward = false;
            }
            else
            {
                App.Mgr.MgrAudio.Play(gameObject, "chair_open", false);
                _Anim.Play(false);
                _IsForward = true;
            }
        }
    }
}
