// Stand-in for Stan's SA_Singleton, plus the plumbing every plug-in stand-in shares (answers on the next frame, reset for tests).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public abstract class SA_Singleton<T> : EventDispatcher where T : SA_Singleton<T>, new() {
	static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = new T();
				PluginStubs.resets += () => _instance = null;
			}
			return _instance;
		}
	}
}

// A value of the game's own copy of a plug-in enum (enum_defines.cs), which this assembly can't see: compared by ordinal.
public struct PluginEnum {
	public readonly int value;

	public PluginEnum(int value) { this.value = value; }

	public static bool operator ==(PluginEnum a, Enum b) { return (object)b != null && a.value == Convert.ToInt32(b); }
	public static bool operator !=(PluginEnum a, Enum b) { return !(a == b); }
	public static bool operator ==(Enum b, PluginEnum a) { return a == b; }
	public static bool operator !=(Enum b, PluginEnum a) { return !(a == b); }
	public override bool Equals(object o) { return o is PluginEnum ? ((PluginEnum)o).value == value : o is Enum && this == (Enum)o; }
	public override int GetHashCode() { return value; }
	public override string ToString() { return value.ToString(); }
}

public static class PluginStubs {
	internal static Action resets;
	static PluginStubRunner runner;

	// Plug-ins answer asynchronously, as the native side does: on the next frame.
	internal static void Later(Action answer) {
		if (runner == null) {
			GameObject go = new GameObject("PluginStubs");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginStubRunner>();
		}
		runner.queue.Add(answer);
	}

	// For tests: forgets every plug-in's state (singletons, test-made ads, open dialogs, recorded GA events, static listeners).
	public static void Reset() {
		if (runner != null) runner.queue.Clear();
		Action r = resets;
		resets = null;
		if (r != null) r();
		AndroidDialog.Open.Clear();
		GA.Events.Clear();
		AdColony.ADCAdManager.Clear();
		ChartboostSDK.Chartboost.Clear();
		Vungle.Clear();
		AdBuddizManager.Clear();
		WPresage.Clear();
	}
}

public class PluginStubRunner : MonoBehaviour {
	internal List<Action> queue = new List<Action>();

	void Update() {
		List<Action> now = queue;
		queue = new List<Action>();
		foreach (Action a in now) {
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}
	}
}
