/*
 * Pairs each carousel child with the sprite at the same index under the sibling "Bullet" object,
 * lighting the centred item's bullet after a drag. Centring the last item during the arcade
 * tutorial ends the tutorial. Once the tutorial's fade finishes, coll2 returns the carousel to the
 * first item.
 */
using UnityEngine;
using System.Collections.Generic;
public class CarouselItemController : UICenterOnChild {

	List<Transform> itemList;
	List<UISprite> bulletList;
	void Start () {
		itemList = new List<Transform>();
		bulletList = new List<UISprite>();
		onDragReleased += delegate(Transform t){
			for(int i = 0;i<itemList.Count;i++){
				if(t == itemList[i]){
					bulletList[i].alpha = 1;
				}else{
					bulletList[i].alpha = .5f;
				}
			}
		};
		for(int i = 0;i<transform.childCount;i++){
			itemList.Add(transform.GetChild(i));
		}
		// Needs at least as many bullets as items, since item i lights bulletList[i].
		Transform bullets = transform.parent.parent.FindChild("Bullet");
		for(int i = 0;i<bullets.childCount;i++){
			bulletList.Add(bullets.GetChild(i).GetComponent<UISprite>());
		}

		onFinished += delegate{
				if(centeredObject.transform == itemList[itemList.Count -1] && GameObjectHelper.Instance.gameState == GameState.ARCADETUTORIAL){
					GameObjectHelper.Instance.gameState = GameState.NONE;
					GameObjectHelper.Instance.showCarouselTutorial(false);
					GameObjectHelper.Instance.ShowBackButton(true);
					GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.HomeAlpha,true);
					EventDelegate ed = new EventDelegate(this,"coll2");
					ed.oneShot = true;
					GameObjectHelper.Instance.CarouselTutorial.onFinished.Add(ed);
				
				}
		};
	}
	private void coll2(){
		CenterOn(itemList[0]);
		bulletList[0].alpha = 1;
		// Only the first and last bullets are reset here.
		bulletList[bulletList.Count - 1].alpha = .5f;
		GameObjectHelper.Instance.gameState = GameState.ARCADEHOME;
	}
}
