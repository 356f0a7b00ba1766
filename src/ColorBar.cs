/*
 * Fireworks trigger: when an ExpTrain-tagged object enters and the particles are idle, it plays a
 * sound picked once at Start and runs the particles for 3 s.
 */
using UnityEngine;

public class ColorBar : MonoBehaviour
{
    public ParticleSystem m_PS;

    string _AudioName = "fireworks_";

    void Start()
    {
        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < pss.Length; i++)
        {
            pss[i].renderer.material.renderQueue = 4000;
            pss[i].startSpeed = 2f;
        }
        // Integer Random.Range excludes 4, so the suffix is 1, 2 or 3.
        _AudioName = _AudioName + Random.Range(1, 4);
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "ExpTrain" && m_PS.isStopped)
        {
            App.Mgr.MgrAudio.Play(gameObject, _AudioName);
            m_PS.Play();

            App.Mgr.MgrTool.YieldMethod(() =>
             {
                m_PS.Stop();
             }, 3f);
        }
    }
}
