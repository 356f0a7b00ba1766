/*
 * Passes PSRQ to the scene train's InitParticle on each re-enable; the first OnEnable runs before
 * Start, so the train is still null and the call is skipped.
 */
using UnityEngine;

public class CPSL:MonoBehaviour
{
    public int PSRQ;

    private ExpTrain train;

    void Start()
    {
        train = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
    }

    void OnEnable()
    {
        if (train != null)
        {
            train.InitParticle(PSRQ);
        }
    }
}
