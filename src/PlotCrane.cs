/*
 * Crane that the player operates while the train is near. Train contacts are counted, and the
 * first contact starts a ping-pong scale and hooks press handlers on the box and both arms. A
 * press while the plot waits enters it; a press or box click inside the plot runs the next of four
 * 1.5 s animation steps. Each step calls CanExit and advances the cycle.
 */
using UnityEngine;
using System.Collections;

public class PlotCrane : Plot
{
    public GameObject Box;
    public GameObject CraneUp;
    public GameObject CraneD;
    public GameObject Hinger;

    private UISprite _BoxSprite;
    private bool _IsAniming;
    /// <summary>
    /// Counts overlapping train colliders so a train with several colliders arms the crane once and
    /// disarms it only when the last one leaves.
    /// </summary>
    private int _ColliderNum;
    private ExpTrain _ExpTrain;
    private Transform _TrainCenterPos;
    /// <summary>
    /// Next step: 1 lowers the box and tilts the arm, 2 slides the hinge to x 37, 3 raises the box
    /// and levels the arm, 4 slides the hinge back to x 300.
    /// </summary>
    private int _AnimState=1;

    protected override void Start()
    {
        base.Start();
        _BoxSprite = Box.GetComponent<UISprite>();
        // A box click goes straight to PlayAnim, which does nothing unless the plot is already
        // active.
        UIEventListener.Get(Box).onClick += (GameObject go) => { PlayAnim(); };
        _ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
        _TrainCenterPos = _ExpTrain.m_Parts.m_Hinge1.transform;
    }

    #region 缩放
    void OnMyPress(GameObject go, bool isDown)
    {
        if (isDown)
        {
            if (m_PlotState == State.Wait)
            {
                Enter(null);
                // Entering replaces the ping-pong pulse with a steady scale of 0.4.
                TweenScale.Begin(gameObject, 1f, new Vector3(0.4f, 0.4f));
            }
            else if(m_PlotState == State.InPlot)
            {
                PlayAnim();
            }
        }
    }
    void CraneScale()
    {
        TweenScale ts = GetComponent<TweenScale>();
        if (ts == null)
        {
            ts=gameObject.AddComponent<TweenScale>();
        }
        ts.from = new Vector3(0.4f, 0.4f);
        ts.to=new Vector3(0.5f, 0.5f);
        ts.style = UITweener.Style.PingPong;
        ts.ResetToBeginning();
        ts.PlayForward();
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "ExpTrain")
        {
            // Handlers are added only on the first contact, so later contacts of the same train do
            // not add duplicates.
            if(_ColliderNum==0)
            {
                CraneScale();
                UIEventListener.Get(Box).onPress += OnMyPress;
                UIEventListener.Get(CraneUp).onPress += OnMyPress;
                UIEventListener.Get(CraneD).onPress += OnMyPress;
            }
            _ColliderNum++;
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "ExpTrain")
        {
            _ColliderNum--;
            if (_ColliderNum == 0)
            {
                TweenScale.Begin(gameObject, 1f, new Vector3(0.4f, 0.4f));
                // Assigning null removes every press handler on these objects, not only OnMyPress.
                UIEventListener.Get(Box).onPress = null;
                UIEventListener.Get(CraneUp).onPress = null;
                UIEventListener.Get(CraneD).onPress = null;
            }
        }
    }
    #endregion

    public void PlayAnim()
    {
        // A press during a running step is ignored, so steps never overlap.
        if (_IsAniming)
        {
            return;
        }
        if (m_PlotState != State.InPlot)
        {
            return;
        }
        StartCoroutine(IE_PlayAnim());
    }
    IEnumerator IE_PlayAnim()
    {
        _IsAniming = true;
        App.Mgr.MgrAudio.Play(gameObject, "crane_forest", false);
        switch (_AnimState)
        {
            case 1:
                // iTween calls SetBoxHeight by name with each value, shrinking the box sprite from
                // 600 to 450 pixels over 1.5 s.
                iTween.ValueTo(gameObject, iTween.Hash("from", 600, "to", 450, "time", 1.5f, "onupdate", "SetBoxHeight"));
                TweenRotation.Begin(CraneUp, 1.5f, new Quaternion(0f, 0f, 0.117884f, 0.9930274f));
                break;
            case 2:
                TweenPosition.Begin(Hinger, 1.5f,new Vector3(37,Hinger.transform.localPosition.y));
                break;
            case 3:
                iTween.ValueTo(gameObject, iTween.Hash("from", 450, "to", 600, "time", 1.5f, "onupdate", "SetBoxHeight"));
                TweenRotation.Begin(CraneUp, 1.5f, Quaternion.identity);
                break;
            case 4:
                TweenPosition.Begin(Hinger, 1.5f, new Vector3(300, Hinger.transform.localPosition.y));
                break;
        }
        // The wait matches the 1.5 s tweens, so the next step starts only after this one ends.
        yield return new WaitForSeconds(1.5f);
        CanExit();
        // Cycles 1 → 2 → 3 → 4 → 1: reaching 5 wraps to 1.
        _AnimState += 1;
        if (_AnimState == 5)
        {
            _AnimState = 1;
        }
        _IsAniming = false;
    }

    /// <summary>
    /// Has no yield, so the handlers are cleared as soon as IE_Exit is called.
    /// </summary>
    protected override IEnumerator IE_Exit()
    {
        UIEventListener.Get(Box).onPress = null;
        UIEventListener.Get(CraneUp).onPress = null;
        UIEventListener.Get(CraneD).onPress = null;
        return base.IE_Exit();
    }

    void SetBoxHeight(int height)
    {
        _BoxSprite.height = height;
    }

    void Update()
    {
        // When the train's first hinge is more than 1.8 away while the plot waits, the contact
        // count is reset to 0, so the next train contact counts as a first contact again.
        if (Vector3.Distance(_TrainCenterPos.position, transform.position) > 1.8f)
        {
            if (m_PlotState == State.Wait)
            {
                _ColliderNum = 0;
            }
        }
    }
}
