/*
 * Builds the level-select grid when the scene starts. Each section container gets 40 stage pieces
 * in two groups of 20, each styled from its saved cleared value and given the shared tween
 * references through its GoToStage component. Cleared stages and stars are then totalled per
 * section into GameObjectHelper, with the progress label and bar updated. Arcade mode unlocks once
 * the first section has 30 cleared stages. LockPanel, Note and the helper's per-set arrays use the
 * same section index, so each needs at least as many entries as StageListContainer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The CreateStage class provides methods for loading different sections, starting point of the level select page
/// </summary>
public class CreateStage : MonoBehaviour {
	/// <summary>
	/// The template that the number of stages depends on
	/// </summary>
	public GameObject StageListTemplate;
	/// <summary>
	/// List containers for the different sections
	/// </summary>
	public Transform[] StageListContainer;
	/// <summary>
	/// Lock panels used when the next sections are still not reached
	/// </summary>
	public GameObject[] LockPanel;
	/// <summary>
	/// Indicates whether the section will have new addition
	/// </summary>
	public GameObject[] Note;
	/// <summary>
	/// Size of the gap between the elements contained in the page
	/// </summary>
	public Vector2 dist;
	/// <summary>
	/// Only the height is read: pieces start a quarter of it lower, so 217 gives a 54.25 drop
	/// before the tween lifts them into place.
	/// </summary>
	public Vector2 templateDimension = new Vector2(194,217);
	public float delayEachPiece;
	public TweenRotation rotb1, rotb2, rotw1, rotw2, rotg1, rotg2;
	public TweenPosition posb1, posb2, posw1, posw2, posg1, posg2;

	void Start(){
		// Taller screens, such as 1136 by 640 with a ratio of 1.775, get 30 extra units of
		// vertical gap between rows.
		if(((float)Screen.height / (float)Screen.width) > 1.66F){
			dist = new Vector2(dist.x,dist.y + 30);
		}
		for(int p = 0; p < StageListContainer.Length; p++){
			int tempint = 0;
			float stars = 0;
			List<TweenAlpha> tweenContainer = new List<TweenAlpha>();

			// Sections are stored one-based in UnlockedSet, so container 0 is unlocked by the
			// value 1.
			if(GameData.Instance.data.UnlockedSet.Contains(p+1)){
				LockPanel[p].SetActive(false);	//Unlocks the page
				Note[p].SetActive(true);
			}else{
				LockPanel[p].SetActive(true);
				Note[p].SetActive(false);
			}
			
			for(int q = 0; q < 2; q++){	
				for(int i = 0; i < 20; i++){

					// Creates the stage piece
					Vector3 temppos = new Vector3((int)(i%4) * dist.x, Mathf.FloorToInt(i/4) * -dist.y, 0);
					GameObject temp = Instantiate (StageListTemplate,Vector3.zero, Quaternion.identity) as GameObject;
					// The stage index is (p*2+q)*20+i, so section 1, group 0, piece 3 is stage 43,
					// and the name keeps it modulo 40, giving 3.
					temp.name = (((p * 2 + q) * 20 + i)%40).ToString();
					temp.GetComponentInChildren<UILabel>().text = ((q*20)+ i + 1).ToString();
					//Sets the parameters of each of the pieces
					if(GameData.Instance.data.ClearedStage[((p*2)+q)*20 + i] >= 4){
						if(GameData.Instance.data.ClearedStage[((p*2)+q)*20 + i] == 4){
							temp.transform.FindChild("Stars").GetComponentInChildren<UISprite>().spriteName = "icon-1star";
							stars +=1;
						}else if(GameData.Instance.data.ClearedStage[((p*2)+q)*20 + i] == 6){
							temp.transform.FindChild("Stars").GetComponentInChildren<UISprite>().spriteName = "icon-2star";
							stars += 2;
						}else if(GameData.Instance.data.ClearedStage[((p*2)+q)*20 + i] == 7){
							temp.transform.FindChild("Stars").GetComponentInChildren<UISprite>().spriteName = "icon-3star";
							stars += 3;
						}
						temp.transform.FindChild("Tile").GetComponentInChildren<UISprite>().spriteName = "stage-tile-finish";
						temp.transform.FindChild("Sprite").GetComponentInChildren<UISprite>().enabled = false;
						temp.GetComponentInChildren<UILabel>().color = Color.black;
						temp.GetComponent<GoToStage>().isFinished = true;
						tempint += 1;
					}else{
						temp.transform.FindChild("Stars").GetComponentInChildren<UISprite>().enabled = false;
					}
					
				
					temp.GetComponent<TweenPosition>().from = new Vector3 (temppos.x, temppos.y - (templateDimension.y * 0.25f), temppos.z);
					temp.GetComponent<TweenPosition>().to = temppos;
					temp.GetComponent<TweenPosition>().delay = 0;
					// The fade-in is staggered by position within its group, so i restarts at 0
					// for the second group.
					temp.GetComponent<TweenAlpha>().delay = i * delayEachPiece;
					temp.GetComponent<GoToStage>().stagenumber = ((p*2)+q)*20 + i;
					// Every piece in this section receives the same list, which ends up holding
					// all 40 of its alpha tweens.
					temp.GetComponent<GoToStage>().alpha = tweenContainer;
					temp.GetComponent<GoToStage>().Black1Rot = rotb1;
					temp.GetComponent<GoToStage>().Black2Rot = rotb2;
					temp.GetComponent<GoToStage>().Black1Pos = posb1;
					temp.GetComponent<GoToStage>().Black2Pos = posb2;
					temp.GetComponent<GoToStage>().White1Rot = rotw1;
					temp.GetComponent<GoToStage>().White2Rot = rotw2;
					temp.GetComponent<GoToStage>().White1Pos = posw1;
					temp.GetComponent<GoToStage>().White2Pos = posw2;
					temp.GetComponent<GoToStage>().Grey1Rot = rotg1;
					temp.GetComponent<GoToStage>().Grey2Rot = rotg2;
					temp.GetComponent<GoToStage>().Grey1Pos = posg1;
					temp.GetComponent<GoToStage>().Grey2Pos = posg2;

					tweenContainer.Add(temp.GetComponent<TweenAlpha>());

					temp.transform.parent	= StageListContainer[p].FindChild("UIWrap/" + q.ToString() + "/Widget");
					temp.transform.localScale = new Vector3(1,1,1);
					// Set after parenting so the start position is local to the group widget,
					// matching the tween's from value.
					temp.transform.localPosition = new Vector3 (temppos.x, temppos.y - (templateDimension.y * 0.25f), temppos.z);
			
				}
			}
			StageListContainer[p].transform.parent.parent.FindChild("Panel/DeviceResolutionAdjuster/Note").GetComponent<UILabel>().text = tempint.ToString() + " / 40";
			// Three stars per stage across 40 stages: 60 stars fills the bar to 0.5.
			GameObjectHelper.Instance.ProgressList[p].value = stars/(40*3);
			GameObjectHelper.Instance.starsPerSet[p] = Mathf.RoundToInt(stars);
			GameObjectHelper.Instance.stageClearedPerSet[p] = tempint;
			if(tempint == 40){
				StageListContainer[p].transform.parent.parent.FindChild("Panel/DeviceResolutionAdjuster/Panel/Symbol").GetComponent<UISprite>().spriteName = "set-selection-white";
				StageListContainer[p].transform.parent.parent.FindChild("Panel/DeviceResolutionAdjuster/Panel/Symbol/Label").GetComponent<UILabel>().color = Color.black;
				StageListContainer[p].transform.parent.parent.FindChild("Panel/DeviceResolutionAdjuster/Panel/Symbol2").GetComponent<UISprite>().spriteName = "set-selection-white";
				StageListContainer[p].transform.parent.parent.FindChild("Panel/DeviceResolutionAdjuster/Panel/Symbol2/Label").GetComponent<UILabel>().color = Color.black;
			}
		}
		if(GameObjectHelper.Instance.stageClearedPerSet[0] >= 30){
			PlayerPrefs.SetInt("arcadeUnlocked",1);
			GameData.Instance.arcadeUnlocked = 1;
			GameObjectHelper.Instance.arcadeLock.alpha = 0;
		}
	}
	
	void Update () {
	
	}
}
