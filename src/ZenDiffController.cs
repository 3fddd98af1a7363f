using UnityEngine;

public class ZenDiffController : MonoBehaviour {
	public int point;

	void OnClick(){
		// Cycles 0→1→2→0. A negative point on 0 gives -1, because C# % keeps the sign.
		GameObjectHelper.Instance.zenDiff = (GameObjectHelper.Instance.zenDiff + point) % 3;
		// Saved before the label and generator are updated, so the choice persists.
		PlayerPrefs.SetInt("zenDiff", GameObjectHelper.Instance.zenDiff);
		
		GameObjectHelper.Instance.zenDiffLabel.text = ((ArcadeGenerator.DifficultyType)GameObjectHelper.Instance.zenDiff).ToString();
		ArcadeGenerator.Instance.adjustDiff(GameObjectHelper.Instance.zenDiff);
	}
}
