/*
 * Runs a train selection button. In free and ApplePay builds it shows a lock and a gray tint from
 * m_TrainUnlock. A press plays particles, a sound and a shake. It then stores the chosen design
 * scene, loads "Loading", and clears the press handlers of every TrainButton so only one choice
 * goes through.
 */
using UnityEngine;

public class TrainButton : MonoBehaviour {
	public GameObject m_Train;
	public GameObject m_Lock;
	public ParticleSystem m_Particle;
	public Type_DesignScene m_TrainType;

	void Start()
	{
		UIEventListener.Get(m_Train).onPress += OnPress;
		switch(App.Mgr._ExportType)
		{
		case ExportType.GoogleFree:
		case ExportType.AmazonFree:
		case ExportType.HuaWeiFree:
		case ExportType.ApplePay:
			// m_TrainUnlock is indexed by the enum value, so its order must match
			// Type_DesignScene.
			m_Lock.SetActive(!App.Mgr.MgrData.m_TrainUnlock[(int)m_TrainType]);
			if(!App.Mgr.MgrData.m_TrainUnlock[(int)m_TrainType])
				m_Train.GetComponent<UISprite>().color = Color.gray;
			break;
		case ExportType.GooglePaid:
		case ExportType.AmazonPaid:
		case ExportType.HuaWeiPaid:
			m_Lock.SetActive(false);	
			break;
		}
	}

	void OnPress(GameObject go,bool isDown) {
		if(isDown)
		{
			m_Particle.Play();
			App.Mgr.MgrAudio.Play(this.gameObject,"train-locomotive",false,1);
			App.Mgr.MgrTool.TweenShake(m_Train);
			
			App.Mgr.MgrData.m_SelestDesignScene = m_TrainType;
			// The enum member's name doubles as the level loaded after Loading.
			App.Mgr.MgrData.m_LoadingLevelName = m_TrainType.ToString();
			App.Mgr.MgrScene.LoadLevel("Loading",3);
			
			foreach(var button in FindObjectsOfType<TrainButton>())
			{
				UIEventListener.Get(button.m_Train).onPress = null;
			}
		}
	}

	/// <summary>
	/// Removes the lock and restores the normal white tint.
	/// </summary>
	void DestroyLock()
	{
		Destroy(m_Lock);
		m_Train.GetComponent<UISprite>().color = Color.white;
	}
}
