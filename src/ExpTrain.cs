/*
 * Drives a 2D train by pushing its head rigidbody with a force that comes from touch input. Touch
 * events pick a drive state: a finger to the right of the first hinge's screen position drives
 * forward, and a finger to its left reverses or brakes. FixedUpdate turns that state into force or
 * into direct velocity on each physics step. LateUpdate then sets smoke emission, smoke drift and
 * engine pitch from the resulting speed. Nothing runs until loading ends, which also starts the
 * looping engine sound. Stop, EndStop and Arrived switch the train between player, lost and system
 * control.
 */
using System;
using UnityEngine;

public class ExpTrain : MonoBehaviour
{
	/// <summary>
	/// Selects which branch of DriveTrain runs; only InPlayerControl reacts to touches.
	/// </summary>
	public State m_State = State.InPlayerControl;
	public UnityEngine.ParticleSystem[] m_Smokes;
	public UnityEngine.ParticleSystem[] m_FireStars;
	public UnityEngine.ParticleSystem m_DownSmoke;
	public GameObject[] m_CoachPrefabs;
	public TrainParts m_Parts;
	public Transform m_RightPos;
	
	[HideInInspector]
	public float m_SpeedRate = 1.0f;
	[HideInInspector]
	public float m_Speed;
	[HideInInspector]
	public float m_Force;
	[HideInInspector]
	public float m_MaxForce;
	[HideInInspector]
	public DriveState m_DriveState = DriveState.Inertia;
	
	private Rigidbody2D _HeadRigidbody2D;
	/// <summary>
	/// Rate per second at which force decays toward zero. Each mode sets its own rate: 50000 after
	/// driving forward, 300000 while braking, 8000000 after Stop and 100000 after EndStop.
	/// </summary>
	private int _SubSpeed = 200000;
	private float _ResponseTempTime;
	/// <summary>
	/// First hinge; the screen x of its position splits touches into right (forward) and left (back
	/// or brake).
	/// </summary>
	private Transform _TouchCompare;
	/// <summary>
	/// Horizontal spacing from the head to the last coach at rest. BackTrain stops reversing once
	/// this spacing has shrunk by 10 or more.
	/// </summary>
	private float _BodyDistance;
	private bool _LoadingReady;
	private AudioSource _DriveAudio;

	private void Start()
	{
		_HeadRigidbody2D = m_Parts.m_Head.rigidbody2D;
		_TouchCompare = m_Parts.m_Hinge0.transform;
		_BodyDistance = m_Parts.m_Head.transform.localPosition.x - m_Parts.m_Coach2.transform.localPosition.x;
		InitParticle();
		// Coaches are built when atlases are initialised. MS_Expresience calls InitCoach directly
		// instead when bundles are disabled.
		App.Mgr.MgrScene.Event_InitAtlas += InitCoach;
		// Without a loading manager the train is ready at once. Otherwise input, physics and audio
		// wait for the loading-end event.
		if (App.Mgr.MgrLoading)
		{
			App.Mgr.MgrLoading.Event_LoadingEnd += delegate() {
				_LoadingReady = true;
				_DriveAudio = App.Mgr.MgrAudio.Play(gameObject, "train_loop", true, 0.5f);
			};
		}
		else
		{
			_LoadingReady = true;
			_DriveAudio = App.Mgr.MgrAudio.Play(gameObject, "train_loop", true, 0.5f);
		}
	}
	
	public void InitBodyDistance()
	{
		_BodyDistance = m_Parts.m_Head.transform.localPosition.x - m_Parts.m_Coach2.transform.localPosition.x;
	}
	
	public void InitCoach()
	{
		// Each CoachList entry indexes m_CoachPrefabs. For example, CoachList {2,0,1} gives the
		// first coach prefab 2. The list needs at least three entries, each within the array.
		m_Parts.m_Coach0.Init(m_CoachPrefabs[App.Mgr.MgrData.CoachList[0]]);
		m_Parts.m_Coach1.Init(m_CoachPrefabs[App.Mgr.MgrData.CoachList[1]]);
		m_Parts.m_Coach2.Init(m_CoachPrefabs[App.Mgr.MgrData.CoachList[2]]);
	}

	/// <summary>
	/// Sparks and down smoke get a render queue one above the puff smoke, so they draw over it.
	/// With the default, smoke is at 3004 and sparks at 3005.
	/// </summary>
	public void InitParticle(int smokeNum = 3004)
	{
		foreach (ParticleSystem particle in m_FireStars)
		{
			particle.renderer.material.renderQueue = smokeNum + 1;
		}
		foreach (ParticleSystem particle in m_Smokes)
		{
			particle.renderer.material.renderQueue = smokeNum;
		}
		m_DownSmoke.renderer.material.renderQueue = smokeNum + 1;
	}

	private void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so a disabled train ignores the static gesture
		// events.
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
		FingerGestures.OnFingerDragMove += OnFingerMove;
	}

	private void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
		FingerGestures.OnFingerDragMove -= OnFingerMove;
	}

	void FixedUpdate()
	{
		if (!_LoadingReady) {
			return;
		}
		DriveTrain();
	}

	void LateUpdate()
	{
		if (!_LoadingReady) {
			return;
		}
		for (int i = 0; i < m_Smokes.Length; i++) {
			// Speed bands set smoke and pitch. Below 0.1 in magnitude the engine idles with pitch
			// 0. From 0.1 to 1.5 with a finger down it labors, with pitch falling as speed rises:
			// speed 1.0 gives 1.4 - 0.3 = 1.1. Every other case gives rate 5 and pitch 0.95.
			if (Mathf.Abs(m_Speed) < 0.1f) {
				m_Smokes[i].emissionRate = 3f;
				_DriveAudio.pitch = 0f;
			}
			else if (m_Speed > 0.1f && m_Speed < 1.5f && FingerGestures.Touches.Count > 0) {
				m_Smokes[i].emissionRate = 8f;
				_DriveAudio.pitch = 1.4f - 0.3f * m_Speed;
			}
			else {
				m_Smokes[i].emissionRate = 5f;
				_DriveAudio.pitch = 0.95f;
			}
			// Live particles are copied out, get a new x velocity and are written back. That
			// velocity is -speed × 0.8 × age, so older puffs trail back faster: speed 2 at age 0.5
			// s gives -0.8.
			ParticleSystem.Particle[] ps = new ParticleSystem.Particle[m_Smokes[i].particleCount];
			int count = m_Smokes[i].GetParticles(ps);
			for (int j = 0; j < count; ++j) {
				ps[j].velocity = new Vector3(-m_Speed * 0.8f * (ps[j].startLifetime - ps[j].lifetime), ps[j].velocity.y, ps[j].velocity.z);
			}
			m_Smokes[i].SetParticles(ps, count);
		}
	}

	private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (!_LoadingReady) {
			return;
		}
		if (m_State != State.InPlayerControl) {
			return;
		}
		Vector3 touchPos = Camera.main.ScreenToWorldPoint(fingerPos);
		RaycastHit2D hit2D = Physics2D.Raycast(touchPos, Vector2.zero);
		// A touch on a collider tagged Prop is left to that prop, and the train just coasts.
		if (hit2D.collider != null && hit2D.collider.tag == "Prop") {
			m_DriveState = DriveState.Inertia;
			return;
		}
		// Finger screen x minus hinge screen x; a negative value means the touch is left of the
		// hinge.
		float response = fingerPos.x - (Camera.main.WorldToScreenPoint(_TouchCompare.position)).x;
		// A left touch reverses only once force has fully decayed to 0. It brakes only above
		// 20000. Between those values a left touch changes nothing.
		if (response < 0f && m_Force == 0) {
			m_DriveState = DriveState.Back;
			m_Parts.m_Head.rigidbody2D.isKinematic = false;
		}
		else if (response < 0f && m_Force > 20000) {
			m_DriveState = DriveState.Brake;
			App.Mgr.MgrAudio.Play(m_FireStars[0].gameObject, "brake-squeel");
			// The air-brake clip starts 0.3 s in.
			App.Mgr.MgrAudio.Play(m_DownSmoke.gameObject, "brakes-air", false, 1f).time = 0.3f;
		}
		else if (response > 0f) {
			m_DriveState = DriveState.Forward;
			m_Parts.m_Head.rigidbody2D.isKinematic = false;
		}
	}

	private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if (m_State == State.InPlayerControl) {
			m_Parts.m_Head.rigidbody2D.isKinematic = false;
			m_DriveState = DriveState.Inertia;
			// If one finger is still down, its position is treated as a fresh press, so the drive
			// state follows it.
			if (FingerGestures.Touches.Count == 1) {
				OnFingerDown(0, FingerGestures.Touches[0].Position);
			}
		}
	}

	private void OnFingerMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (m_State != State.InPlayerControl) {
			return;
		}
		// Drags under 5 pixels per event are ignored. A drag can switch to brake or forward but
		// never to Back, and it checks neither props nor loading.
		if (delta.magnitude < 5.0f) {
			return;
		}
		float response = fingerPos.x - (Camera.main.WorldToScreenPoint(_TouchCompare.position)).x;
		if (response < 0f && m_Force > 20000 && m_DriveState != DriveState.Brake) {
			m_DriveState = DriveState.Brake;
			App.Mgr.MgrAudio.Play(m_FireStars[0].gameObject, "brake-squeel");
			App.Mgr.MgrAudio.Play(m_DownSmoke.gameObject, "brakes-air", false, 1f).time = 0.3f;
		}
		if (response > 0f && m_DriveState != DriveState.Forward) {
			m_DriveState = DriveState.Forward;
			m_Parts.m_Head.rigidbody2D.isKinematic = false;
		}
	}

	private void DriveTrain()
	{
		if (m_State == State.InPlayerControl)
		{
			switch (m_DriveState)
			{
			case DriveState.Forward:
				m_MaxForce = 200000f;
				_SubSpeed = 50000;
				// Force ramps at 50000 per second up to 200000, so it reaches full from zero in 4
				// s. After release it decays at that same 50000 rate.
				m_Force = Mathf.MoveTowards(m_Force, m_MaxForce, Time.fixedDeltaTime * 50000f);
				m_Speed = _HeadRigidbody2D.velocity.x;
				break;
			case DriveState.Brake:
				// Sparks and smoke show only while braking from a strong force. PlayFireStar skips
				// systems that are already playing.
				if (m_Force > 20000f) {
					PlayDownSmoke();
					PlayFireStar(0.5f);
				}
				_SubSpeed = 300000;
				m_Force = Mathf.MoveTowards(m_Force, 0f, Time.fixedDeltaTime * _SubSpeed);
				m_Speed = _HeadRigidbody2D.velocity.x;
				// Below speed 0.5 the head turns kinematic, holding the train still until a later
				// touch clears it.
				if (m_Speed < 0.5f) {
					m_Parts.m_Head.rigidbody2D.isKinematic = true;
				}
				break;
			case DriveState.Back:
				BackTrain();
				break;
			case DriveState.Inertia:
				m_Force = Mathf.MoveTowards(m_Force, 0f, Time.fixedDeltaTime * _SubSpeed);
				m_Speed = _HeadRigidbody2D.velocity.x;
				break;
			}
			// Pushes along local x, minus 150000 times the vertical velocity, so climbing weakens
			// the push and descending adds to it. For example, force 200000 with vy 0.2 gives
			// 170000, times m_SpeedRate.
			Vector2 vec = new Vector2(m_Force - _HeadRigidbody2D.velocity.y * 150000f, 0f) * m_SpeedRate;
			_HeadRigidbody2D.AddRelativeForce(vec);
		}
		else if (m_State == State.LostControl)
		{
			m_Force = Mathf.MoveTowards(m_Force, 0f, Time.fixedDeltaTime * _SubSpeed);
			m_Speed = _HeadRigidbody2D.velocity.x;
			Vector2 vec = new Vector2(m_Force - _HeadRigidbody2D.velocity.y * 150000f, 0f) * m_SpeedRate;
			_HeadRigidbody2D.AddRelativeForce(vec);
		}
		else if (m_State == State.InSystemControl)
		{
			// Force is ignored. Head x velocity is eased down by 1 per second, so from Arrived's
			// 2.4 the train halts after 2.4 s.
			m_Speed = Mathf.MoveTowards(m_Speed, 0, Time.fixedDeltaTime);
			_HeadRigidbody2D.velocity = new Vector2(m_Speed, _HeadRigidbody2D.velocity.y);
		}
	}

	private void BackTrain()
	{
		// Reverses while the head-to-last-coach spacing is still within 10 of its rest value. Once
		// the train is compressed further, speed becomes 0 and no velocities are written that
		// step.
		if (m_Parts.m_Head.transform.localPosition.x - m_Parts.m_Coach2.transform.localPosition.x > _BodyDistance - 10f)
		{
			float speed = -0.6f * m_SpeedRate;
			// Speed eases toward -0.6 × m_SpeedRate at 0.5 per second. It is written to the head
			// and all three coaches so the train backs up as one piece.
			m_Speed = Mathf.MoveTowards(m_Speed, speed, Time.fixedDeltaTime * 0.5f);
			m_Parts.m_Head.rigidbody2D.velocity = new Vector2(m_Speed, m_Parts.m_Head.rigidbody2D.velocity.y);
			m_Parts.m_Coach0.m_CoachMain.rigidbody2D.velocity = new Vector2(m_Speed, m_Parts.m_Coach0.m_CoachMain.rigidbody2D.velocity.y);
			m_Parts.m_Coach1.m_CoachMain.rigidbody2D.velocity = new Vector2(m_Speed, m_Parts.m_Coach1.m_CoachMain.rigidbody2D.velocity.y);
			m_Parts.m_Coach2.m_CoachMain.rigidbody2D.velocity = new Vector2(m_Speed, m_Parts.m_Coach2.m_CoachMain.rigidbody2D.velocity.y);
		}
		else
		{
			m_Speed = 0;
		}
	}

	private void PlayFireStar(float time)
	{
		for (int i = 0; i < m_FireStars.Length; i++ ) {
			ParticleSystem fireStar = m_FireStars[i];
			// Only stopped systems restart, and each stops again after the given time. Each loop
			// pass captures its own fireStar local, so each timer stops the right system.
			if (fireStar.isStopped) {
				fireStar.Play(true);
				App.Mgr.MgrTool.YieldMethod(delegate() { fireStar.Stop(); }, time);
			}
		}
	}

	private void PlayDownSmoke()
	{
		m_DownSmoke.Play();
		// Every call schedules its own 5 s stop, so an earlier timer can cut short smoke started
		// by a later call.
		App.Mgr.MgrTool.YieldMethod(delegate() { this.m_DownSmoke.Stop(); }, 5f);
	}

	/// <summary>
	/// Plays the brake effects and hands the train to LostControl with very fast force decay. After
	/// 0.8 s it sets the head's kinematic flag to isFixed, so true pins the train in place. Drive
	/// state is reset to Inertia so EndStop resumes from coasting.
	/// </summary>
	public void Stop(bool isFixed = false)
	{
		App.Mgr.MgrAudio.Play(m_FireStars[0].gameObject, "brake-squeel");
		App.Mgr.MgrAudio.Play(m_DownSmoke.gameObject, "brakes-air");
		PlayDownSmoke();
		PlayFireStar(0.5f);
		App.Mgr.MgrTool.YieldMethod(delegate() { 
			this.m_Parts.m_Head.rigidbody2D.isKinematic = isFixed; 
		}, 0.8f);
		m_DriveState = DriveState.Inertia;
		m_State = State.LostControl;
		_SubSpeed = 8000000;
	}

	public void EndStop()
	{
		// Returns control, clears kinematic, restores a moderate decay rate and re-reads a finger
		// that is still held.
		m_State = State.InPlayerControl;
		m_Parts.m_Head.rigidbody2D.isKinematic = false;
		_SubSpeed = 100000;
		if (FingerGestures.Touches.Count == 1) {
			OnFingerDown(0, FingerGestures.Touches[0].Position);
		}
	}

	public void Arrived()
	{
		App.Mgr.MgrAudio.Play(App.Mgr.MgrAudio.gameObject, "train_arrival");
		m_State = State.InSystemControl;
		// Hands off to the InSystemControl branch, which eases this starting speed of 2.4 down to
		// zero.
		m_Force = 0f;
		m_Speed = 2.4f;
	}
	
	public enum State
	{
		InPlayerControl,
		InSystemControl,
		LostControl,
	}
	
	[Serializable]
	public class TrainParts
	{
		public GameObject m_Head;
		public UISprite m_HeadSprite;
		public ExpCoach m_Coach0;
		public ExpCoach m_Coach1;
		public ExpCoach m_Coach2;
		public ExpHinge m_Hinge0;
		public ExpHinge m_Hinge1;
		public ExpHinge m_Hinge2;
	}

	public enum DriveState
	{
		Forward,
		Back,
		Brake,
		Inertia,
	}
}
