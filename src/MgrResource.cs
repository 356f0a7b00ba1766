using UnityEngine;

public class MgrResource : MonoBehaviour {
	
	// Resources folder of each ResourceRoot, in the enum's order
	string[] _Folders = { "Audio/", "Train/" };
	
	public Object Load (string name, ResourceRoot root)
	{
		return Resources.Load (_Folders [(int)root] + name);
	}
}
