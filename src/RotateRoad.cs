/*
 * While on, tilts a road segment as the train's right end passes it. The road's rotation z moves
 * from the start value at the pivot to the end value 2 units further on, and a loop sound plays
 * only while the train moves inside that span. TurnOff freezes the tilt and makes the road a
 * trigger; TurnOn reverses both.
 */
using UnityEngine;

public class RotateRoad : MonoBehaviour {

    public UnityEngine.Transform m_Road;
    /// <summary>
    /// The start pose is a 30 degree tilt and the end pose about 10.9 degrees.
    /// </summary>
    public Quaternion _StartQua= new Quaternion(0f, 0f, 0.258819f, 0.9238796f);
    public Quaternion _EndQua = new Quaternion(0f, 0f, 0.09497707f, 0.9954795f);
  
    private float _Distance;
    private Transform _Transform;
    private ExpTrain _ExpTrain;
    private Transform _ExpTrainTra;
    private AudioSource _Audio;
    private bool _TurnOn=true;

    void Start()
    {
        _Transform = transform;
        _ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
        _ExpTrainTra = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.m_RightPos;
        // The loop is created and stopped at once so Update can restart and stop the same source.
        _Audio = App.Mgr.MgrAudio.Play(gameObject, "track_change", true);
        _Audio.Stop();
    }
    void Update()
    {
        if(_TurnOn)
        {
            // Distance of the train's right point, less 0.1, past this pivot; only 0 to 2
            // interpolates.
            _Distance = _ExpTrainTra.position.x - 0.1f - _Transform.position.x;
            if (_Distance > 0 && _Distance < 2)
            {              
                // Example: distance 1 gives temp = 0.5 * (0.2588 - 0.0950) = 0.0819 and z =
                // 0.1769; at distance 2, z reaches the end value. w is kept at 1.
                float temp = _Distance * 0.5f * (_StartQua.z - _EndQua.z);
                m_Road.localRotation = new Quaternion(0, 0, _StartQua.z - temp, 1);
                // The sound follows train motion, so a train stopped on the span is silent.
                if (Mathf.Abs(_ExpTrain.m_Speed) > 0.1f)
                {
                    if (!_Audio.isPlaying)
                    {
                        _Audio.Play();
                    }
                }
                else
                {
                    _Audio.Stop();
                }
            }
            else if (_Distance > 2)
            {
                m_Road.localRotation = _EndQua;
                if (_Audio.isPlaying)
                {
                    _Audio.Stop();
                }
            }
            else if (_Distance < 0)
            {
                if (_Audio.isPlaying)
                {
                    _Audio.Stop();
                }
            }
        }
    }
    public void TurnOff()
    {
        _TurnOn = false;
        // As a trigger, the road no longer collides with the train.
        m_Road.collider2D.isTrigger = true;
    }
    public void TurnOn()
    {
        _TurnOn = true;
        m_Road.collider2D.isTrigger = false;
    }
}
