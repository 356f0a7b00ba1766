/*
 * Moves its 2D rigidbody's centre of mass to m_GCenter at start.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class SetGCenter : MonoBehaviour
{
	public Vector2 m_GCenter;

	void Start ()
	{
		rigidbody2D.centerOfMass = m_GCenter;
	}
}
