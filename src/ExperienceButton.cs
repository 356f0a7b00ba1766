/*
 * Runs a selection button for one experience scene, setting itself up once atlases are ready or at
 * once when bundles are off. It starts its sprite animation and fades in. In free and ApplePay
 * builds it tints itself gray and shows a lock when m_ExpUnlock marks the experience as locked.
 * Pressing it stores the chosen scene, loads "Loading", and strips the press handler from every
 * ExperienceButton so only one choice goes through.
 */
using UnityEngine;

public class ExperienceButton : MonoBehaviour {
	public GameObject m_Button;
	public GameObject m_Point;
	public GameObject m_Lock;

	public Type_ExperienceScene m_Experence;

	void Start()
	{
		// The collider stays off until Init enables it 0.8 s later, so presses made before the
		// button has appeared are ignored.
		m_Button.collider2D.enabled = false;
		UIEventListener.Get(m_Button).onPress += OnPress;
		m_Lock.SetActive(true);
		// The lock is active but fully transparent so TweenAlpha can fade it in later.
		m_Lock.GetComponent<UISprite>().alpha = 0;
		if(App.Mgr.EnableBundle)
		{
			App.Mgr.MgrScene.Event_InitAtlas+=delegate() {
				Init();
			};
		}
		else
		{
			Init();
		}
	}

	void Init()
	{
		SpriteAnimation anim = m_Button.GetComponent<SpriteAnimation>();
		anim.Play(true);
		App.Mgr.MgrTool.YieldMethod(()=>{
						TweenAlpha.Begin(m_Button,0.2f,1);
					},anim.m_Delay-0.2f);
		switch(App.Mgr._ExportType)
		{
		case ExportType.GoogleFree:
		case ExportType.AmazonFree:
		case ExportType.HuaWeiFree:
		case ExportType.ApplePay:
			if(!App.Mgr.MgrData.m_ExpUnlock[(int)m_Experence])
				m_Button.GetComponent<UISprite>().color = Color.gray;
			App.Mgr.MgrTool.YieldMethod(()=>{
								if(!App.Mgr.MgrData.m_ExpUnlock[(int)m_Experence])
									TweenAlpha.Begin(m_Lock,0.3f,1);
								m_Button.collider2D.enabled = true;
							},0.8f);
			break;
		case ExportType.GooglePaid:
		case ExportType.AmazonPaid:
		case ExportType.HuaWeiPaid:
			if(m_Lock)
				m_Lock.SetActive(false);
			m_Button.collider2D.enabled = true;
			break;
		}
		// Runs for every export type after the switch. It fades in the lock for a locked
		// experience in any build except GooglePaid, and it enables the collider.
		App.Mgr.MgrTool.YieldMethod(()=>{
							if(App.Mgr._ExportType != ExportType.GooglePaid && !App.Mgr.MgrData.m_ExpUnlock[(int)m_Experence])
								TweenAlpha.Begin(m_Lock,0.3f,1);
							m_Button.collider2D.enabled = true;
						},0.8f);
	}

	void OnPress(GameObject go,bool isDown)
	{
		if(isDown)
		{
			App.Mgr.MgrAudio.Play(this.gameObject,"press_train",false,1);
			App.Mgr.MgrTool.YieldMethod(()=>{
				m_Point.GetComponent<UISprite>().spriteName = "圆盘2";
				m_Button.transform.localPosition = new Vector3(m_Button.transform.localPosition.x,m_Button.transform.localPosition.y-10);
			},0.15f);

			App.Mgr.MgrData.m_SelectExperienceScene = m_Experence;
			// The enum member's name doubles as the level name that the Loading scene loads next.
			App.Mgr.MgrData.m_LoadingLevelName = m_Experence.ToString();
			App.Mgr.MgrScene.LoadLevel("Loading",1);
			
			foreach(var button in FindObjectsOfType<ExperienceButton>())
			{
				UIEventListener.Get(button.m_Button).onPress = null;
			}
		}
	}

	/// <summary>
	/// Removes the lock and restores the normal white tint.
	/// </summary>
	void DestroyLock()
	{
		Destroy(m_Lock);
		m_Button.GetComponent<UISprite>().color = Color.white;
	}
}
