/*
 * Resets the world rotation every frame so this item stays upright while its parent wheel rotates.
 */
using UnityEngine;

public class SkyWheelItem : MonoBehaviour {
	private Transform _Transform;
	
	void Start(){
		_Transform = transform;
	}
	
	void Update () {
		_Transform.rotation = Quaternion.identity;
	}
}
