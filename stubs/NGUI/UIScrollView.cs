// Stand-in for NGUI: scrolling (UIScrollView, UIDragScrollView, SpringPanel, UICenterOnChild, UIWrapContent, NGUITools).
using System;
using UnityEngine;

public static class NGUITools {
	public static T FindInParents<T> (GameObject go) where T : Component {
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent) {
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public class UIScrollView : MonoBehaviour {
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public Movement movement = Movement.Horizontal;
	bool mPressed, mDragged;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public void MoveRelative (Vector3 relative) {
		transform.localPosition += relative;
		UIPanel p = panel;
		Vector2 co = p.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		p.clipOffset = co;
	}

	public void Press (bool pressed) {
		if (!enabled) return;
		if (pressed) {
			mPressed = true;
			mDragged = false;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		} else if (mPressed) {
			mPressed = false;
			if (!mDragged) return;
			UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
			if (center != null) center.OnDragFinished();
		}
	}

	public void Drag (Vector2 delta) {
		if (!enabled || !mPressed) return;
		mDragged = true;
		// The delta moves the panel one to one here, with no momentum after release and no pull
		// back within the content's bounds. NGUI's UIScrollView has both.
		MoveRelative(new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f));
	}
}

public class UIDragScrollView : MonoBehaviour {
	UIScrollView mScroll;
	UIScrollView scrollView { get { if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject); return mScroll; } }

	void OnPress (bool pressed) { if (enabled && scrollView != null) mScroll.Press(pressed); }
	void OnDrag (Vector2 delta) { if (enabled && scrollView != null) mScroll.Drag(delta); }
}

public class SpringPanel : MonoBehaviour {
	public delegate void OnFinished ();
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	[NonSerialized] public OnFinished onFinished;

	protected void Update () {
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		int ms = Mathf.RoundToInt(Mathf.Min(Time.unscaledDeltaTime, 1f) * 1000f);
		float t = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
		Vector3 after = before + (target - before) * t;
		bool finished = false;
		if ((target - after).sqrMagnitude < 0.01f) { after = target; enabled = false; finished = true; }
		transform.localPosition = after;
		Vector3 offset = after - before;
		Vector2 cr = panel.clipOffset;
		cr.x -= offset.x;
		cr.y -= offset.y;
		panel.clipOffset = cr;
		if (finished && onFinished != null) onFinished();
	}

	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class UICenterOnChild : MonoBehaviour {
	public float springStrength = 8f;
	[NonSerialized] public SpringPanel.OnFinished onFinished;
	// The game's NGUI copy raised this after a drag was released, with the child it centres.
	[NonSerialized] public Action<Transform> onDragReleased;
	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }
	UIScrollView scrollView { get { if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return mScrollView; } }

	Vector3 LocalCenter () {
		UIPanel p = mScrollView.panel;
		return new Vector3(p.baseClipRegion.x + p.clipOffset.x, p.baseClipRegion.y + p.clipOffset.y, 0f);
	}

	public void Recenter () {
		if (scrollView == null) return;
		Vector3 cc = LocalCenter();
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (mScrollView.transform.InverseTransformPoint(t.position) - cc).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn (Transform target) {
		if (scrollView == null) { mCenteredObject = null; return; }
		Transform panelTrans = mScrollView.transform;
		mCenteredObject = target.gameObject;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - LocalCenter();
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(mScrollView.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}

	public void OnDragFinished () {
		if (!enabled) return;
		Recenter();
		if (onDragReleased != null && mCenteredObject != null) onDragReleased(mCenteredObject.transform);
	}
}

public class UIWrapContent : MonoBehaviour {
	// The game's NGUI copy held the set page that stays shown here.
	public GameObject exception;
	Vector2 mClip = new Vector2(float.NaN, float.NaN);

	// cullContent: when the panel has scrolled, the children within half a view and one child (a view wide here) of its centre
	// are shown, the others hidden.
	void LateUpdate () {
		UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
		if (p == null || p.clipOffset == mClip) return;
		mClip = p.clipOffset;
		float centre = p.baseClipRegion.x + mClip.x - transform.localPosition.x;
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			// Children are only shown or hidden here, by their x distance, and are never moved.
			// NGUI's UIWrapContent moves children from one end to the other so that a few of them
			// wrap long content.
			if (t.gameObject != exception) t.gameObject.SetActive(Mathf.Abs(t.localPosition.x - centre) < 1.5f * p.baseClipRegion.z);
		}
	}
}
