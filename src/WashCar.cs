/*
 * Car wash the train passes through. While the train overlaps it and the front animation is idle,
 * it starts both brush animations and the washing loop and slows the train to 0.3 of its speed.
 * Whenever the train's first hinge is over 1.5 away, it stops all of that, restores the rate and
 * resets both sprites.
 */
using UnityEngine;

public class WashCar : MonoBehaviour
{
    public SpriteAnimation Front;
    public SpriteAnimation Back;

    private ExpTrain _ExpTrain;
    private Transform _TrainCenterPos;
    private UISprite _Front;
    private UISprite _Back;
    private AudioSource _Audio;

    void Start()
    {
        Front.Pause();
        Back.Pause();
        _ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
        _TrainCenterPos = _ExpTrain.m_Parts.m_Hinge1.transform;
        _Front = Front.GetComponent<UISprite>();
        _Back = Back.GetComponent<UISprite>();
        // The loop is created and stopped at once so the trigger can restart it later.
        _Audio = App.Mgr.MgrAudio.Play(gameObject, "car_washing_loop", true);
        _Audio.Stop();
    }
    void OnTriggerStay2D(Collider2D other)
    {
        // Checking Front only: while the front animation plays, further overlap steps do nothing.
        if (other.tag == "ExpTrain"&& !Front.m_IsPlaying)
        {
            if (!_Audio.isPlaying)
            {
                _Audio.Play();
            }
            _ExpTrain.m_SpeedRate = 0.3f;
            Front.Play(true);
            Back.Play(true);
        }
    }
    void Update()
    {
        // Runs every frame while the train is far, so the speed rate is forced back to 1 and the
        // sprite names are reset each frame.
        if (Vector3.Distance(_TrainCenterPos.position, transform.position) > 1.5f)
        {
            if (_Audio.isPlaying)
            {
                _Audio.Stop();
            }
            _ExpTrain.m_SpeedRate = 1;
            if (Front.m_IsPlaying)
            {
                Front.Stop();
            }
            if (Back.m_IsPlaying)
            {
                Back.Stop();
            }
            _Front.spriteName = "Default_Front";
            _Back.spriteName = "Default_Back";
        }
    }
}
