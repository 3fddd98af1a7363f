/*
 * Moves an object from its starting spot to middlePosition, then on to lastPosition, and then
 * loops from start to last without end. It does this by reconfiguring a single TweenPosition on
 * the same GameObject. Start sets up the first leg and hooks FinishFirst, which sets up the second
 * leg and hooks StartLoop.
 */
using UnityEngine;

public class TweenPositionControl : MonoBehaviour
{
    private TweenPosition tween;
    public Vector3 startPosition;
    public Vector3 middlePosition;
    public Vector3 lastPosition;
    public float startToMiddleDelay;
    public float startToMiddleDuration;
    public float startToLastDuration;
    private EventDelegate firstFinished;

    private void Start()
    {
        tween = GetComponent<TweenPosition>();

        startPosition = transform.localPosition;

        tween.from = startPosition;
        tween.to = middlePosition;
        tween.style = UITweener.Style.Once;
        tween.duration = startToMiddleDuration;
        tween.delay = startToMiddleDelay;
        tween.enabled = true;

        tween.ResetToBeginning();

        firstFinished = new EventDelegate(this, "FinishFirst");
        tween.onFinished.Add(firstFinished);
    }

    private void Update()
    {
    }

    public void FinishFirst()
    {
        // Unhooked so that the end of the second leg does not call this method again.
        tween.RemoveOnFinished(firstFinished);
        tween.from = transform.localPosition;
        tween.to = lastPosition;
        tween.style = UITweener.Style.Once;
		// Makes start to last take startToLastDuration in total, not counting the delay; for
		// example, 3 and 1 give a 2-second second leg.
		tween.duration = startToLastDuration - startToMiddleDuration;
        tween.delay = 0;
        EventDelegate b = new EventDelegate(this, "StartLoop");
        tween.onFinished.Add(b);
        tween.enabled = true;

        tween.ResetToBeginning();
    }

    public void StartLoop()
    {
        tween.from = startPosition;
        tween.to = lastPosition;
        tween.style = UITweener.Style.Loop;
        tween.duration = startToLastDuration;

        tween.delay = 0;
        // Replacing the list drops the StartLoop hook.
        tween.onFinished = new System.Collections.Generic.List<EventDelegate>();
        tween.enabled = true;

        tween.ResetToBeginning();
    }
}
