/*
 * After a drag, lights bullet 0 if the centred child is named "0", otherwise bullet 1, dimming the
 * other to half.
 */
using UnityEngine;
public class BulletController : UICenterOnChild {

	
	void Start () {
		onDragReleased += delegate(Transform t){
			if(t.name == "0"){
				GameObjectHelper.Instance.Bullet[0].alpha = 1;
				GameObjectHelper.Instance.Bullet[1].alpha = .5f;
			}else{
				GameObjectHelper.Instance.Bullet[0].alpha = .5f;
				GameObjectHelper.Instance.Bullet[1].alpha = 1;
			}
		};
	}
}
