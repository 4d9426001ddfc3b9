/*
 * Flips an object horizontally on a timer: BeginFlip arms the loop, Update starts a flip every
 * loopDelay real-time seconds, and EndFlip stops new ones from starting.
 */
using UnityEngine;

public class FlipNativeAd : MonoBehaviour
{
	public GameObject flipObject;
	public bool startFlip;
    public float flipDuration = 0.3f;
    public float loopDelay = 5f;

    protected float lastFlipTime;

    public void BeginFlip()
    {
        if (flipObject)
        {
            startFlip = true;
        }
    }

    public void Flip(float delay = 0f)
    {
        // Mirrors X to -1 over flipDuration, then the finish callback tweens it back to 1, so with
        // 0.3 one flip takes 0.6 seconds.
        TweenScale tweenScale = TweenScale.Begin(flipObject, flipDuration, new Vector3(-1f, 1f, 1f));
        tweenScale.ignoreTimeScale = true;
        tweenScale.method = UITweener.Method.EaseInOut;
        tweenScale.onFinished.Add(new EventDelegate(delegate()
        {
            TweenScale tweenScaleBack = TweenScale.Begin(flipObject, flipDuration, new Vector3(1f, 1f, 1f));
            tweenScaleBack.ignoreTimeScale = true;
        }));
    }

	public void EndFlip()
	{
		startFlip = false;
	}

    public void Update()
    {
        if (startFlip)
        {
            // Real time keeps the loop running while the game is paused; the first flip fires at
            // once if startup was at least loopDelay ago.
            if (lastFlipTime + loopDelay <= Time.realtimeSinceStartup)
            {
                Flip();
                lastFlipTime = Time.realtimeSinceStartup;
            }
        }
    }
}
