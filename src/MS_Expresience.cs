/*
 * Sets up and runs the experience scene. On enable it puts the background under the main camera
 * and hides every page but the first. It also spawns the train matching the selected design scene
 * and points the camera at the train's head. After loading it starts the background music. For
 * some export types it then waits 3 s and, if the selected scene is locked, shows an unlock view
 * and takes control from the train until the view's callback gives it back. Each frame it swaps
 * active pages as the head crosses page bounds. The train atlas is appended before base level
 * loading.
 */
using UnityEngine;

public class MS_Expresience : MgrScene
{
	public GameObject Prefab_BG;
	public string m_BackgroundAudio;
	public GameObject[] m_Pages;
	public int m_CurrentPage;
	public GameObject m_TrainRoot;
	public CameraFollow m_Camera;
	public Complete m_Complete;

	[HideInInspector]
	public ExpTrain m_ExpTrain;
	private Transform m_ExpTrainTransform;

	private void OnEnable()
	{
		InitBG ();
		InitPage ();
		InitTrain ();
	}
	
	void Start ()
	{
		if (App.Mgr.MgrLoading != null) {
			App.Mgr.MgrLoading.Event_LoadingEnd += delegate() {
				App.Mgr.MgrAudio.Play(gameObject, m_BackgroundAudio, true, 0.7f);
				switch (App.Mgr._ExportType) {
				case ExportType.GoogleFree:
				case ExportType.AmazonFree:
				case ExportType.HuaWeiFree:
				case ExportType.ApplePay:
					App.Mgr.MgrTool.YieldMethod(delegate() {
						// Checks the unlock flag indexed by the selected experience scene.
						if (!App.Mgr.MgrData.m_ExpUnlock[(int)App.Mgr.MgrData.m_SelectExperienceScene]) {
							App.Mgr.MgrPrefab.CreateUnlockView(m_Camera.gameObject, delegate() {
								m_ExpTrain.m_State = ExpTrain.State.InPlayerControl;
								m_ExpTrain.m_DriveState = ExpTrain.DriveState.Inertia;
							});
							// Set right after the view is created, so the train coasts to a stop
							// while the view is up. The callback restores player control from
							// Inertia.
							m_ExpTrain.m_State = ExpTrain.State.LostControl;
						}
					}, 3f);
					break;
				case ExportType.GooglePaid:
				case ExportType.AmazonPaid:
					break;
				}
			};
		}
		else {
			App.Mgr.MgrAudio.Play(gameObject, m_BackgroundAudio, true, 0.7f);
		}
	}

	void InitPage()
	{
		// Starts at 1 so page 0 stays active.
		for (int i = 1; i < m_Pages.Length; i++) {
			m_Pages[i].SetActive(false);
		}
	}

	void InitBG()
	{
		GameObject go = Instantiate(Prefab_BG) as GameObject;
		go.transform.parent = Camera.main.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}

	void InitTrain()
	{
		string tempTrain = string.Empty;
		switch (App.Mgr.MgrData.m_SelestDesignScene) {
		case Type_DesignScene.D_Car:
			tempTrain = "Car Train";
			break;
		case Type_DesignScene.D_Circus:
			tempTrain = "Circus Train";
			break;
		case Type_DesignScene.D_Farm:
			tempTrain = "Farm Train";
			break;
		case Type_DesignScene.D_Mineral:
			tempTrain = "Mineral Train";
			break;
		case Type_DesignScene.D_Passenger:
			tempTrain = "Passenger Train";
			break;
		case Type_DesignScene.D_Zoo:
			tempTrain = "Zoo Train";
			break;
		}
		// The design scene picks the prefab name; if no case matches, the name stays empty.
		Object train = App.Mgr.MgrResource.Load(tempTrain, ResourceRoot.TrainRoot);
		GameObject go = Instantiate(train) as GameObject;
		go.transform.parent = m_TrainRoot.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = 0.5f * Vector3.one;
		m_ExpTrain = go.GetComponent<ExpTrain>();
		// With bundles enabled, coaches are built through the atlas-init event that ExpTrain
		// subscribes to instead.
		if (!App.Mgr.EnableBundle) {
			m_ExpTrain.InitCoach();
		}
		m_Camera.m_Target = m_ExpTrain.m_Parts.m_Head.transform;
		m_ExpTrainTransform = m_ExpTrain.m_Parts.m_Head.transform;
	}

	void Update ()
	{
		PageListener();
	}

	void PageListener()
	{
		// Compares half the head's local x with the current page's x plus 1024. At most two
		// neighbouring pages stay active. From page 1 with pages 0 and 1 shown, crossing page 1's
		// bound hides 0 and shows 2.
		if (m_CurrentPage != m_Pages.Length - 1) {
			float xpos = m_ExpTrainTransform.localPosition.x * 0.5f;
			float trange = m_Pages[m_CurrentPage].transform.localPosition.x + 1024f;
			if (xpos > trange) {
				if (m_CurrentPage != 0) {
					m_Pages [m_CurrentPage - 1].SetActive(false);
				}
				m_CurrentPage++;
				m_Pages[m_CurrentPage].SetActive(true);
			}
		}
		// The backward step mirrors this. From page 2 with pages 1 and 2 shown, falling below page
		// 1's bound hides 2, moves back to 1 and shows 0.
		if (m_CurrentPage > 1) {
			float xpos = m_ExpTrainTransform.localPosition.x * 0.5f;
			float trange = m_Pages[m_CurrentPage - 1].transform.localPosition.x + 1024f;
			if (xpos < trange) {
				m_Pages[m_CurrentPage].SetActive(false);
				m_CurrentPage--;
				m_Pages[m_CurrentPage - 1].SetActive(true);
			}
		}
	}

	protected override void OnLevelWasLoaded(int level)
	{
		// The atlas array grows by one, with the train atlas placed last, before base handling
		// uses it.
		UIAtlas[] tempAtlases = m_Atlases;
		m_Atlases = new UIAtlas[tempAtlases.Length + 1];
		for (int i = 0; i < tempAtlases.Length; i++) {
			m_Atlases[i] = tempAtlases[i];
		}
		m_Atlases[tempAtlases.Length] = App.Mgr.MgrData.m_TrainAtlas;
		base.OnLevelWasLoaded(level);
	}
}
