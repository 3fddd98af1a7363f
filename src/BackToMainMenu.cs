/*
 * Handles the back control for two groups of screens. From set selection or either home screen, it
 * restores the Play, Store and Arc buttons and reverses the sphere's scale tween, finishing in
 * coll. From the arcade leaderboard, it hides the board and finishes in coll2 or coll3, depending
 * on the screen that opened it. While waiting, the state is NONE and the collider is off, so
 * clicks in between do nothing.
 */
using UnityEngine;

public class BackToMainMenu : MonoBehaviour {
	public Transform Play;
	public Transform Store;
	public Transform Arc;
	public TweenAlpha arcPlayAlpha,boardAlpha,RealStoreAlpha;
	public TweenPosition arcPlayPos,boardPos;
	void Start () {
	
	}
	
	public void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.SET_SELECTION || GameObjectHelper.Instance.gameState == GameState.ARCADEHOME || GameObjectHelper.Instance.gameState == GameState.ZENHOME){

			collider.enabled = false;


			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.StoreAndSocial,false);
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}
			GameObjectHelper.Instance.ShowBackButton(false);
			GameObjectHelper.Instance.Container.SetActive(true);
			GameObjectHelper.Instance.sphere.SetActive(true);

			RealStoreAlpha.from = 0;
			RealStoreAlpha.to = 1f;
			RealStoreAlpha.enabled = true;
			RealStoreAlpha.ResetToBeginning();
			RealStoreAlpha.PlayForward();

			// The three buttons are stacked at y 500, 0 and -500, fully opaque and clickable
			// again.
			Arc.localPosition = new Vector3(0, 500f, 0);
			Arc.GetComponent<UISprite>().alpha = 1f;
			Arc.collider.enabled = true;

			Play.localPosition = new Vector3(0, 0, 0);
			Play.GetComponent<UISprite>().alpha = 1f;
			Play.collider.enabled = true;
			
			Store.localPosition = new Vector3(0, -500f, 0);
			Store.GetComponent<UISprite>().alpha = 1f;
			Store.collider.enabled = true;


			
			// Needs at least two TweenScale components on the sphere; the second is rewound in
			// reverse and played back.
			TweenScale[] nn = GameObjectHelper.Instance.sphere.GetComponents<TweenScale>();
			nn[1].PlayReverse();
			nn[1].ResetToBeginning();
			nn[1].PlayReverse();

			// oneShot drops the delegate after it fires, so coll runs once per click, not on every
			// later finish of this tween.
			EventDelegate ed = new EventDelegate(this, "coll");
			ed.oneShot = true;
			nn[1].onFinished.Add(ed);
			
			if(GameObjectHelper.Instance.gameState == GameState.ARCADEHOME){
				GameObjectHelper.Instance.StartCoroutine("ChangeBG",GameObjectHelper.Instance.OST);
			}

			GameObjectHelper.Instance.gameState = GameState.NONE;

		}else if(GameObjectHelper.Instance.gameState == GameState.ARCADELEADERBOARD){

			collider.enabled = false;

			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}

			// Returning to the scoreboard reverses it over 0.5 s with no delay; coll2 rebuilds the
			// arcade home when it finishes.
			if(GameObjectHelper.Instance._prevLeaderboardState == GameState.ARCADESCOREBOARD){
				GameObjectHelper.Instance.ArcadeScoreboard.delay = 0;
				GameObjectHelper.Instance.ArcadeScoreboard.duration = 0.5f;
				GameObjectHelper.Instance.ArcadeScoreboard.PlayReverse();

				EventDelegate ed = new EventDelegate(this, "coll2");
				ed.oneShot = true;
				GameObjectHelper.Instance.ArcadeScoreboard.onFinished.Add(ed);

				GameObjectHelper.Instance.arcadescoreanimation.hidePlay();

			}else if(GameObjectHelper.Instance._prevLeaderboardState == GameState.ARCADEHOME){
				// Returning to the arcade home waits on the leaderboard container's finish
				// instead.
				EventDelegate ed = new EventDelegate(this, "coll3");
				ed.oneShot = true;
				GameObjectHelper.Instance.LeaderboardContainer.onFinished.Add(ed);
			
			}
			GameObjectHelper.Instance.showLeaderboard(false);
			GameObjectHelper.Instance.gameState = GameState.NONE;
		}
	}
	/// <summary>
	/// Re-enables the button, marks the main menu as current and deactivates the selection and
	/// arcade panels.
	/// </summary>
	private void coll(){
		collider.enabled = true;
		GameObjectHelper.Instance.isMainMenu = true;
		GameObjectHelper.Instance.gameState = GameState.MAINMENU;
		GameObjectHelper.Instance.setSelection.SetActive(false);
		GameObjectHelper.Instance.ArcadePanel.SetActive(false);
		
		// An ad check runs when no ad has been shown or when GlobalAdTimer plus 100 still exceeds
		// GlobalAdTime, after a timer is advanced by a settings value.
		if(AdsController.Instance.AdShown == 0 || AdsController.Instance.GlobalAdTimer + 100 > AdsController.Instance.GlobalAdTime){
			AdsController.Instance.VungleTimer += AdsController.Instance.settings.f[1];
			AdsController.Instance.AdCheck(null);
		}
	}

	private void coll2(){
		// The play control starts after 0.4 s and runs for 1 s; the board starts after 0.7 s, so
		// it follows 0.3 s behind.
		arcPlayAlpha.duration = arcPlayPos.duration = 1f;
		arcPlayAlpha.delay = arcPlayPos.delay = .4f;
		boardAlpha.delay = boardPos.delay = .7f;
		arcPlayAlpha.enabled = arcPlayPos.enabled = true;
		arcPlayAlpha.PlayForward();
		arcPlayPos.PlayForward();
		boardAlpha.PlayForward();
		boardPos.PlayForward();
		
		// The PlayForward calls above fix the direction, so these resets rewind to the start
		// before the final play.
		arcPlayAlpha.ResetToBeginning();
		arcPlayPos.ResetToBeginning();
		boardAlpha.ResetToBeginning();
		boardPos.ResetToBeginning();
		
		arcPlayAlpha.PlayForward();
		arcPlayPos.PlayForward();
		boardAlpha.PlayForward();
		boardPos.PlayForward();
		collider.enabled = true;
		GameObjectHelper.Instance.gameState = GameState.ARCADEHOME;
		GameObjectHelper.Instance.HomeArcade.SetActive(true);
	}
	private void coll3(){

		arcPlayAlpha.duration = arcPlayPos.duration = 1f;
		arcPlayAlpha.delay = arcPlayPos.delay = .4f;
		boardAlpha.delay = boardPos.delay = .7f;
		arcPlayAlpha.enabled = arcPlayPos.enabled = true;
		// Unlike coll2, the play slide is set to run from y -1150 up to -950, its collider is
		// re-enabled, and the home group fades back in.
		arcPlayPos.from = new Vector3(0,-1150,-36);
		arcPlayPos.to = new Vector3(0, -950,-36);
		arcPlayPos.collider.enabled = true;
		arcPlayAlpha.PlayForward();
		arcPlayPos.PlayForward();
		boardAlpha.PlayForward();
		boardPos.PlayForward();
		
		arcPlayAlpha.ResetToBeginning();
		arcPlayPos.ResetToBeginning();
		boardAlpha.ResetToBeginning();
		boardPos.ResetToBeginning();
		
		arcPlayAlpha.PlayForward();
		arcPlayPos.PlayForward();
		boardAlpha.PlayForward();
		boardPos.PlayForward();
		GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.HomeAlpha,true);
		collider.enabled = true;
		GameObjectHelper.Instance.gameState = GameState.ARCADEHOME;
	}
}
