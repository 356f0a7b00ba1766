using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, so this adds no per-frame work.
/// </summary>
public class DontDestory : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
