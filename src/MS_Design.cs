/*
 * Scene manager for train design. It publishes the train atlas and registers a Complete callback
 * that stores the three chosen coach IDs, locks the coaches and bag, and loads SelectExperience
 * through the Loading scene. For four export types it shows an unlock view 1.5 s after loading
 * ends, if the selected design scene is still locked.
 */
using UnityEngine;

public class MS_Design : MgrScene
{
	public DesignTrain m_DesignTrain;


	public Bag m_Bag;


	public Complete m_Complete;


	public UIAtlas m_TrainAtlas;

	void Start()
	{
        App.Mgr.MgrData.m_TrainAtlas = m_TrainAtlas;


		m_Complete.Init(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                App.Mgr.MgrData.CoachList[i] = m_DesignTrain.m_CoachPoses[i].m_Coach.m_ID;
            }
            m_DesignTrain.EndSelect();
            m_Bag.EndSelect();

            App.Mgr.MgrData.m_LoadingLevelName = "SelectExperience";
            App.Mgr.MgrScene.LoadLevel("Loading", 0.0f);
		}, 1f, false);
        
		if (App.Mgr.MgrLoading != null)
        {
			if(App.Mgr._ExportType == ExportType.GoogleFree
			   || App.Mgr._ExportType == ExportType.AmazonFree
			   || App.Mgr._ExportType == ExportType.HuaWeiFree
				|| App.Mgr._ExportType == ExportType.ApplePay)
			{
				App.Mgr.MgrLoading.Event_LoadingEnd += () =>
				{
					App.Mgr.MgrTool.YieldMethod(() =>
				                                    {
						if (!App.Mgr.MgrData.m_TrainUnlock[(int)App.Mgr.MgrData.m_SelestDesignScene])
						{
								App.Mgr.MgrPrefab.CreateUnlockView(null);
						}
					}, 1.5f);
				};
			}
		}
    }
}
