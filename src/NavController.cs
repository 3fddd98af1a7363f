/*
 * Arrow button that moves the set-selection scroll view one item along, wrapping at either end.
 * Start works out the target index once from childNum and the item count. OnClick fades the parent
 * panel, locks scrolling and springs the centerer to that item; Res, one second later, restores
 * the spring strength and unlocks scrolling.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;

public class NavController : MonoBehaviour
{
	public enum Direction
	{
		Left,
		RIght
	}
	public Direction direction;
	public int childNum;

	int dest;
	TweenAlpha nav;
	UIPanel panel;
	// Use this for initialization
	void Start ()
	{
		if(direction == Direction.RIght)
		{
			// With 5 items, childNum 0 gives dest -1, and adding the count wraps it to 4.
			dest = childNum - 1;
			if(dest < 0)
			{
				dest += GameObjectHelper.Instance.ScrollViewItem.Count; 
			}
		}
		else
		{
			dest = (childNum + 1) % GameObjectHelper.Instance.ScrollViewItem.Count;
		}

		panel = transform.parent.GetComponent<UIPanel>();
		nav = transform.parent.GetComponent<TweenAlpha>();
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnClick()
	{
		if(!GameObjectHelper.Instance.scrollView.enabled || GameObjectHelper.Instance.gameState != GameState.SET_SELECTION)
			return;

		if(!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.NextPrevSet);

		nav.from = panel.alpha;
		nav.to = 0;
		nav.delay = 0;
		nav.enabled = true;
		nav.ResetToBeginning();

		Debug.LogWarning(dest);

		GameObjectHelper.Instance.scrollView.enabled = false;
		GameObjectHelper.Instance.ScrollViewCenterer.springStrength = 5;
		GameObjectHelper.Instance.ScrollViewCenterer.CenterOn(GameObjectHelper.Instance.ScrollViewItem[dest]);

		Invoke("Res",1);
	}

	void Res()
	{
		GameObjectHelper.Instance.ScrollViewCenterer.springStrength = 12;
		GameObjectHelper.Instance.scrollView.enabled = true;
	}
}
