/*
 * Follows m_Target at a fixed x offset each physics step, copying its local rotation while keeping
 * its own y.
 */
using UnityEngine;

public class Rock : MonoBehaviour
{
	public Transform m_Target;

	Transform _Transform;
	float _XOffset;

	void Start ()
	{
		_Transform = transform;
		_XOffset = _Transform.position.x - m_Target.position.x;
	}

	void FixedUpdate ()
	{
		_Transform.position = new Vector3(m_Target.position.x + _XOffset, _Transform.position.y);
		_Transform.localRotation = m_Target.localRotation;
	}
}
