/*
 * A simple addition quiz that gates an action. A correct answer runs the callback given to Init; a
 * wrong one shakes the view and closes it. InitData writes one correct and two wrong sums into
 * three answer labels at random positions. With no callback set, a correct answer just closes the
 * view.
 */
using UnityEngine;
using System.Collections;

public class NumLockView : MonoBehaviour {
	
	public GameObject _Close;

	public UILabel _AddNum1;
	public UILabel _AddNum2;

	public Transform _QuePos;

	public GameObject _HiEn;
	public GameObject _HiCn;

	public GameObject[] _Anses;
	public UILabel[] _AnsNums;

	private System.Action m_PassedHandle;

	private int m_TrueAnsID;
	private Animator m_Anim;

	private void Start() {
		InitData();
		if (Application.systemLanguage == SystemLanguage.Chinese) {
			_HiCn.SetActive(true);
			_HiEn.SetActive(false);
		} else {
			_HiCn.SetActive(false);
			_HiEn.SetActive(true);
		}
		m_Anim = GetComponent<Animator>();

		UIEventListener.Get(_Close).onPress += (go, isDown) => {
			if (isDown) {
				Destroy(gameObject);
			}
		};

		foreach (var go in _Anses) {
			UIEventListener.Get(go).onPress += OnAnsPress;
		}
	}

	private void InitData() {
		// Integer Random.Range excludes its upper bound, so n1 is 10 to 20, n2 is 1 to 10 and the
		// sum is 11 to 30.
		int n1 = Random.Range(10, 21);
		int n2 = Random.Range(1, 11);
		int trueAns = n1 + n2;
		// Wrong answers differ from the sum by -5 to 5, never by 0, and differ from each other.
		int errOffset = RandomExcept(-5, 6, 0);
		int errAns1 = trueAns + errOffset;
		int errAns2 = trueAns + RandomExcept(-5, 6, 0, errOffset);
		m_TrueAnsID = Random.Range(0, 3);
		int errAnsID1 = RandomExcept(0, 3, m_TrueAnsID);
		// With three labels the indices 0, 1 and 2 sum to 3, so the remaining index is 3 minus the
		// other two. For example, true 2 and wrong 0 leave 1.
		int errAnsID2 = _AnsNums.Length - m_TrueAnsID - errAnsID1;

		_AddNum1.text = n1.ToString();
		_AddNum2.text = n2.ToString();
		_AnsNums[m_TrueAnsID].text = trueAns.ToString();
		_AnsNums[errAnsID1].text = errAns1.ToString();
		_AnsNums[errAnsID2].text = errAns2.ToString();
	}

	private void OnAnsPress(GameObject go, bool isDown) {
		if (isDown) {
			TweenPress(go);
			// A wrong press shakes the view and destroys it 0.6 seconds later without running the
			// callback.
			if (go != _Anses[m_TrueAnsID]) {
				m_Anim.Play("Shake");
				Destroy(gameObject, 0.6f);
			}
		} else {
			if (go == _Anses[m_TrueAnsID]) {
				// On release of the correct answer, the answer slides to the question position.
				// The callback runs at 0.5 seconds, before the destroy at 0.6.
				TweenPosition.Begin(go, 0.3f, _QuePos.localPosition);
				if (m_PassedHandle != null)
					YieldMethod(() => {
						m_PassedHandle();
					}, 0.5f);
				Destroy(gameObject, 0.6f);
			}
		}
	}

	public void YieldMethod(System.Action method, float yieldTime) {
		StartCoroutine(IE_YieldMethod(method, yieldTime));
	}
	private IEnumerator IE_YieldMethod(System.Action method, float yieldTime) {
		yield return new WaitForSeconds(yieldTime);
		if (method != null)
			method();
	}

	public void TweenPress(GameObject go, float duration = 0.2f, float to = 1.2f) {
		// The scale is captured at call time, and the tween back to it starts after 0.1 seconds.
		Vector3 startScale = go.transform.localScale;
		TweenScale.Begin(go, duration, startScale * to);
		YieldMethod(() => {
			TweenScale.Begin(go, duration, startScale);
		}, 0.1f);
	}

	/// <summary>
	/// Rerolls recursively until the value differs from the excluded one; max is exclusive.
	/// </summary>
	private int RandomExcept(int min, int max, int except) {
		int n = Random.Range(min, max);
		if (n == except) {
			return RandomExcept(min, max, except);
		}
		return n;
	}

	/// <summary>
	/// Same as above with two excluded values.
	/// </summary>
	private int RandomExcept(int min, int max, int except1, int except2) {
		int n = Random.Range(min, max);
		if (n == except1 || n == except2) {
			return RandomExcept(min, max, except1, except2);
		}
		return n;
	}

	public void Init(System.Action _passedHandle) {
		m_PassedHandle = _passedHandle;
	}

}
