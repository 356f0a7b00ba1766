/*
 * Ties a box to a PlotPlane during a plot. A press on a loaded box unloads it and stops the plane
 * 0.1 s later. A trigger contact from a loaded box asks the plane to load the other object, and
 * marks that object's box as on board once loading calls back.
 */
using UnityEngine;

public class AirportBox : MonoBehaviour 
{
    public PlotPlane m_Plane;

    public enum State
    {
        InPlane,
        InGround,
    }
    public State m_State = State.InGround;

    void OnEnable()
    {
        // The box is held kinematic for 0.1 s after enabling; the delayed callback then sets layer
        // 11 and hands the body back to physics.
        rigidbody2D.isKinematic = true;
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            gameObject.layer = 11;
            rigidbody2D.isKinematic = false;
        }, 0.1f);
    }

    void OnPress(bool isDown)
    {	
        if (isDown 
            && m_State == State.InPlane
		    && m_Plane.m_PlotState == Plot.State.InPlot)
        {
            m_State = State.InGround;

            m_Plane.UnloadingBox();


            App.Mgr.MgrTool.YieldMethod(() =>
            {
                m_Plane.Stop();
            }, 0.1f);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (m_Plane.m_PlotState == Plot.State.InPlot
            && m_State == State.InPlane
            && collider2D.isTrigger)
        {
            m_Plane.LoadingBox(other.gameObject, () =>
            {
                other.gameObject.GetComponent<AirportBox>().m_State = State.InPlane;
            });
        }

    }
}
