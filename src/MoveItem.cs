/*
 * Moves one parallax background piece. BeginMove, reached through BroadcastMessage, eases the
 * piece forward and then starts continuous scrolling to the right. A piece past x 3060 wraps back
 * to -3060.
 */
using UnityEngine;

public class MoveItem : MonoBehaviour {

	private float _Speed;
	private Transform _Transform;
	private bool _CanMove;
	int _MoveWidth = 3060;
	void Start()
	{
		_Transform = transform;
	}
	
	void Update()
	{
		if(_CanMove)
			_Transform.Translate(Vector3.right*Time.deltaTime*_Speed);
		// The wrap check runs every frame, even before movement has begun.
		if(_Transform.localPosition.x>_MoveWidth)
			_Transform.localPosition = new Vector3(-_MoveWidth,_Transform.localPosition.y);
	}
	
	void BeginMove(float speed)
	{
		// Eases forward by 1000 times speed over 2 s, so speed 0.3 moves 300 units. Scrolling at
		// speed units per second starts once that tween ends.
		TweenPosition.Begin(gameObject,2,new Vector3(_Transform.localPosition.x+1000*speed,_Transform.localPosition.y,0)).method = UITweener.Method.EaseIn;
		App.Mgr.MgrTool.YieldMethod(()=>{
			_CanMove = true;
			_Speed = speed;
		},2);
	}
}
