/*
 * Replays a wave effect every 10–13 s, with the interval chosen at random for each instance. Each
 * replay resets the position, drifts 20 units left over 10 s, and activates the child WaveItems
 * one by one, spaced 0.5–1.1 s apart. Each item fades and hides itself afterward.
 */
using UnityEngine;
using System.Collections;

public class Wave : MonoBehaviour {

	WaveItem[] _WaveItems;
	float _DurationItem;
	float _DurationWave;
	float _TempTime;
	Vector3 _StartPos;
	
	void Start () {
		_DurationWave = Random.Range(10f,13f);
		_DurationItem = Random.Range(0.5f,1.1f);
		// A random starting phase keeps waves out of sync; a start above _DurationWave triggers
		// the first wave on the first frame.
		_TempTime = Random.Range(0f,13f);
		// The children are collected before being deactivated, because GetComponentsInChildren
		// skips inactive objects by default.
		_WaveItems = GetComponentsInChildren<WaveItem>();
		_StartPos = transform.localPosition;
		for(int i=0;i<_WaveItems.Length;i++)
		{
			_WaveItems[i].gameObject.SetActive(false);
		}
	}

	void Update () {
		_TempTime+=Time.deltaTime;
		if(_TempTime>_DurationWave)
		{
			_TempTime = 0;
			StartCoroutine(IE_Play());
		}
	}

	IEnumerator IE_Play()
	{
		transform.localPosition = _StartPos;
		TweenPosition.Begin(gameObject,10,new Vector3(transform.localPosition.x - 20,transform.localPosition.y));
		for(int i=0;i<_WaveItems.Length;i++)
		{
			_WaveItems[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(_DurationItem);
		}
	}
}
