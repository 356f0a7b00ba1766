/*
 * Ball that starts asleep and plays its sound whenever a train collider hits it. After the third
 * hit it stops colliding with every train collider.
 */
using UnityEngine;

public class SmallBall : MonoBehaviour
{
	public string m_AudioName;

	private int _ColliderNum;
	private Collider2D[] c2ds;

	void Awake()
	{
		rigidbody2D.sleepMode = RigidbodySleepMode2D.StartAsleep;
	}

	void Start()
	{
		gameObject.AddComponent<SpriteRenderer>();
		// With bundles enabled, the train's colliders are gathered only when loading ends.
		if (!App.Mgr.EnableBundle) {
			c2ds = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.GetComponentsInChildren<Collider2D>();
		}
		else {
			App.Mgr.MgrLoading.Event_LoadingEnd += () => {
				c2ds = (App.Mgr.MgrScene as MS_Expresience).m_ExpTrain.GetComponentsInChildren<Collider2D>();
			};
		}
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		if (other.collider.tag == "ExpTrain") {
			App.Mgr.MgrAudio.Play(gameObject, m_AudioName, false, 1.0f);
			// Because of the pre-increment, the ignore loop runs exactly on the third hit.
			if (++_ColliderNum == 3) {
				for (var i = 0; i < c2ds.Length; i++) {
					Physics2D.IgnoreCollision(c2ds[i], collider2D);
				}
			}
		}
	}
}
