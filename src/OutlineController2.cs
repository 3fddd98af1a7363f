/*
 * Pooled pulse effect that restarts its alpha and scale tweens each time the pool re-enables it;
 * despawn renames it Outline2 before handing it back.
 */
using UnityEngine;
using System.Xml.Serialization;

public class OutlineController2 : MonoBehaviour
{
	private TweenAlpha alpha;
	private TweenScale scale;
	
	// Use this for initialization
	void Start ()
	{
		alpha = GetComponent<TweenAlpha>();
		scale = GetComponent<TweenScale>();
	}

	public void despawn()
	{
		name = "Outline2";
		SelvilinPoolManager.Despawn(gameObject);
	}

	void OnEnable()
	{
		// On the first enable Start has not yet cached the tweens, so this check skips the
		// restart.
		if(alpha)
		{
			alpha.enabled = true;
			alpha.ResetToBeginning();
			alpha.PlayForward();
			
			scale.enabled = true;
			scale.ResetToBeginning();
			scale.PlayForward();
		}
	}
}
