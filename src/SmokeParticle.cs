/*
 * A self-destructing smoke puff. On enable it picks random spin, growth and rise speeds. Each
 * physics step it rises, slowing to about 0.1, spins and grows its scale by a compounding factor.
 * It fades over its last 0.5 s and is destroyed 1.5 s after enabling.
 */
using UnityEngine;
using System.Collections;

public class SmokeParticle : MonoBehaviour
{
    Transform _Transform;
    int _RotateSpeed;
    float _UpSpeed;
    float _ScaleSpeed;

	void Start ()
    {
        _Transform = transform;
	}



    void OnEnable()
    {
        _RotateSpeed = Random.Range(-80, 80);
        _ScaleSpeed = Random.Range(0.6f, 1.3f);
        _UpSpeed = Random.Range(0.45f, 0.55f);


        StartCoroutine(IE_Disappear(1.5f));
    }

	void FixedUpdate ()
    {
        if (_UpSpeed > 0.1f)
        {
            _UpSpeed -= 0.4f * Time.fixedDeltaTime; 
        }
        _Transform.Translate(Vector3.up * Time.fixedDeltaTime * _UpSpeed, Space.World);
        _Transform.Rotate(0,0, Time.fixedDeltaTime * _RotateSpeed);
        _Transform.localScale *= 1 + Time.fixedDeltaTime * _ScaleSpeed;
    }


	private IEnumerator IE_Disappear(float time)
	{
		Destroy(this.gameObject, time);

		yield return new WaitForSeconds(time - 0.5f);
		TweenAlpha.Begin(gameObject, 0.5f, 0);
	}
}
