// Stand-in for NGUI: touch input (UICamera, UIButton, UIEventListener, UIDragDropItem).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour {
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static GameObject hoveredObject;
}

public class UIButton : MonoBehaviour {
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] Color mDefaultColor = Color.white;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }
	public bool isEnabled {
		// Only a 3D collider counts here. NGUI's UIButton also treats the button as enabled when
		// it has an enabled Collider2D.
		get { if (!enabled) return false; Collider col = collider; return col != null && col.enabled; }
		set { Collider col = collider; if (col != null) col.enabled = value; }
	}

	protected void OnClick () {
		if (current == null && isEnabled) {
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate (GameObject go);
	[NonSerialized] public VoidDelegate onClick;

	void OnClick () { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get (GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIDragDropItem : MonoBehaviour {
	protected Transform mTrans;
	bool mDragging;

	protected virtual void Start () { mTrans = transform; }

	// A drag starts on the first move after a press; a press and release without a move is a tap only.
	protected void OnDrag (Vector2 delta) {
		if (!enabled) return;
		if (!mDragging) { mDragging = true; OnDragDropStart(); }
		OnDragDropMove(new Vector3(delta.x, delta.y, 0f));
	}

	protected void OnPress (bool isPressed) {
		if (isPressed || !mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart () { }
	protected virtual void OnDragDropMove (Vector3 delta) { mTrans.localPosition += delta; }
	protected virtual void OnDragDropRelease (GameObject surface) { }
}
