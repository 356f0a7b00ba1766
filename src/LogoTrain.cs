/*
 * Drives the logo train's head Rigidbody2D leftward at m_Speed on every physics step. Stop eases
 * the speed to zero, makes the head kinematic and plays the particle effect. EndStop runs 3.8 s
 * after Stop, restarts the train, and loads "Title" 3 s after that. LogoWheel reads m_Speed to
 * spin the wheels.
 */
using UnityEngine;

public class LogoTrain : MonoBehaviour {
	[System.Serializable]
	public class TrainParts {
		public GameObject m_Head;
		public GameObject m_Coach0;
		public GameObject m_Coach1;
		public GameObject m_Coach2;
		public GameObject m_Hinge0;
		public GameObject m_Hinge1;
		public GameObject m_Hinge2;
	}

	public TrainParts m_Parts;
	public ParticleSystem m_Particle;

	public float m_Speed;
	public SpriteAnimation m_Anim;

	private Rigidbody2D _HeadRigidbody2D;
	private bool _IsStop;

	void Start(){
		_HeadRigidbody2D = m_Parts.m_Head.rigidbody2D;
		m_Speed = -0.7f;
	}

	void FixedUpdate () {
		DriveTrainBySystem();
	}

	void DriveTrainBySystem () {
		if (_IsStop) {
			// Changes speed by at most 1 unit per second, so from -0.7 it reaches 0 after 0.7 s.
			m_Speed = Mathf.MoveTowards(m_Speed,0,Time.fixedDeltaTime);
			if(m_Speed == 0)
			{
				m_Parts.m_Head.rigidbody2D.isKinematic = true;
				if(m_Particle == null)
					return;
				if(!m_Particle.isPlaying)
					m_Particle.Play();
			}
		}
		// Adds 20% of the vertical velocity to the horizontal speed. For example, speed -0.7 with
		// a y velocity of -1 gives an x velocity of -0.9.
		_HeadRigidbody2D.velocity = new Vector2(m_Speed + _HeadRigidbody2D.velocity.y*0.2f,_HeadRigidbody2D.velocity.y);
	}

	public void Stop()
	{
		_IsStop = true;
		App.Mgr.MgrTool.YieldMethod(()=>{
						m_Anim.Play(true);
					},0.3f);
		App.Mgr.MgrTool.YieldMethod(()=>{
						EndStop();
					},3.8f);
	}

	public void EndStop()
	{
		// Every restart step, including the later level load, depends on m_Particle being
		// assigned.
		if(m_Particle)
		{
			m_Particle.Stop();
			m_Anim.Stop(0);
			_IsStop = false;
			m_Speed = -0.6f;
			m_Parts.m_Head.rigidbody2D.isKinematic = false;
			App.Mgr.MgrTool.YieldMethod(()=>{
							// Loads Title only if the particle object still exists when the 3 s
							// delay ends.
							if(m_Particle)
							{
								Application.LoadLevelAsync("Title");
							}
						},3);
		}
	}
}
