/*
 * Holds shared game data that lives on the App prefab: scene selections, the level to load next
 * and unlock flags. The nested indexers read and write each unlock id in PlayerPrefs, and a few
 * ids always read as unlocked.
 */
using UnityEngine;

public class MgrData : MonoBehaviour {
	
	public HWMessage _HWMessage;
	
	public int[] CoachList;
	
	public Type_DesignScene m_SelestDesignScene;
	public Type_ExperienceScene m_SelectExperienceScene;
	
	public UIAtlas m_TrainAtlas;
	// loading load level name
	public string m_LoadingLevelName;
	
	public TrainUnlock m_TrainUnlock;
	public ExpUnlock m_ExpUnlock;
	
	public MgrData()
	{	
		CoachList = new int[3];
		m_TrainUnlock = new TrainUnlock();
		m_ExpUnlock = new ExpUnlock();
		_HWMessage = new HWMessage();
	}
	
	public void HWSignIn(string signin)
	{
		_HWMessage.SignIn = signin;
	}
	
    public void HWUserName(string userName){
		PlayerPrefs.SetString("HWUserName",userName);
		_HWMessage.UserName = userName;
		
	}
	
	public class TrainUnlock{
		public TrainUnlock(){
		}
		
		public bool this[int id]{
			get{
				// Ids 2 and 3 always read as unlocked; the setter still writes their keys.
				if(id == 2|| id == 3)
				{
					return true;
				}
				// The key is the prefix plus the id, so id 5 reads TrainUnlock5. A missing key
				// defaults to 0 and reads as locked.
				return PlayerPrefs.GetInt("TrainUnlock" + id ,0) == 1 ? true : false;
			}
			set{
				if(value)
					PlayerPrefs.SetInt("TrainUnlock" + id ,1);
				else
					PlayerPrefs.SetInt("TrainUnlock" + id ,0);
			}
			
		}
	}
	
	public class ExpUnlock{
		
		public ExpUnlock()
		{
			
		}
		
		public bool this[int id]
		{
			get
			{
				// Here ids 2 and 4 are the ones that are always unlocked, stored under ExpUnlock
				// plus the id.
				if(id == 2 || id ==4)
				{
					return true;
				}
				
				return PlayerPrefs.GetInt("ExpUnlock" + id,0) == 1 ? true :false;
			}
			set
			{
				if(value)
					PlayerPrefs.SetInt("ExpUnlock" + id,1);
				else
					PlayerPrefs.SetInt("ExpUnlock" + id,0);
			}
		}
	}
}
