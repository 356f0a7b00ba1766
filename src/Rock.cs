using UnityEngine;

public class Rock : MonoBehaviour
{
	public Transform m_Target;

	Transform _Tranform;
	float _XOffset;

	void Start ()
	{
		_Tranform = transform;
		_XOffset = _Tranform.position.x - m_Target.position.x;
	}

	void FixedUpdate ()
	{
		_Tranform.position = new Vector3(m_Target.position.x + _XOffset, _Tranform.position.y);
		_Tranform.localRotation = m_Target.localRotation;
	}
}
