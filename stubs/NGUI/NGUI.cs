// Small working replacement for the parts of the NGUI library that the game calls, not NGUI itself:
// labels, sprites, and the scale, position and alpha tweens. It compiles with the game's scripts.
using UnityEngine;
using AnimationOrTween;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public int depth;
	public int width = 100;
	public int height = 100;

	/// <summary>
	/// x left, y bottom, z right, w top, in the sprite's own pixels around its centre.
	/// </summary>
	public Vector4 drawingDimensions
	{
		get { return new Vector4(-width / 2f, -height / 2f, width / 2f, height / 2f); }
	}
}

/// <summary>
/// While enabled, moves its value from 'from' to 'to' over duration seconds, or back, and then disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float mFactor;
	Direction mDirection = Direction.Forward;

	void Update ()
	{
		mFactor = System.Math.Clamp(mFactor + (int)mDirection * Time.deltaTime / duration, 0f, 1f);
		Sample(mFactor);
		if (mFactor == (mDirection == Direction.Forward ? 1f : 0f)) enabled = false;
	}

	public void Play ()
	{
		mDirection = Direction.Forward;
		enabled = true;
	}

	public void PlayReverse ()
	{
		mDirection = Direction.Reverse;
		enabled = true;
	}

	/// <summary>
	/// Puts the value at the start of the way the tween runs.
	/// </summary>
	public void ResetToBeginning ()
	{
		mFactor = mDirection == Direction.Forward ? 0f : 1f;
		Sample(mFactor);
	}

	protected abstract void Sample (float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1, 1, 1);
	public Vector3 to = new Vector3(1, 1, 1);

	protected override void Sample (float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample (float factor)
	{
		Material material = GetComponent<Renderer>().material;
		Color color = material.color;
		color.a = from + (to - from) * factor;
		material.color = color;
	}
}
