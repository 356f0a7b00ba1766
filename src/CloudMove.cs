/*
 * Drifts its object along its local right axis at a speed randomly chosen between m_MinSpeed and
 * m_MaxSpeed, wrapping it back across a band m_MoveWidth wide.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/CloudMove")]
public class CloudMove : MonoBehaviour
{
    public int m_MoveWidth = 4096;
    public float m_MinSpeed = 0.01f;
    public float m_MaxSpeed = 0.05f;
    private float _Speed;

    private Transform _Transform;
    // Use this for initialization
    void Start()
    {
        _Speed = Random.Range(m_MinSpeed, m_MaxSpeed);
        _Transform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        _Transform.Translate(Vector3.right * Time.deltaTime * _Speed);
        if (_Transform.localPosition.x > m_MoveWidth * 0.5f)
        {
            // With width 4096, passing x = 2048 moves it to x = -2048, keeps y, zeroes z, and
            // picks a new speed.
            _Transform.localPosition = new Vector3(m_MoveWidth * (-0.5f), _Transform.localPosition.y);
            _Speed = Random.Range(m_MinSpeed, m_MaxSpeed);
        }
    }

}
