using UnityEngine;

public class buttonstate1 : MonoBehaviour {
	
	public int idx;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Same rule as buttonstate, read from stageList2. idx must be within its stageDefinition.
		if(StageControllerUpgrade.Instance.stageList2.stageDefinition[idx].stageSize == Vector2.zero){
			GetComponent<UISprite>().color = Color.white;
			GetComponent<UIButton>().defaultColor = Color.white;
		}else{
			GetComponent<UISprite>().color = Color.green;
			GetComponent<UIButton>().defaultColor = Color.green;
		}
	}
}
