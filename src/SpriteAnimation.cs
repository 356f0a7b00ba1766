/*
 * Plays a flipbook on the attached UISprite by cycling its spriteName through atlas sprites whose
 * names start with m_Prefix. RebuildSpriteList gathers and sorts those names and sizes
 * m_FixedDeltas, Play resets the index and timer, and Update steps one frame, forward or backward,
 * when the current frame's timing elapses. At the end of the list, m_LastFrameType decides whether
 * the sprite is hidden or reset to frame 0, and m_Loop decides whether playback continues.
 * Visibility is handled through the sprite's alpha.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UISprite))]
[AddComponentMenu("Norvalia/SpriteAnimation")]

public class SpriteAnimation : MonoBehaviour
{
    public enum LastFrameType
    {
        Null,//无任何操作
        Empty,//基础动画为空
        FirstFrame,//初始状态
    }

    public string m_Prefix = string.Empty;	//名字的前缀    
    public bool m_Loop = true;
    public bool m_AutoPlay = true;
    public bool m_StartHide = false;
    public float m_Delay = 0f;
    public bool m_PixelPerfect = false;        //播放的时候是否要调用MakePixelPerfect()
    public LastFrameType m_LastFrameType;
    public int m_StartFrame = 0;
    public float m_DefaultDelta = 0.1f;        //帧率
    public float[] m_FixedDeltas;


    /// <summary>
    /// Changing the prefix rebuilds the frame list at once; assigning the same value does nothing.
    /// </summary>
    public string m_NamePrefix
    {
        get
        {
            return m_Prefix;
        }
        set
        {
            if (m_Prefix != value)
            {
                m_Prefix = value;
                RebuildSpriteList();
            }
        }
    }


    public bool m_IsPlaying
    {
        get { return _Active; }
    }

    public bool m_IsHide
    {
        get
        {
            if (_Sprite.alpha == 0f)
                return true;
            else
                return false;
        }
    }


    protected List<string> _SpriteNames = new List<string>();
    protected bool _Active;
    protected int _Index;
    protected UISprite _Sprite;
    private float _TempDelta;
    private bool _IsForward = true;

    protected virtual void Start()
    {
        RebuildSpriteList();
        // Empty and FirstFrame mean one pass only, so looping is cleared and playback ends after
        // the last frame.
        if (m_LastFrameType == LastFrameType.Empty || m_LastFrameType == LastFrameType.FirstFrame)
            m_Loop = false;

        if (m_StartHide)
            Disappear();

        if (m_AutoPlay)
            Play();
    }

    protected virtual void Update()
    {
        // A list with one frame or none never animates.
        if (!_Active || _SpriteNames.Count <= 1)
            return;

        _TempDelta += Time.deltaTime;

        // Each frame waits for its own entry in m_FixedDeltas, and the timer resets to zero, so
        // any overshoot is dropped.
        if (m_FixedDeltas.Length > 1 && (_TempDelta > m_FixedDeltas[_Index]))
        {
            _TempDelta = 0f;

            if (_IsForward)
            {
                if (++_Index >= _SpriteNames.Count)
                {
                    if (m_LastFrameType == LastFrameType.Empty)
                        Disappear();
                    else if (m_LastFrameType == LastFrameType.FirstFrame)
                        Stop();

                    // Forward play restarts at m_StartFrame, reverse play below at the last frame;
                    // playback continues only when looping.
                    _Index = m_StartFrame;
                    _Active = m_Loop;
                }
            }
            else
            {
                if (--_Index < 0)
                {
                    if (m_LastFrameType == LastFrameType.Empty)
                        Disappear();
                    else if (m_LastFrameType == LastFrameType.FirstFrame)
                        Stop();

                    _Index = _SpriteNames.Count - 1;
                    _Active = m_Loop;
                }
            }

            // Once a non-looping pass ends, the sprite is left as is, so it keeps the last frame
            // shown or whatever Stop set.
            if (_Active)
            {
                _Sprite.spriteName = _SpriteNames[_Index];

                if (m_PixelPerfect)
                    _Sprite.MakePixelPerfect();

            }
        }

    }

    public void RebuildSpriteList()
    {
        if (_Sprite == null)
            _Sprite = GetComponent<UISprite>();

        _SpriteNames.Clear();

        if (_Sprite != null && _Sprite.atlas != null)
        {
            List<UISpriteData> sprites = _Sprite.atlas.spriteList;

            for (int i = 0, imax = sprites.Count; i < imax; ++i)
            {
                UISpriteData sprite = sprites[i];
                // An empty prefix takes every sprite in the atlas.
                if (string.IsNullOrEmpty(m_Prefix) || sprite.name.StartsWith(m_Prefix))
                    _SpriteNames.Add(sprite.name);
            }

            // Frames play in the string order of their names, so frame10 comes before frame2.
            _SpriteNames.Sort();
        }

        // Timings are generated when fewer are set than there are frames.
        if (m_FixedDeltas.Length < _SpriteNames.Count)
            FixDeltas();
    }

    /// <summary>
    /// Overwrites every timing, including ones set by hand: with three set and five frames, all
    /// five become m_DefaultDelta.
    /// </summary>
    public void FixDeltas()
    {
        m_FixedDeltas = new float[_SpriteNames.Count];

        for (int i = 0; i < _SpriteNames.Count; i++)
            m_FixedDeltas[i] = m_DefaultDelta;
    }

    public void Play(bool isForward = true)
    {
        _IsForward = isForward;
        RebuildSpriteList();
        Invoke("Appear", m_Delay);
        _Active = true;

        _TempDelta = 0;
        // Starting the timer at minus the delay holds the first frame until the sprite appears:
        // with a 0.5 delay and 0.1 timings, the first step comes after about 0.6 seconds.
        _TempDelta -= m_Delay;

        // Reverse play starts from the last frame only when the index is 0; otherwise it resumes
        // from the current frame.
        if (_IsForward == false)
        {
            if (_Index == 0)
                _Index = _SpriteNames.Count - 1;
        }
        else
        {
            _Index = m_StartFrame;
        }
        _Sprite.spriteName = _SpriteNames[_Index];
    }

    public void Pause()
    {
        _Active = false;
    }

    public void EndPause()
    {
        _Active = true;
    }

    public void Disappear()
    {
        _Sprite.alpha = 0;
    }

    public void Appear()
    {
        _Sprite.alpha = 255;
    }

    /// <summary>
    /// Unlike the parameterless Stop, this one also makes the sprite visible and applies
    /// pixel-perfect sizing.
    /// </summary>
    public void Stop(int frame)
    {
        _Active = false;
        _Index = frame;

        _Sprite.spriteName = _SpriteNames[_Index];
        Appear();

        if (m_PixelPerfect)
            _Sprite.MakePixelPerfect();
    }

    public void Stop()
    {
        _Active = false;
        _Index = 0;

        _Sprite.spriteName = _SpriteNames[_Index];
    }
}
