/*
 * Controls the logo scene. It keeps itself, the collider and the UI root alive while "Title"
 * loads. It stops the logo train when the train enters the m_StopPos1 trigger. It is torn down by
 * LogoDestory, which the title scene calls once set up.
 */
using UnityEngine;

public class MS_Logo : MonoBehaviour {

	public GameObject m_LogoTrain;
	public GameObject m_Camera;
	public GameObject m_StopPos1;
	public GameObject m_Logo;
	public GameObject m_Colider;
	public GameObject m_UIRoot;

	void Start () {
		DontDestroyOnLoad(m_Colider);
		DontDestroyOnLoad(m_UIRoot);
		DontDestroyOnLoad(gameObject);
		Collider2DListener.Get(m_StopPos1).TriggerEnter2DListener += OnStop;
		// Starts the logo sound 0.65 s into its clip.
		App.Mgr.MgrAudio.Play(this.gameObject,"logo_sfx1",false,1f).time = 0.65f;
	}
	
	void OnStop(GameObject go,Collider2D other)
	{
		m_LogoTrain.GetComponent<LogoTrain>().Stop();
		// Disabling the trigger makes Stop run only once.
		go.collider2D.enabled = false;
	}
	
	/// <summary>
	/// Lets a click jump straight to Title; the collider is disabled so the load is requested only
	/// once.
	/// </summary>
	void OnClick()
	{
		Application.LoadLevelAsync("Title");
		collider2D.enabled = false;
	}

	public void LogoDestory()
	{
		Destroy(m_Colider);
		Destroy(m_UIRoot);
		Destroy(gameObject);
	}
}
