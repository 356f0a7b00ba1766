/*
 * Sets up the title scene, waiting for the atlas event when bundles are enabled. Init starts the
 * ad button, the music and the three parallax layers. It wires the Play button to load SelectTrain
 * through the Loading scene. It then plays the Chinese or English title sequence according to the
 * system language. Last, it destroys the persistent logo objects carried over from the logo scene.
 */
using UnityEngine;

public class MS_Title : MgrScene {
	public GameObject m_Train;
	public GameObject m_Far;
	public GameObject m_Mid;
	public GameObject m_Ner;
	public GameObject m_Title1;
	public GameObject m_Play;
	public GameObject[] m_Builder;
	public GameObject m_UIRoot;
	public ParticleSystem m_Particle;
	public GameObject m_TitleWord;
	public GameObject m_TitleTrain;
	public GameObject m_TitleBuilder;
	public GameObject m_TitleEn;
	public GameObject m_TitleCn;

	void Start()
	{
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
		FindObjectOfType<AdButton>().gameObject.SendMessage("Init");
		App.Mgr.MgrAudio.Play(this.gameObject,"index_loop",true,1);
		// Queue 3002 draws the particles after objects in Unity's default transparent queue of
		// 3000.
		m_Particle.renderer.material.renderQueue = 3002;
		BgMove();
		UIEventListener.Get(m_Play).onPress+=delegate(GameObject go, bool isDown) {
			if(isDown)
			{
				App.Mgr.MgrAudio.Play(m_Play,"train-whistle",false,1);
				m_Play.GetComponent<Animator>().CrossFade("Press",0.1f);
				App.Mgr.MgrData.m_LoadingLevelName = "SelectTrain";
				App.Mgr.MgrScene.LoadLevel("Loading",2);
				// Clearing the handler after the first press keeps a second press from loading the
				// level again.
				UIEventListener.Get(m_Play).onPress = null;
			}
		};
		if(Application.systemLanguage == SystemLanguage.Chinese)
		{
			m_TitleCn.SetActive(true);
			m_TitleEn.SetActive(false);
			App.Mgr.MgrTool.YieldMethod(()=>{
							// The null checks skip the animations if these objects were destroyed
							// during the 1 s delay.
							if(m_TitleWord)
							{
								m_TitleWord.GetComponent<Animator>().Play("Word");
								m_Play.GetComponent<Animator>().Play("Appear");
								App.Mgr.MgrTool.YieldMethod(()=>{
												m_TitleTrain.GetComponent<Animator>().Play("Word");
												App.Mgr.MgrTool.YieldMethod(()=>{
													m_TitleBuilder.GetComponent<Animator>().Play("Word");
												},0.3f);
											},0.3f);
							}
						},1);
		}
		else
		{
			m_TitleCn.SetActive(false);
			m_TitleEn.SetActive(true);
			App.Mgr.MgrTool.YieldMethod(()=>{
							if(m_Title1)
							{
								m_Title1.GetComponent<Animator>().Play("Appear");
								m_Play.GetComponent<Animator>().Play("Appear");
								App.Mgr.MgrTool.YieldMethod(()=>{
									BuilderAppear(0);
								},0.3f);
							}
						},1);
		}
		MS_Logo logo = FindObjectOfType<MS_Logo>();
		if(logo!=null)
			logo.LogoDestory();
	}

	void BgMove()
	{
		// Far, middle and near layers get speeds 0.1, 0.3 and 0.5, which produces the parallax
		// effect.
		m_Far.BroadcastMessage("BeginMove",0.1f);
		m_Mid.BroadcastMessage("BeginMove",0.3f);
		m_Ner.BroadcastMessage("BeginMove",0.5f);
	}
	
	/// <summary>
	/// Shows the builders one at a time, 0.2 s apart, by rescheduling itself with from incremented.
	/// With three builders they appear 0.2, 0.4 and 0.6 s after the first call, and the recursion
	/// stops when from equals Length.
	/// </summary>
	void BuilderAppear(int from)
	{
		if(from == m_Builder.Length)
			return;
		App.Mgr.MgrTool.YieldMethod(()=>{
							m_Builder[from].SetActive(true);
							BuilderAppear(++from);
						},0.2f);
	}
}
