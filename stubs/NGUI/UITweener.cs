// Stand-in for NGUI's tweens (NGUI, a Unity UI plug-in): UITweener with style and method, and
// TweenPosition, TweenScale, TweenAlpha, TweenRotation and TweenOrthoSize, whose Begin animates from
// the current value over the duration and ends exactly on the target.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	float mFactor;
	float mDirection = 1f;

	void Update()
	{
		mFactor += (duration > 0 ? Time.deltaTime / duration : 1f) * mDirection;
		if (style == Style.Once && mFactor >= 1f)
		{
			Finish();
			return;
		}
		if (style == Style.Loop && mFactor > 1f) mFactor -= 1f;
		if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		Sample(mFactor, false);
	}

	void Sample(float f, bool isFinished)
	{
		// These easings are quadratic and smoothstep, while NGUI's own are sine curves. The two
		// agree at the ends but differ in between.
		if (method == Method.EaseIn) f = f * f;
		else if (method == Method.EaseOut) f = 1f - (1f - f) * (1f - f);
		else if (method == Method.EaseInOut) f = f * f * (3f - 2f * f);
		OnUpdate(f, isFinished);
	}

	/// <summary>
	/// Finishing samples the end and disables the tween. Unlike NGUI, no onFinished delegates run,
	/// since this stub has none.
	/// </summary>
	void Finish()
	{
		Sample(1f, true);
		enabled = false;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void ResetToBeginning()
	{
		mFactor = 0f;
		mDirection = 1f;
		Sample(0f, false);
	}

	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	/// <summary>Starts the object's tween of that kind (made when missing) after setFromTo gives its ends.</summary>
	protected static T Begin<T>(GameObject go, float duration, System.Action<T> setFromTo) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.style = Style.Once;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.enabled = true;
		setFromTo(comp);
		if (duration <= 0f) comp.Finish();
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = isFinished ? to : Vector3.Lerp(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin<TweenPosition>(go, duration, t => { t.from = go.transform.localPosition; t.to = pos; });
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float f, bool isFinished) { transform.localScale = isFinished ? to : Vector3.Lerp(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		return Begin<TweenScale>(go, duration, t => { t.from = go.transform.localScale; t.to = scale; });
	}
}

public class TweenAlpha : UITweener
{
	public float from, to;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = isFinished ? to : Mathf.Lerp(from, to, f);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		return Begin<TweenAlpha>(go, duration, t => { t.from = widget != null ? widget.alpha : 1f; t.to = alpha; });
	}
}

public class TweenRotation : UITweener
{
	[SerializeField] Quaternion mFrom, mTo;

	protected override void OnUpdate(float f, bool isFinished) { transform.localRotation = isFinished ? mTo : Quaternion.Lerp(mFrom, mTo, f); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		return Begin<TweenRotation>(go, duration, t => { t.mFrom = go.transform.localRotation; t.mTo = rot; });
	}
}

public class TweenOrthoSize : UITweener
{
	public float from, to;

	protected override void OnUpdate(float f, bool isFinished) { GetComponent<Camera>().orthographicSize = isFinished ? to : Mathf.Lerp(from, to, f); }

	public static TweenOrthoSize Begin(GameObject go, float duration, float to)
	{
		return Begin<TweenOrthoSize>(go, duration, t => { t.from = go.GetComponent<Camera>().orthographicSize; t.to = to; });
	}
}
