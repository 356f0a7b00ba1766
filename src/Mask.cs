/*
 * Eases this transform each LateUpdate toward the target's local position plus offset, times
 * scale. It then clamps the result into the box from m_MinXAndY to m_MaxXAndY.
 */
using UnityEngine;

public class Mask : MonoBehaviour {
	
	public Vector2 m_DefaultResolution = new Vector2(1024, 768);

	public Vector2 m_MaxXAndY;
	public Vector2 m_MinXAndY;
	
	public Transform m_Target;
	public float m_TargetScale=1;
	public Vector2 m_TargetOffset = Vector2.zero;

	private float m_XSmooth = 1;
	private float m_YSmooth = 1;
	
	private Transform _Transform;
	
	void Awake()
	{
		_Transform = transform;
	}

	void LateUpdate () {
		FollowTarget ();
	}
	
	void FollowTarget () {
		float x =(m_Target.localPosition.x + m_TargetOffset.x)*m_TargetScale;
		float y =(m_Target.localPosition.y + m_TargetOffset.y)*m_TargetScale;
		
		// The Lerp factor is deltaTime times smooth; with smooth 1 at 60 fps, each frame covers
		// about a sixtieth of the remaining gap.
		x = Mathf.Lerp (_Transform.localPosition.x , x , Time.deltaTime * m_XSmooth);
		y = Mathf.Lerp (_Transform.localPosition.y , y , Time.deltaTime * m_YSmooth);

		// Clamping happens after smoothing, so the position stays inside the box. If a minimum
		// exceeds its maximum, the minimum wins because it is checked last.
		if(x > m_MaxXAndY.x){
			x = m_MaxXAndY.x;
		}
		if(x < m_MinXAndY.x){
			x = m_MinXAndY.x;
		}
		if(y > m_MaxXAndY.y){
			y = m_MaxXAndY.y;
		}
		if(y < m_MinXAndY.y){
			y = m_MinXAndY.y;
		}
		
		_Transform.localPosition = new Vector3(x,y,_Transform.localPosition.z);
	}
}
