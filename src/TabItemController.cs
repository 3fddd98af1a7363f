/*
 * Plays a click sound unless muted, then asks the linked TabController to select tab tabNum, which
 * counts from 1.
 */
using UnityEngine;

public class TabItemController : MonoBehaviour {

	public int tabNum;

	public TabController tb;
	
	private void OnClick()
	{
		if (!GameObjectHelper.Instance.sound.mute)
		{
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
		}
		tb.SelectTab(tabNum);
	}
}
