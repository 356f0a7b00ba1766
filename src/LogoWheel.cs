/*
 * Spins this wheel every frame at 300 degrees per second for each unit of the logo train's
 * m_Speed, with direction following its sign.
 */
using UnityEngine;

public class LogoWheel : MonoBehaviour {
	private Transform _Transform;
	public LogoTrain _LogoTrain;
	
	void Start(){
		_Transform = transform;
	}
	
	void Update () {
		if(_LogoTrain)
		_Transform.Rotate(Vector3.back*Time.deltaTime*300*_LogoTrain.m_Speed);
	}
}
