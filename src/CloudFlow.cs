/*
 * Drifts a cloud sideways at a random speed, subtracting a share of the train's speed while the
 * camera sits strictly between its limits. When the cloud passes either edge of a band m_MoveWidth
 * wide, it wraps to the opposite edge with a new speed.
 */
using UnityEngine;

public class CloudFlow : MonoBehaviour 
{
    private float _Speed;
    private Transform _Transform;
    private ExpTrain _ExpTrain;
    private CameraFollow _CameraFollow;

    public int m_MoveWidth = 4096;
    void Start()
    {
        // Speed is chosen in the range 0.01 to 0.05 per second and chosen again on every wrap.
        _Speed = Random.Range(0.01f, 0.05f);
        _Transform = this.transform;
        _ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
        _CameraFollow = (App.Mgr.MgrScene as MS_Expresience).m_Camera;

    }
    void FixedUpdate()
    {
        if (_ExpTrain != null)
        {
            // Parallax applies only while the camera is strictly inside its limits; at a limit the
            // cloud keeps only its own drift, so it does not slide while the camera stands still.
            if (_CameraFollow.transform.localPosition.x < _CameraFollow.m_MaxXAndY.x
                && _CameraFollow.transform.localPosition.x > _CameraFollow.m_MinXAndY.x)
            {
                // Example: with speed 0.03 and train speed 0.5, the rate is 0.03 - 0.15 = -0.12,
                // so the cloud moves left.
                _Transform.Translate(Vector3.right * Time.deltaTime * (_Speed - _ExpTrain.m_Speed * 0.3f));
            }
            else
            {
                _Transform.Translate(Vector3.right * Time.deltaTime * _Speed);
            }
        }
        // With the default width 4096 the cloud wraps at x = ±2048; the new position has z set to
        // 0.
        if (_Transform.localPosition.x > m_MoveWidth * 0.5f)
        {
            _Speed = Random.Range(0.01f, 0.05f);
            _Transform.localPosition = new Vector3(m_MoveWidth * -0.5f, _Transform.localPosition.y);
        }
        else if (_Transform.localPosition.x < m_MoveWidth * -0.5f)
        {
            _Speed = Random.Range(0.01f, 0.05f);
            _Transform.localPosition = new Vector3(m_MoveWidth * 0.5f, _Transform.localPosition.y);
        }
    }
}
