/*
 * Spins this wheel at 300 degrees per second for each unit of the experience train's speed, read
 * from the scene manager each frame, and skips the spin when there is no train.
 */
using UnityEngine;

public class Wheel : MonoBehaviour {
	public ExpTrain m_ExpTrain;
	private Transform _Transform;
	
	void Start(){
		_Transform = transform;
	}
	
	void Update () {
		if((App.Mgr.MgrScene as MS_Expresience).m_ExpTrain)
			_Transform.Rotate(Vector3.forward*Time.deltaTime*300*(App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.m_Speed);
	}
}
