/*
 * Implements a pull handle (m_Pull) that the player drags downward from its rest height of y -400.
 * Downward drag is summed into _Distance. Completion comes either from the sum passing
 * _MaxDistance during the drag or from half of it on release. On completion the handle plays a
 * sound and tweens back to rest. It then rocks, calls m_Handle after _EndWaitTime and turns off
 * its own drag listeners and collider. Init sets the callback, the delay and whether rocking ends
 * in Disappear, then re-arms the listeners through InitState. Disappear only acts after Appear has
 * set the state.
 */
using UnityEngine;
using System;

public class Complete : MonoBehaviour {

	public GameObject m_Pull;

	public Action m_Handle;

	private bool _RockDisappear;
	/// <summary>
	/// Completion threshold for _Distance. Downward drags have negative delta.y and are doubled, so
	/// with MoveRatio 1 a total downward drag of 250 units reaches -500.
	/// </summary>
	private float _MaxDistance = -500f;

	private Vector3 _TempPos;
	private Transform _Transform;
	private Animator _Animator;

	private float _Distance;

	private float MoveRatio;

	private float _EndWaitTime = 2F;

	private enum State
	{
		Appear,
		Disappear,
	}
	private State _State = State.Disappear;//当前状态

	void Start()
	{
		// Scales screen-pixel drag deltas to a 768-pixel-high reference; on a 1536-pixel-high
		// screen this is 0.5, so the same finger motion moves the handle the same visual distance.
		MoveRatio = 768f / Screen.height;
		_Transform = m_Pull.transform;
		_TempPos = Vector3.zero;
		_Animator = m_Pull.GetComponent<Animator>();
		InitState();
	}

	void InitState()
	{
		_Animator.enabled = false;
		m_Pull.collider2D.enabled = true;
		UIEventListener.Get(m_Pull).onDrag = ( GameObject go,Vector2 delta) => {
			// Upward drag is ignored while the handle is at or above rest, so it cannot be pushed
			// above -400.
			if(delta.y > 0)
			{
				if(_Transform.localPosition.y>=-400)
					return;
			}
			_Animator.enabled = false;
			delta *= MoveRatio;
			// A handle that has drifted above rest is snapped back to -400 and this delta is
			// discarded.
			if(_Transform.localPosition.y>-400)
			{
				_Transform.localPosition = new Vector3(_Transform.localPosition.x,-400);
				return;
			}
			_TempPos.x = _Transform.localPosition.x;
			_Distance += delta.y*2;
			// A full pull reached mid-drag completes immediately. Nulling both listeners and
			// disabling the collider keeps completion from firing a second time, either on this
			// drag or on release.
			if(_Distance<_MaxDistance)
			{
				_Distance = 0;
				App.Mgr.MgrAudio.Play(this.gameObject,"train-steam",false,1);
				TweenPosition.Begin(go,0.5f,new Vector3(_Transform.localPosition.x, -400));
				Rock(_RockDisappear);
				if(m_Handle!=null)
					App.Mgr.MgrTool.YieldMethod(()=>{
						m_Handle();
					},_EndWaitTime);
				UIEventListener.Get(m_Pull).onDrag = null;
				UIEventListener.Get(m_Pull).onDragEnd = null;
				m_Pull.collider2D.enabled = false;
			}

			_TempPos.y = _Transform.localPosition.y + delta.y*2;
			_Transform.localPosition = _TempPos;
		};
		
		UIEventListener.Get(m_Pull).onDragEnd = (GameObject go ) => {
			// On release, a pull past half the threshold (below -250) also completes. A shorter
			// pull springs back and rocks without disappearing, but only when the handle went
			// below -450.
			if(_Distance<0.5f*_MaxDistance)
			{
				_Distance = 0;
				App.Mgr.MgrAudio.Play(this.gameObject,"train-steam",false,1);
				TweenPosition.Begin(go,0.5f,new Vector3(_Transform.localPosition.x,-400));
				Rock(_RockDisappear);
				if(m_Handle!=null)
					App.Mgr.MgrTool.YieldMethod(()=>{
						m_Handle();
					},_EndWaitTime);
				UIEventListener.Get(m_Pull).onDragEnd = null;
				UIEventListener.Get(m_Pull).onDrag = null;
				m_Pull.collider2D.enabled = false;
			}
			else
			{
				_Distance = 0;
				App.Mgr.MgrAudio.Play(this.gameObject,"slide-whistle-up",false,1);
				TweenPosition.Begin(go,0.5f,
					new Vector3(_Transform.localPosition.x, -400));
				if(_Transform.localPosition.y<-450)
					Rock(false);
			}
		};
	}

	public void Rock(bool disappear)
	{
		// Waits 0.5 s, the length of the tween back to rest. Rebind resets the Animator so "Rock"
		// starts cleanly, and one second later Disappear runs if requested.
		App.Mgr.MgrTool.YieldMethod(()=>{
			_Animator.enabled = true;
			_Animator.Rebind();
			_Animator.Play("Rock");
			App.Mgr.MgrTool.YieldMethod(()=>{
										if(disappear)
											Disappear();
									},1);
		},0.5f);

	}

	public void Appear()
	{
		_Animator.enabled = true;
		_State = State.Appear;
		_Animator.Play("Appear");
		App.Mgr.MgrTool.YieldMethod(()=>{
			App.Mgr.MgrAudio.Play(this.gameObject,"train-complete-alert",false,1);
		},0.1f);
	}
	
	public void Disappear()
	{
		// Only an Appear state moves to Disappear, so repeated calls do not replay the animation.
		if(_State == State.Appear)
		{
			_Animator.enabled = true;
			_State = State.Disappear;
			_Animator.Play("Disappear");
		}
	}

	public void Init(System.Action handle,float handleWaitTime=2,bool rockDisappear = false)
	{
		_RockDisappear = rockDisappear;
		_EndWaitTime = handleWaitTime;
		// A null handle leaves any earlier m_Handle in place instead of clearing it.
		if(handle!=null)
		{
			m_Handle = handle;
		}
		InitState();
	}
}
