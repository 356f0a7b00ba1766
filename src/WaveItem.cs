/*
 * Each time the item is enabled, it fades in over 1 s, holds, fades out over 1 s, and deactivates
 * itself after 4.5 s in total. Wave can then enable it again.
 */
using UnityEngine;
using System.Collections;

public class WaveItem : MonoBehaviour {

	UISprite _Sprite;

	void OnEnable()
	{
		_Sprite = GetComponent<UISprite>();
		StartCoroutine(IE_ItemAnim());
	}

	IEnumerator IE_ItemAnim()
	{
		_Sprite.alpha = 0;
		TweenAlpha.Begin(gameObject,1,1);
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(2f);
		TweenAlpha.Begin(gameObject,1,0);
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
	}
}
