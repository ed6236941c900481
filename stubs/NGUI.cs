// Replacement for the NGUI UI kit: widgets and panels that hold what the scripts set, and tweens that
// wait their delay, then move step by step over their duration toward their end (forward) or start
// (reverse).
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIWidget : UIRect { }

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UIPanel : UIRect { }

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public abstract class UITweener : MonoBehaviour
{
	public float delay, duration = 1f;
	/// <summary>Whether the last play was forward.</summary>
	public bool forward;
	/// <summary>How far the tween stands between its start (0) and its end (1).</summary>
	float factor, wait;
	bool playing;

	public void PlayForward() => Play(true);
	public void PlayReverse() => Play(false);

	void Play(bool toEnd)
	{
		forward = toEnd;
		wait = delay;
		playing = true;
	}

	protected void Update()
	{
		if (!playing) return;
		if (wait > 0)
		{
			wait -= Time.deltaTime;
			return;
		}
		factor = Mathf.Clamp01(factor + (forward ? 1 : -1) * Time.deltaTime / duration);
		Apply(factor);
		playing = factor > 0 && factor < 1;
	}

	protected abstract void Apply(float f);
}

/// <summary>Moves the alpha of its own object's widget or panel from `from` to `to`.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Apply(float f)
	{
		var rect = GetComponent<UIRect>();
		if (rect) rect.alpha = from + (to - from) * f;
	}
}

/// <summary>Moves its scale from `from` to `to`: a panel played forward opens, played in reverse closes.</summary>
public class TweenScale : UITweener
{
	public Vector3 from, to = new Vector3(1, 1, 1), scale;

	protected override void Apply(float f) => scale = Vector3.Lerp(from, to, f);
}
