// Stand-in for NGUI: EventDelegate, a call of a method by name on a MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate {
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot = false;
	[NonSerialized] Action mCached;

	public EventDelegate (MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool isValid { get { return mTarget != null && !string.IsNullOrEmpty(mMethodName); } }

	public bool Execute () {
		if (!isValid) return false;
		if (mCached == null) {
			MethodInfo mi = null;
			for (Type t = mTarget.GetType(); t != null && mi == null; t = t.BaseType)
				mi = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (mi == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return false; }
			mCached = (Action)Delegate.CreateDelegate(typeof(Action), mTarget, mi);
		}
		mCached();
		return true;
	}

	public static void Execute (List<EventDelegate> list) {
		if (list == null) return;
		for (int i = 0; i < list.Count; ) {
			EventDelegate del = list[i];
			if (del != null) {
				try { del.Execute(); } catch (Exception ex) { Debug.LogException(ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	/// <summary>
	/// Only another EventDelegate with the same target and method name counts as equal here. NGUI's
	/// EventDelegate can also be compared with a plain callback delegate.
	/// </summary>
	public override bool Equals (object obj) {
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		return ReferenceEquals(this, d) || (mTarget == d.mTarget && mMethodName == d.mMethodName);
	}
	public override int GetHashCode () { return 0; }
}
