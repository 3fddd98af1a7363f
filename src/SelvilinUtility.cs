/*
 * Keeps one persistent audio player with a background track and two effect channels, and adds
 * static helpers for random chance, shuffling, spacing, targeting and ranking. The static audio
 * members all go through the one stored instance, so Awake must run before any of them is used.
 * Background swaps and fades run as coroutines started by name on that instance, which is kept
 * across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class SelvilinUtility : MonoBehaviour {
	#region Singleton
	private static SelvilinUtility instance;
	
	public static SelvilinUtility Instance {
		get {
			return instance;
		}
	}
	#endregion
	
	public AudioSource BG;
	public AudioSource SFX1;
	public AudioSource SFX2;

	public static bool isSFX1Mute{
		get{
			return instance.SFX1.mute;
		}
	}
	
	public static bool isSFX2Mute{
		get{
			return instance.SFX2.mute;
		}
	}

	public static bool isSFX2Playing{
		get{
			return instance.SFX2.isPlaying;
		}
	}
	
	#region FUNCTION
	void Awake(){
		// A later duplicate logs an error and leaves the first instance in place; the duplicate is
		// not destroyed.
		if (instance != null)
			Debug.LogError("Multiple instances");
		else {
			instance = this;
			
			DontDestroyOnLoad(gameObject);
		}
	}


	public static bool randomByPercentage(float chance)
	{
		UnityEngine.Random.seed = UnityEngine.Random.Range(0,10000);
		
		// The integer Range excludes 100, so 0 to 99 are drawn: chance 30 passes on 0..29, which
		// is 30 of 100 outcomes, and chance 0 never passes.
		if(UnityEngine.Random.Range(0,100) < chance)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static string ReverseString(string s)
	{
		char[] charArray = s.ToCharArray();
		Array.Reverse( charArray );
		return new string( charArray );
	}
	
	public static float Fraction(float from, float to, float position, float total)
	{
		// With one item, position/(total-1) would divide by zero, so the midpoint is used instead.
		if (total == 1) {
			return Mathf.Lerp (from, to, .5f);
		}
		// With from 0, to 10, position 2 and total 5, t is 0.5 and the result is 5; position 0
		// maps to from and position total-1 maps to to.
		return Mathf.Lerp(from, to, position / (total - 1));
	}
	
	public static float EvenDistributionFromCenter(float distance, float position, float total)
	{
		// Spacing is distance+1, centred on zero: distance 1 and total 3 give -2, 0 and 2 for
		// positions 0, 1 and 2.
		return (total - 1) * (-(distance + 1) / 2) + (distance + 1) * position;
	}
	
	private static System.Random _random = new System.Random ();
	
	public static void Shuffle<T> (T[] array)
	{
		int n = array.Length;
		for (int i = 0; i < n; i++) {
			// Picks r from i to n-1 inclusive and swaps it into slot i, a Fisher–Yates shuffle
			// done in place.
			int r = i + (int)(_random.NextDouble() * (n - i));
			T t = array[r];
			array[r] = array[i];
			array[i] = t;
		}
	}

	public enum RankSystem {Simple, Tournament}
	
	public enum PositionRule {GreaterThanX, LessThanX, GreaterThanY, LessThanY, None}
	
	/// <summary>
	/// Returns the nearest transform by squared distance, skipping nulls and myPos itself; it
	/// returns null if nothing qualifies.
	/// </summary>
	public static Transform GetClosestObject(Transform myPos, Transform[] enemies, float tolerance, PositionRule rule = PositionRule.None) {
		Transform bestTarget = null;
		float closestDistanceSqr = Mathf.Infinity;
		
		
		foreach(Transform potentialTarget in enemies) {
			
			if(potentialTarget == null)
				continue;
			if(myPos == potentialTarget)
				continue;
			
			// The tolerance widens the side check; the candidate itself is not moved.
			if(rule == PositionRule.GreaterThanX){
				// With tolerance 0.5, a candidate at x 1.6 still passes against myPos at x 2,
				// because 2.1 is not below 2.
				if(potentialTarget.position.x + tolerance < myPos.position.x)
					continue;
			}
			else if(rule == PositionRule.GreaterThanY){
				if(potentialTarget.position.y + tolerance < myPos.position.y)
					continue;
			}
			else if(rule == PositionRule.LessThanX){
				if(potentialTarget.position.x - tolerance > myPos.position.x)
					continue;
			}
			else if(rule == PositionRule.LessThanY){
				if(potentialTarget.position.y - tolerance > myPos.position.y)
					continue;
			}
			
			Vector3 directionToTarget = potentialTarget.position - myPos.position;
			float dSqrToTarget = directionToTarget.sqrMagnitude;
			if(dSqrToTarget < closestDistanceSqr){
				closestDistanceSqr = dSqrToTarget;
				bestTarget = potentialTarget;
			}
		}
		
		return bestTarget;
	}
	
	public static float AngleBetweenTwoVector(Vector3 v1, Vector3 v2){
		// Gives the direction from v1 to v2 in degrees, between -180 and 180; v1 (0,0) and v2
		// (0,1) give 90.
		return Mathf.Atan2(v2.y - v1.y, v2.x - v1.x) * Mathf.Rad2Deg;
	}
	
	public class RankHelper
	{
		public int Index;
		
		public float ArbitraryValue;
		
		public float RealValue;
	}
	
	public static int[] Ranking(float[] myArray, int[] arbitraryArray)
	{
		SelvilinUtility.RankHelper[] tempWithIndex = new SelvilinUtility.RankHelper[myArray.Length];
		int[] ranking = new int[4];
		
		for (int i = 0; i < tempWithIndex.Length; i++)
		{
			tempWithIndex[i] = new SelvilinUtility.RankHelper();
			tempWithIndex[i].Index = i;
			tempWithIndex[i].RealValue = myArray[i];
			// Adds a tie-breaker below 1 that grows as the arbitraryArray entry shrinks: equal
			// values of 5 with entries 1 and 2 become 5.999 and 5.998, so entry 1 ranks higher.
			tempWithIndex[i].ArbitraryValue = myArray[i] + ((1000f - arbitraryArray[i]) / 1000f);
		}
		
		Array.Sort (tempWithIndex, delegate (SelvilinUtility.RankHelper x, SelvilinUtility.RankHelper y) { return y.ArbitraryValue.CompareTo(x.ArbitraryValue); });
		
		for (int i = 0; i < tempWithIndex.Length; i++)
		{
			// After the descending sort, ranking[k] holds the original index of the k-th highest
			// entry.
			ranking[i] = tempWithIndex[i].Index;
		}
		return ranking;
	}
	
	public static void tes(){
		int [] A = {1, 2, 3, 4};
		// Adds each element to the one before it, so {1,2,3,4} prints "3 5 7 ".
		int[] result = A.Skip(1).Select((x, index) => x + A[index]).ToArray();
		string test = string.Empty;
		for(int i = 0; i< result.Length; i++){
			test += result[i] + " ";
		}

		print(test);
	}
	
	public static void ChangeBG(AudioClip newAudio){
		instance.StartCoroutine("DoChangeBG", newAudio);
	}
	
	public IEnumerator DoChangeBG(AudioClip newAudio){
		for(float t = 0f; t < 1f; t += Time.deltaTime/1f) {
			float newA = Mathf.Lerp(0f, 1f, t);
			// Volume follows 1-t down over about one second but is never raised, so a quieter
			// track keeps its level until the curve falls below it.
			instance.BG.volume = 1-newA > instance.BG.volume? instance.BG.volume : 1-newA;
			yield return null;
		}
		
		instance.BG.clip = newAudio;
		// A muted source gets the new clip but is not started.
		if(!instance.BG.mute)
			instance.BG.Play();
		
		for(float t = 0f; t < 1f; t += Time.deltaTime/1f) {
			float newA = Mathf.Lerp(0f, 1f, t);
			instance.BG.volume = newA;
			yield return null;
		}
		
		yield return null;
	}
	
	public static void PlaySFX1(AudioClip newAudio){
		if(!instance.SFX1.mute){
			instance.SFX1.volume = 1f;
			// PlayOneShot lets overlapping clips layer on the one source.
			instance.SFX1.PlayOneShot(newAudio);
		}
	}

	public static void PlaySFX2(AudioClip newAudio){
		if(!instance.SFX2.mute){
			instance.SFX2.volume = 1f;
			// Replacing the clip and calling Play cuts off whatever SFX2 was playing.
			instance.SFX2.clip = newAudio;
			instance.SFX2.Play();
		}
	}

	public static void FadeOutSound(AudioSource audio, float duration){
		// Starting a coroutine by name passes a single object, so the source and the duration
		// travel in a table under keys "a" and "b".
		Hashtable ht = new Hashtable();
		ht["a"] = audio;
		ht["b"] = duration;
	
		instance.StartCoroutine("DoFadeOutSound", ht);
	}

	public IEnumerator DoFadeOutSound(Hashtable ht){
		AudioSource audio = (AudioSource)ht["a"];
		float duration = (float)ht["b"];

		// The step is deltaTime/duration, so t reaches 1 after about duration seconds; a duration
		// of 0 makes the step infinite, and the body runs once.
		for(float t = 0f; t < 1f; t += Time.deltaTime/duration) {
			float newA = Mathf.Lerp(0f, 1f, t);
			audio.volume = 1-newA > audio.volume? audio.volume : 1-newA;
	
		print("volume : " + audio.volume);
			yield return null;

		}
	}

	public static void StopSFX2(){
		instance.SFX2.Pause();
	}
	
	#endregion
}
