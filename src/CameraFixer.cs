/*
 * At startup, sizes the NGUI camera from the screen aspect and lifts the root to match.
 */
using UnityEngine;

public class CameraFixer : MonoBehaviour {
	public float height,width,newheight;
	public float camerasize,offsetY;
	public Transform NGUIRoot;
	public Camera NGUICamera;
	void Start () {
		height = Screen.height;
		width = Screen.width;
		// For example, 1080x1920 gives newheight 2000, size 10 and offset 0, while 1080x2340 gives
		// 2437.5, 12.1875 and -218.75.
		newheight = 1125 * height / width;
		camerasize = newheight / 200;
		offsetY = (2000 - newheight ) / 2;

		if(NGUIRoot != null){
			NGUIRoot.position = new Vector3(NGUIRoot.position.x,camerasize,NGUIRoot.position.z);
		}

		NGUICamera.orthographicSize = camerasize;
		NGUICamera.transform.localPosition = new Vector3(NGUICamera.transform.localPosition.x, offsetY * 10, NGUICamera.transform.localPosition.z);
	}  
	
	void Update () {
	
	}
}
