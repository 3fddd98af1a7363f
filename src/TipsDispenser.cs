/*
 * Keeps a single scene-wide instance holding a list of tips. Dispense is static and puts a random
 * tip into the shared helper's tips label. It also shows an extra tipsCur element only when the
 * tip at index 11 is picked.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipsDispenser : MonoBehaviour {
	
	public List<string> tipsList;
	
	private static TipsDispenser instance;
	
	public static TipsDispenser Instance
	{
		get
		{
			return instance;
		}
	}
	
	/// <summary>
	/// The first instance to wake stays. Any later one logs an error and isn't stored.
	/// </summary>
	private void Awake()
    {
        if (instance != null)
			Debug.LogError("Multiple instances");
        else
			instance = this;
    }
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Needs Awake to have set the instance. Random.Range with integers leaves out the maximum, so
	/// the index runs from 0 to Count-1. An empty list makes the lookup throw.
	/// </summary>
	public static void Dispense()
	{
		MonoBehaviour.print(instance.gameObject.name);
		int randomDispenser = Random.Range(0,Instance.tipsList.Count);
		GameObjectHelper.Instance.tipsContent.text = Instance.tipsList[randomDispenser];
		
		// Any other tip sets alpha to 0.001 rather than 0, which hides tipsCur almost completely.
		if (randomDispenser == 11)
		{
			GameObjectHelper.Instance.tipsCur.alpha = 1;
		}
		else
		{
			GameObjectHelper.Instance.tipsCur.alpha = 0.001f;
		}
	}
	
	void Update () {
	
	}
}
