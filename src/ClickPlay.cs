/*
 * Sprite animation that plays forward with m_AudioName on the first press. A later press plays it
 * backward with the back sound only if m_CanBack is set; otherwise further presses do nothing.
 */
using UnityEngine;

public class ClickPlay : SpriteAnimation
{
    public bool m_CanBack;
    public string m_AudioName=string.Empty;
    public string m_AudioBackName = string.Empty;

    private SpriteAnimation _Anim;
    private bool _Forward=true;

    protected override void Start()
    {
        base.Start();
        this.tag = "Prop";
        _Anim = GetComponent<SpriteAnimation>();
        // An empty back sound falls back to the forward sound, so setting only m_AudioName is
        // enough.
        if(m_AudioBackName==string.Empty)
        {
            m_AudioBackName = m_AudioName;
        }
    }

    void OnPress(bool isDown)
    {
        if(isDown)
        {
            if (_Forward)
            {
                _Anim.Play(true);
                App.Mgr.MgrAudio.Play(gameObject, m_AudioName, false);
                _Forward = false;
            }
            else
            {
                // Without m_CanBack, _Forward stays false after the first press and every later
                // press is ignored.
                if (m_CanBack)
                {
                    App.Mgr.MgrAudio.Play(gameObject, m_AudioBackName, false);
                    _Anim.Play(false);
                    _Forward = true;
                }
            }
        }
    }
}
