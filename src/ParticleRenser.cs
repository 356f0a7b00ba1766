/*
 * Applies a configured render queue to one particle renderer's material at Start.
 */
using UnityEngine;

public class ParticleRenser : MonoBehaviour 
{
	public ParticleSystemRenderer m_RQ;
	public int m_RenderQueue;

	void Start() 
	{
		m_RQ.material.renderQueue = m_RenderQueue;
	}
}
