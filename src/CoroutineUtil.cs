using System.Collections;
using UnityEngine;

/// <summary>
/// The CouroutineUtil class provides utility methods for coroutines
/// </summary>
public static class CoroutineUtil
{
		/// <summary>
		/// Waits on unscaled real time, so it still finishes when Time.timeScale is zero.
		/// </summary>
		public static IEnumerator WaitForRealSeconds (float time)
		{
				float start = Time.realtimeSinceStartup;
				while (Time.realtimeSinceStartup < start + time) {
						yield return null;
				}
		}
}
