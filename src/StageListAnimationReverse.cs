using UnityEngine;

/// <summary>
/// On the current page's back button: closes the open stage list back to set selection.
/// </summary>
public class StageListAnimationReverse : MonoBehaviour {

	public void OnClick() {
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Close();
	}
}
