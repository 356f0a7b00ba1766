/*
 * Scrolls background pages opposite to the experience train's speed, scaled by m_MoveRatio. Pages
 * move only while the camera is strictly inside its horizontal limits. Pages wrap between -6144
 * and 6144. It requires the current scene manager to be MS_Expresience.
 */
using UnityEngine;

public class Shadows : MonoBehaviour {
	public Transform[] m_Pages;
	private Transform _StartPos;
	public float m_MoveRatio = 0.5f;
	private ExpTrain _ExpTrain;
	private CameraFollow _CameraFollow;

	void Start(){
		_ExpTrain = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain;
		_CameraFollow = (App.Mgr.MgrScene as MS_Expresience).m_Camera;
	}
	
	void LateUpdate () {

		if(this._CameraFollow.transform.localPosition.x<this._CameraFollow.m_MaxXAndY.x)
		{
			if(this._CameraFollow.transform.localPosition.x>this._CameraFollow.m_MinXAndY.x)
			{
				for(int i=0;i<this.m_Pages.Length;i++)
				{
					// Wrapping also resets the page's y to 0.
					if(m_Pages[i].localPosition.x<-6144)
					{
						m_Pages[i].localPosition = new Vector3(6144f,0f);
					}

					if(m_Pages[i].localPosition.x>6144)
					{
						m_Pages[i].localPosition = new Vector3(-6144f,0f);
					}

					// With train speed 2 and ratio 0.5, pages move left at 1 unit per second.
					m_Pages[i].Translate(Vector3.right*Time.deltaTime*(-_ExpTrain.m_Speed*m_MoveRatio));
				}
			}
		}
	}
}
