/*
 * Prop that, on the first press, plays a snowball sound at half volume, shows its body, middle and
 * head parts and hides its own sprite; later presses do nothing.
 */
using UnityEngine;

public class SnowPeople : MonoBehaviour {

	public GameObject m_Body;
    public GameObject m_Mid;
    public GameObject m_Head;
    private bool _CanPlay=true;

	void Start()
    {
        this.tag = "Prop";
	}

    void OnPress(bool isDown)
    {
        if(isDown)
        {
            if(_CanPlay)
            {
                _CanPlay = false;
                App.Mgr.MgrAudio.Play(gameObject, "snowball_hit", false).volume = 0.5f;
                m_Body.SetActive(true);
                m_Head.SetActive(true);
                m_Mid.SetActive(true);
                // Only the sprite is disabled, so the object stays active and keeps receiving
                // presses, which _CanPlay ignores.
                this.GetComponent<UISprite>().enabled = false;
            }
        }
    }
}
