using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Runs actions queued from any thread on the main thread, in the next Update of the scene's Loom.
/// </summary>
public class Loom : MonoBehaviour {

	private static List<Action> _queued = new List<Action>();
	private List<Action> _running = new List<Action>();

	public static void QueueOnMainThread (Action action) {
		lock (_queued) {
			_queued.Add (action);
		}
	}

	void Update () {
		lock (_queued) {
			_running.Clear ();
			_running.AddRange (_queued);
			_queued.Clear ();
		}
		foreach (Action a in _running) {
			a ();
		}
	}
}
