/*
 * On click, steps the Zen difficulty by point, saves it under "zenDiff", shows its DifficultyType
 * name and passes it to ArcadeGenerator.
 */
using UnityEngine;

public class ZenDiffController : MonoBehaviour {
	public int point;

	void OnClick(){
		// Cycles 0→1→2→0, both ways.
		GameObjectHelper.Instance.zenDiff = (GameObjectHelper.Instance.zenDiff + point + 3) % 3;
		PlayerPrefs.SetInt("zenDiff", GameObjectHelper.Instance.zenDiff);
		
		GameObjectHelper.Instance.zenDiffLabel.text = ((ArcadeGenerator.DifficultyType)GameObjectHelper.Instance.zenDiff).ToString();
		ArcadeGenerator.Instance.adjustDiff(GameObjectHelper.Instance.zenDiff);
	}
}
