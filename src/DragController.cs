/*
 * Clamps the scroll view's horizontal position during drags to between zero and minus 1125 per
 * item beyond the first, keeping the panel clip offset matched.
 */
using UnityEngine;

public class DragController : MonoBehaviour {
	private Transform scrollView;
	private Transform myTransform;
	private Vector3 offset;
	private UIPanel scrollViewPanel;
	int ct;
	Vector3 pos;
	Vector3 localpos;

	// Use this for initialization
	void Start () {
		scrollView = GameObjectHelper.Instance.scrollView.transform;
		scrollViewPanel = scrollView.GetComponent<UIPanel>();
		ct = GameObjectHelper.Instance.ScrollViewItem.Count - 1;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDrag(){
		if(scrollView.localPosition.x > 0){
			scrollView.localPosition = Vector3.zero;
			scrollViewPanel.clipOffset = Vector3.zero;

		}else if(scrollView.localPosition.x < (-(ct * 1125))){
			scrollView.localPosition = new Vector3(-(ct * 1125), 0, 0);
			scrollViewPanel.clipOffset = new Vector3(ct * 1125, 0, 0);
		}
	}
}
