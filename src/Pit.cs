/*
 * Sprite animation on a patch the train crosses. A tap on it spawns water drops; a drag over it
 * does the same at most every 0.1 s and puts the train into Inertia drive. The animation starts
 * while the train overlaps at speed above 0.3 and stops once the train's first hinge is more than
 * 1.2 away.
 */
using UnityEngine;

public class Pit : SpriteAnimation
{
    public string m_AudioName;
    public DropWater m_DropWater;

    private ExpTrain _ExpTrain;
    private Transform _TrainCenterPos;
    private float _Time;
   
    protected override void Start()
    {
        base.Start();
        // Seeds the drag throttle so the first drag drop waits at least 0.1 s after Start.
        _Time = Time.time;
        this.tag = "Prop";
        _ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
        _TrainCenterPos = _ExpTrain.m_Parts.m_Hinge1.transform;
    }

    #region 滑动水滴
    void OnEnable()
    {
        // Handlers are added on enable and removed on disable, so a disabled pit gets no finger
        // events and is not subscribed twice.
        FingerGestures.OnFingerDown +=this.OnFingerDown;
        FingerGestures.OnFingerMove +=this.OnFingerMove;
    }

    void OnDisable()
    {          
        FingerGestures.OnFingerDown -= this.OnFingerDown;
        FingerGestures.OnFingerMove -= this.OnFingerMove;
    }

    void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        Vector3 posInWorld = Camera.main.ScreenToWorldPoint(fingerPos);
        // A zero-direction ray only tests the point itself, so it hits whatever collider lies
        // under the finger.
        RaycastHit2D hit2d = Physics2D.Raycast(posInWorld, Vector2.zero);
        if (hit2d.collider != null&&hit2d.collider.gameObject==gameObject)
        {
            m_DropWater.Play(posInWorld);
        }
    }
    void OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        // Example: a drag reported every frame at 60 fps still produces at most about 10 drops per
        // second.
        if(Time.time-_Time>0.1f)
        {
            _Time = Time.time;
            Vector3 posInWorld = Camera.main.ScreenToWorldPoint(fingerPos);
            RaycastHit2D hit2d = Physics2D.Raycast(posInWorld, Vector2.zero);
            if (hit2d.collider != null && hit2d.collider.gameObject == gameObject)
            {
                _ExpTrain.m_DriveState = ExpTrain.DriveState.Inertia;
                m_DropWater.Play(posInWorld);
            }
        }    
    }
    #endregion

    void OnTriggerStay2D(Collider2D  other)
    {
        // The m_IsPlaying check avoids restarting an animation that is already running on every
        // overlapping physics step.
        if (other.tag == "ExpTrain"&&!m_IsPlaying && Mathf.Abs(_ExpTrain.m_Speed) > 0.3f)
        {
            this.Play(true);
        }
    }

    protected override void Update()
    {
        base.Update();
        // Checked every frame, so the animation is cut off as soon as the train is far enough
        // away, even mid-play.
        if(Vector3.Distance(_TrainCenterPos.position,transform.position)>1.2f)
        {
            Stop(0);
        }
    }
}
