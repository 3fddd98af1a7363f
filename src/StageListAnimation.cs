using UnityEngine;

/// <summary>
/// On a set page's panel (ScrollViewItem/Panel/DeviceResolutionAdjuster/Panel). A tap in set
/// selection opens an unlocked set: this page becomes the current one and its stage list slides in.
/// A locked set only answers with the locked sound.
/// </summary>
public class StageListAnimation : MonoBehaviour {

	public TweenScale Line, Line2, Back;
	public GameObject PanelLine, Nav, Note;
	public UISprite Symbol, Symbol2;
	public UILabel SymbolLabel, SymbolLabel2;
	public TweenScale SymbolScale, SymbolScale2, WhiteScale, WhiteScale2;
	public TweenRotation SymbolRot;
	public TweenAlpha WhiteAlpha;

	bool isBack;

	void OnClick() {
		GameObjectHelper helper = GameObjectHelper.Instance;
		if (helper.gameState != GameState.SET_SELECTION)
			return;

		// UnlockedSet holds 1-based set numbers.
		int set = helper.ScrollViewItem.IndexOf(transform.parent.parent.parent);
		if (!GameData.Instance.data.UnlockedSet.Contains(set + 1)) {
			if (!helper.sound.mute)
				helper.sound.PlayOneShot(helper.LockedSound);
			Achievement.Unlock(1);
			if (Achievement.isDirty)
				GameData.Instance.Save();
			return;
		}

		if (!helper.sound.mute)
			helper.sound.PlayOneShot(helper.SetSound);

		helper.CurrentPanel = gameObject;
		helper.CurrentStageListContainer = helper.createStage.StageListContainer[set].gameObject;
		helper.CurrentPanelLine = PanelLine;
		helper.CurrentNav = Nav;
		helper.CurrentNote = Note;
		helper.CurrentBack = Back.gameObject;
		helper.CurrentSymbol = Symbol;
		helper.CurrentSymbol2 = Symbol2;
		helper.CurrentSymbolLabel = SymbolLabel;
		helper.CurrentSymbolLabel2 = SymbolLabel2;
		helper.CurrentSymbolScale = SymbolScale;
		helper.CurrentSymbolScale2 = SymbolScale2;
		helper.CurrentSymbolRot = SymbolRot;
		helper.CurrentWhiteScale = WhiteScale;
		helper.CurrentWhiteScale2 = WhiteScale2;
		helper.CurrentWhiteAlpha = WhiteAlpha;
		helper.CurrentProgress = helper.ProgressList[set];

		StartAnimation();
	}

	/// <summary>
	/// Opens the page: the panel slides, the symbol goes, the lines, the back button, the stage
	/// tiles and the page bullets come in. Set selection input stays off until Close.
	/// </summary>
	public void StartAnimation() {
		GameObjectHelper helper = GameObjectHelper.Instance;
		CancelInvoke("Closed");
		helper.gameState = GameState.STAGE_SELECTION;
		collider.enabled = false;
		transform.parent.parent.parent.collider.enabled = false;
		helper.scrollView.enabled = false;

		PanelLine.SetActive(true);
		Line.gameObject.SetActive(true);
		Line2.gameObject.SetActive(true);
		Back.gameObject.SetActive(true);
		Back.collider.enabled = true;
		helper.CurrentStageListContainer.SetActive(true);

		TweenPosition panel = PlayPage(true);

		foreach (GoToStage stage in helper.CurrentStageListContainer.GetComponentsInChildren<GoToStage>()) {
			Play(stage.GetComponent<TweenPosition>(), true);
			Play(stage.GetComponent<TweenAlpha>(), true);
		}
		helper.BulletAlpha.delay = panel.duration;
		helper.ShowBullet(true);
	}

	/// <summary>
	/// Plays the opening backwards. Called from the page's back button (and the back key); only
	/// then does set selection come back when the page has closed.
	/// </summary>
	public void Close() {
		GameObjectHelper helper = GameObjectHelper.Instance;
		isBack = helper.gameState == GameState.STAGE_SELECTION;
		if (isBack) {
			helper.gameState = GameState.NONE;
			if (!helper.sound.mute)
				helper.sound.PlayOneShot(helper.BackSound);
		}
		Back.collider.enabled = false;

		TweenPosition panel = PlayPage(false);

		foreach (GoToStage stage in helper.CurrentStageListContainer.GetComponentsInChildren<GoToStage>()) {
			TweenAlpha alpha = stage.GetComponent<TweenAlpha>();
			alpha.delay = 0;
			Play(alpha, false);
		}
		helper.ShowBullet(false);
		Invoke("Closed", panel.duration);
	}

	void Closed() {
		GameObjectHelper helper = GameObjectHelper.Instance;
		Line.gameObject.SetActive(false);
		Line2.gameObject.SetActive(false);
		Back.gameObject.SetActive(false);
		helper.CurrentStageListContainer.SetActive(false);
		// GoToStage hid the sets beside this one.
		foreach (Transform item in helper.ScrollViewItem)
			item.gameObject.SetActive(true);
		collider.enabled = true;
		transform.parent.parent.parent.collider.enabled = true;
		helper.scrollView.enabled = true;
		if (isBack)
			helper.gameState = GameState.SET_SELECTION;
	}

	// The page's own tweens, forward to open and backward to close; ClearedStageAnimation leaves long delays on some.
	TweenPosition PlayPage(bool open) {
		TweenPosition panel = GetComponent<TweenPosition>();
		TweenAlpha note = Note.GetComponent<TweenAlpha>();
		panel.delay = SymbolScale.delay = SymbolScale2.delay = SymbolRot.delay = note.delay = 0;
		foreach (UITweener tween in new UITweener[] { panel, Line, Line2, Back, SymbolScale, SymbolScale2, SymbolRot })
			Play(tween, open);
		Play(note, !open);
		FadeNav(open ? 0 : 1);
		return panel;
	}

	void FadeNav(float to) {
		TweenAlpha nav = Nav.GetComponent<TweenAlpha>();
		nav.from = Nav.GetComponent<UIPanel>().alpha;
		nav.to = to;
		nav.delay = 0;
		nav.enabled = true;
		nav.ResetToBeginning();
	}

	static void Play(UITweener tween, bool forward) {
		tween.enabled = true;
		if (forward) {
			tween.PlayForward();
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		else {
			tween.PlayReverse();
			tween.ResetToBeginning();
			tween.PlayReverse();
		}
	}
}
