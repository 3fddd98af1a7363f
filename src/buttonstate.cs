using UnityEngine;

public class buttonstate : MonoBehaviour {
	
	public int idx;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Recolours every frame. A zero stageSize shows white and any other size shows green.
		// defaultColor is set too, so NGUI hover and press transitions return to the same colour.
		if(StageControllerUpgrade.Instance.stageList.stageDefinition[idx].stageSize == Vector2.zero){
			GetComponent<UISprite>().color = Color.white;
			GetComponent<UIButton>().defaultColor = Color.white;
		}else{
			GetComponent<UISprite>().color = Color.green;
			GetComponent<UIButton>().defaultColor = Color.green;
		}
	}
}
