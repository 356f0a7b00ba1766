/*
 * Pans the design scene sideways with parallax. A drag moves the train by the full delta and the
 * near, middle and far backgrounds by 0.8, 0.6 and 0.3 of it. All four are then clamped, so the
 * near layer stays within ±0.8 of the maximum offset.
 */
using UnityEngine;

public class DragBG : MonoBehaviour
{
    public Transform m_BG_Far;
    public Transform m_BG_Middle;
    public Transform m_BG_Near;
    private Transform _DesignTrain;


    private Vector3 _TempPos;

	private float _MaxOffset;

	/// <summary>
	/// Converts screen pixels to units of a 768-high reference; on a 1536-pixel-high screen it is
	/// 0.5.
	/// </summary>
	private float MoveRatio = 768f / Screen.height;
    
	void Start()
    {
        _TempPos = Vector3.zero;

        _DesignTrain = ((MS_Design)App.Mgr.MgrScene).m_DesignTrain.transform;

        // Half the collider width, minus half the screen width in reference units, minus 5.
        _MaxOffset = (collider2D as BoxCollider2D).size.x * 0.5f - Screen.width * MoveRatio * 0.5f - 5;

        // Starts the view with a 200-pixel leftward pan.
        OnDrag(new Vector2(-200, 0));
    }
    

    void OnDrag(Vector2 delta)
    {
        delta *= MoveRatio;

        _TempPos.x = _DesignTrain.localPosition.x + delta.x * 1f;
        _TempPos.y = _DesignTrain.localPosition.y;
        _DesignTrain.localPosition = _TempPos;

        _TempPos.x = m_BG_Near.localPosition.x + delta.x * 0.8f;
        _TempPos.y = m_BG_Near.localPosition.y;
        m_BG_Near.localPosition = _TempPos;

        _TempPos.x = m_BG_Middle.localPosition.x + delta.x * 0.6f;
        _TempPos.y = m_BG_Middle.localPosition.y;
        m_BG_Middle.localPosition = _TempPos;

        _TempPos.x = m_BG_Far.localPosition.x + delta.x * 0.3f;
        _TempPos.y = m_BG_Far.localPosition.y;
        m_BG_Far.localPosition = _TempPos;
		
        // Only the near layer is tested. Every layer is then snapped to its own fraction of the
        // limit, which keeps the parallax ratios intact.
        if (m_BG_Near.localPosition.x > _MaxOffset * 0.8f)
        {
            _DesignTrain.localPosition = new Vector3(_MaxOffset * 1f, _DesignTrain.localPosition.y);
            m_BG_Near.localPosition = new Vector3(_MaxOffset * 0.8f, m_BG_Near.localPosition.y);
            m_BG_Middle.localPosition = new Vector3(_MaxOffset * 0.6f, m_BG_Middle.localPosition.y);
            m_BG_Far.localPosition = new Vector3(_MaxOffset * 0.3f, m_BG_Far.localPosition.y);
        }
        else if (m_BG_Near.localPosition.x < -_MaxOffset * 0.8f)
        {
            _DesignTrain.localPosition = new Vector3(-_MaxOffset * 1f, _DesignTrain.localPosition.y);
            m_BG_Near.localPosition = new Vector3(-_MaxOffset * 0.8f, m_BG_Near.localPosition.y);
            m_BG_Middle.localPosition = new Vector3(-_MaxOffset * 0.6f, m_BG_Middle.localPosition.y);
            m_BG_Far.localPosition = new Vector3(-_MaxOffset * 0.3f, m_BG_Far.localPosition.y);
        }
    }

}
