using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Serialization;

/// <summary>
/// Shows how many stages in this list are finished, out of 40.
/// </summary>
public class Note : MonoBehaviour
{
	public GoToStage[] stage;
	// Use this for initialization
	UILabel lbl;
	void Start ()
	{
		lbl = GetComponent<UILabel>();
		stage = transform.parent.parent.FindChild("StageListContainer").GetComponentsInChildren<GoToStage>();
		StartCoroutine("Do");
	}

	IEnumerator Do()
	{
		while(true)
		{
			// Recounted every 0.15 seconds instead of on events, so the label follows changes on
			// its own.
			lbl.text = (stage.Count(x => x.isFinished == true)).ToString() + " / 40";
			yield return new WaitForSeconds(0.15f);
		}
	}
}
