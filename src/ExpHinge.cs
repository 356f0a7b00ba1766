/*
 * Each frame, places this object halfway between two targets and gives it the rotation halfway
 * between theirs, like a joint between two cars.
 */
using UnityEngine;

public class ExpHinge : MonoBehaviour {

    public Transform m_FrontTar;
    public Transform m_BackTar;

    private Transform _Transform;
    private Vector3 _TempVec;
    private Quaternion _TempQua;

	void Start () {
        _Transform = this.transform;
        _TempVec = Vector3.zero;
        _TempQua = Quaternion.identity;
	}
	
	void Update ()
    {
        // A 0.5 blend gives the rotation midway between the front and back targets.
        _TempQua = Quaternion.Lerp(m_FrontTar.rotation, m_BackTar.rotation, 0.5f);
        _Transform.rotation = _TempQua;
        _TempVec.x = (m_FrontTar.position.x + m_BackTar.position.x) * 0.5f;
        _TempVec.y =  (m_FrontTar.position.y + m_BackTar.position.y) * 0.5f;
        // z is never written to _TempVec, so the joint always sits at world z 0.
        _Transform.position = _TempVec;
	}
}
