/*
 * Splash effect for the experience train. While an ExpTrain-tagged object stays in the trigger
 * with speed above 0.3 and the particles are idle, it plays a 0.5 s burst with sound. Play fires
 * the same burst at a given position.
 */
using UnityEngine;

public class DropWater : MonoBehaviour
{
	public string m_AudioName;
	public float m_Delay;

    ParticleSystem _PS;
    ExpTrain _ExpTrain;
	// Use this for initialization
	void Start ()
    {
        tag = "DropWater";
        _PS = particleSystem;
        _ExpTrain = ((MS_Expresience)App.Mgr.MgrScene).m_ExpTrain;
        _PS.renderer.material.renderQueue = 3100;
	}

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "ExpTrain" && _PS.isStopped && Mathf.Abs(_ExpTrain.m_Speed) > 0.3f)
        {
            // Both values scale with speed above 0.3; a speed of 1.3 gives a start speed of 0.75
            // and 35 particles per second.
            _PS.startSpeed = 0.5f + 0.25f * (Mathf.Abs(_ExpTrain.m_Speed) - 0.3f);
            _PS.emissionRate = 5 + 30f * (Mathf.Abs(_ExpTrain.m_Speed) - 0.3f);
			App.Mgr.MgrAudio.Play(gameObject, m_AudioName).time = m_Delay;

            _PS.Play();
            App.Mgr.MgrTool.YieldMethod(() =>
            {
                _PS.Stop();
            }, 0.5f);
        }
    }

	public void Play(Vector3 pos)
	{
		transform.position = pos;
		_PS.Play();
		
		App.Mgr.MgrAudio.Play(gameObject, m_AudioName).time = m_Delay;
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            _PS.Stop();
        }, 0.5f);
	}
}
