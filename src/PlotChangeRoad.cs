/*
 * Track switch that the train reaches at its sign. On the sign trigger the plot is entered, and
 * its callback arms the pole (scale tween, collider, drag handler). The player then turns the road
 * by rotating the pole while the finger is over it, or by swiping near it. Both paths change
 * m_RoadState, animate pole and road, and call CanExit. IE_Exit then enables or disables the
 * branch colliders and the RotateRoad for the chosen side, and turns the sign green. The reset
 * trigger re-arms the sign for the next pass.
 */
using UnityEngine;
using System.Collections;

public class PlotChangeRoad : Plot
{
    public enum RoadState
    {
        Right,
        Left,
    }
    /// <summary>
    /// Current switch side; the pole rests at 135 degrees for Right and 225 degrees for Left, and
    /// the road is level for Right or tilted about 13 degrees for Left.
    /// </summary>
    public RoadState m_RoadState;
    public GameObject m_Base;
    public GameObject m_Pole;
    public GameObject m_Road;
    public GameObject m_Sign;
    public GameObject m_Reset;
    public RotateRoad m_RotateRoad;


    private TweenScale _TweenScale;
    private Animator _SignAnimator;
    private Transform m_PoleTra;
    /// <summary>
    /// True only while a drag is over the pole; it switches OnFingerDragMove between direct
    /// rotation and swipe detection.
    /// </summary>
    private bool _CanRot;

    protected override void Start()
    {
        base.Start();

        _SignAnimator = m_Sign.GetComponent<Animator>();
       
        _TweenScale = m_Pole.GetComponent<TweenScale>();
        // The pole stays inert until the train reaches the sign and the plot is entered.
        _TweenScale.enabled = false;
        m_Pole.collider2D.enabled = false;
        m_PoleTra = m_Pole.transform;

        UIEventListener.Get(m_Pole).onDragOver += (GameObject go)=>
        {
            _CanRot = true;
        };
        // On release, the pole snaps by angle: from Right it switches to Left only if dragged past
        // 180 degrees, from Left only if dragged below 180; otherwise it snaps back to its current
        // side.
        UIEventListener.Get(m_Pole).onDragOut+=(GameObject go)=>
        {
            _CanRot = false;
            switch (m_RoadState)
            {
                case RoadState.Right:
                    if (m_PoleTra.localRotation.eulerAngles.z > 180)
                    {
                        m_RoadState = RoadState.Left;
                        // These rotations are 225 degrees (pole) and about 13.4 degrees (road),
                        // the Left resting poses.
                        TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, -0.3826834f));
                        TweenRotation.Begin(m_Road, 1f, new Quaternion(0, 0, 0.1166707f, 0.9931707f));
                        App.Mgr.MgrAudio.Play(m_Road, "track_change", false);
                    }
                    else
                    {
                        TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, 0.3826835f));
                    }
                    break;
                case RoadState.Left:
                    if (m_PoleTra.localRotation.eulerAngles.z < 180)
                    {
                        m_RoadState = RoadState.Right;
                        TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, 0.3826835f));
                        TweenRotation.Begin(m_Road, 1f, new Quaternion(0, 0, 0, 1));
                        App.Mgr.MgrAudio.Play(m_Road, "track_change", false);
                    }
                    else
                    {
                        TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, -0.3826835f));
                    }
                    break;
            }
            // CanExit is called even when the pole snaps back unchanged, so releasing the pole
            // always lets the plot finish.
            _TweenScale.enabled = false;
            CanExit();
        };
        Collider2DListener.Get(m_Sign).TriggerEnter2DListener+=(GameObject go,Collider2D other)=>
        {
            if (other.tag == "ExpTrain")
            {             
                // The callback runs when Enter accepts the plot; the drag handler added here is
                // removed in IE_Exit.
                Enter(() =>
                {
                    _TweenScale.enabled = true;
                    m_Pole.collider2D.enabled = true;
                    FingerGestures.OnFingerDragMove += this.OnFingerDragMove;
                });
                // Disabling the sign stops later train contacts from entering the plot again until
                // the reset trigger re-enables it.
                m_Sign.collider2D.enabled = false;
            }
        };
        Collider2DListener.Get(m_Reset).TriggerEnter2DListener+=(GameObject go,Collider2D other)=>
        {
            if (other.tag == "ExpTrain")
            {
                m_Sign.collider2D.enabled = true;
                _SignAnimator.Play("Red");
            }
        };
    }
    void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        // Only the first finger steers the pole.
        if (fingerIndex == 0)
        {               
            Vector3 posInWorld = Camera.main.ScreenToWorldPoint(fingerPos);
            float distanceFromPole=Vector2.Distance(posInWorld, m_PoleTra.position);
            // Angle is measured from straight up, so only touches within 0.5 units of the pole and
            // within 45 degrees of vertical above it count.
            float angleFromPole=Vector2.Angle(posInWorld - m_PoleTra.position, Vector2.up);
            if (_CanRot)
            {
                if (distanceFromPole < 0.5f && angleFromPole < 45)
                {
                    if (posInWorld.x > m_PoleTra.position.x)
                    {
                        // Right of the pole maps to 180 - angle and left to 180 + angle. Example:
                        // 30 degrees to the right gives 150, which the release logic reads as
                        // below 180 (Right).
                        m_PoleTra.localRotation = Quaternion.Euler(0, 0, 180 - angleFromPole);
                    }
                    else
                    {
                        m_PoleTra.localRotation = Quaternion.Euler(0, 0, 180 + angleFromPole);
                    }
                }
            }
            else
            {
                if (distanceFromPole < 0.5f && angleFromPole < 45)
                {
                    // A swipe needs more than 30 units horizontally, must not go down by 10 or
                    // more, and must point toward the other side; a swipe toward the current side
                    // does nothing.
                    if (delta.x > 30 && delta.y > -10 && m_RoadState==RoadState.Left)
                    {
                        m_RoadState = RoadState.Right;
                        TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, 0.3826835f));
                        TweenRotation.Begin(m_Road, 1f, new Quaternion(0, 0, 0, 1));
                        App.Mgr.MgrAudio.Play(m_Road, "track_change", false);
                        _TweenScale.enabled = false;
                        CanExit();
                    }
                    else if (delta.x < -30 && delta.y > -10 && m_RoadState==RoadState.Right)
                    {
                        m_RoadState = RoadState.Left;
                        TweenRotation.Begin(m_Pole, 0.15f, new Quaternion(0, 0, 0.9238796f, -0.3826834f));
                        TweenRotation.Begin(m_Road, 1f, new Quaternion(0, 0, 0.1166707f, 0.9931707f));
                        App.Mgr.MgrAudio.Play(m_Road, "track_change", false);
                        _TweenScale.enabled = false;
                        CanExit();
                    }
                }
            }
        }
    }

    /// <summary>
    /// IE_Exit has no yield, so this whole body runs as soon as it is called, before the base
    /// coroutine is returned.
    /// </summary>
    protected override IEnumerator IE_Exit()
    {
        m_Pole.collider2D.enabled = false;
        switch (m_RoadState)
        {
            case RoadState.Right:
                // Sprite depths are set per side, so the pole and base are drawn at 41/42 for
                // Right and 60/61 for Left.
                m_Base.GetComponent<UISprite>().depth = 42;
                m_Pole.GetComponent<UISprite>().depth = 41;
                // Right disables every active collider under the road's parent, including the
                // road's own, so the train cannot use that branch.
                Collider2D[] rightcols=m_Road.transform.parent.GetComponentsInChildren<Collider2D>();
                foreach (Collider2D c in rightcols)
                {
                    c.enabled = false;
                }
                if (m_RotateRoad != null)
                {
                    m_RotateRoad.TurnOff();
                }
                break;
            case RoadState.Left:
                m_Base.GetComponent<UISprite>().depth = 61;
                m_Pole.GetComponent<UISprite>().depth = 60;
                Collider2D[] leftcols = m_Road.transform.parent.GetComponentsInChildren<Collider2D>();
                foreach (Collider2D c in leftcols)
                {
                    c.enabled = true;
                }
                if (m_RotateRoad != null)
                {
                    m_RotateRoad.TurnOn();
                }
                break;
        }
       
        FingerGestures.OnFingerDragMove -= this.OnFingerDragMove;
        // After 2 s the sign turns green and plays a looping beep, which is stopped 2.8 s later,
        // 4.8 s after exit.
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            _SignAnimator.Play("Green");
            AudioSource audio = App.Mgr.MgrAudio.Play(m_Sign, "bleeps_loop", true);
            App.Mgr.MgrTool.YieldMethod(() =>
            {
                audio.Stop();
            }, 2.8f);
        }, 2f);
        return base.IE_Exit();
    }
}
