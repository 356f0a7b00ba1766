/*
 * Moves this camera smoothly toward a scaled, offset target each physics step and keeps it inside
 * a rectangle. Start narrows the horizontal limits by how much wider the screen is than the
 * default resolution, so later clamping uses the adjusted limits.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Vector2 m_MaxXAndY;
    public Vector2 m_MinXAndY;
    public Transform m_Target;

    private Transform _Transform;

    public Vector2 m_DefaultResolution = new Vector2(1024, 768);
    public float m_XSmooth = 1.0f;
    public float m_YSmooth = 1.0f;
    public float m_TargetScale = 1.0f;
    public Vector2 m_TargetOffset = Vector2.zero;

    void Awake()
    {
        _Transform = this.transform;
    }

    void Start()
    {
        // Example: a 16:9 screen has aspect 1.778 and the default is 1024/768 = 1.333, so each
        // limit moves inward by 0.444 * 400 ≈ 178; a narrower screen widens the limits instead.
        m_MaxXAndY.x -= (camera.aspect - m_DefaultResolution.x / m_DefaultResolution.y) * 400;
        m_MinXAndY.x += (camera.aspect - m_DefaultResolution.x / m_DefaultResolution.y) * 400;
    }

    void FixedUpdate()
    {
        this.FollowTarget();
    }

    void FollowTarget()
    {
        float targetX = (m_Target.localPosition.x + this.m_TargetOffset.x) * this.m_TargetScale;
        float targetY = (m_Target.localPosition.y + this.m_TargetOffset.y) * this.m_TargetScale;
   
        // In FixedUpdate, deltaTime is the fixed step, so with step 0.02 and smooth 1 the camera
        // covers 2% of the remaining gap per step.
        float changedX = Mathf.Lerp(_Transform.localPosition.x, targetX, Time.deltaTime * this.m_XSmooth);
        float changedY = Mathf.Lerp(_Transform.localPosition.y, targetY, Time.deltaTime * this.m_YSmooth);
        // Max is checked before min, so if the limits ever cross, the min limit wins.
        if (changedX > m_MaxXAndY.x)
        {
            changedX = m_MaxXAndY.x;
        }
        if (changedX < m_MinXAndY.x)
        {
            changedX = m_MinXAndY.x;
        }
        if (changedY > m_MaxXAndY.y)
        {
            changedY = m_MaxXAndY.y;
        }
        if (changedY < m_MinXAndY.y)
        {
            changedY = m_MinXAndY.y;
        }
        _Transform.localPosition = new Vector3(changedX, changedY, _Transform.localPosition.z);   
    }
}
