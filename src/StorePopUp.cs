/*
 * Opens either the double-point or the no-ads pop-up, chosen by popUpType, with a click sound
 * unless muted. Clicks do nothing while the shared game state is NONE.
 */
using UnityEngine;

public class StorePopUp : MonoBehaviour {
	
	public enum PopUpType
	{
		DoublePoint,
		NoAds,
	}
	
	public PopUpType popUpType;
	

	void Start () {
	}
	
	void Update () {
	}
	
	private void OnClick()
	{
		if (GameObjectHelper.Instance.gameState != GameState.NONE)
		{
			if (!GameObjectHelper.Instance.sound.mute)
			{
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}
			if (popUpType == PopUpType.DoublePoint)
			{
				GameObjectHelper.Instance.ShowDoublePointPop(true);
			}
			else if (popUpType == PopUpType.NoAds)
			{
				GameObjectHelper.Instance.ShowNoAdsPop(true);
			}
		}
	}
	
}
