/*
 * Builds the store screens, pop-ups, notices and effect prefabs under the UI root, and stores each
 * reference in a GameObjectHelper field for the game's scripts. The item store and the cash store
 * are panels that Slide parks 2500 units below their place, so their tweens bring them in. Buy
 * makes the purchase buttons, and Price then hangs price labels under buttons found by name, so it
 * must run after them. Balance labels from three parents are gathered and written once at the end.
 * Build calls this after BuildArcade, which supplies goh.HomeArcade.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Item store, cash store, sale and notice pop-ups, the effect prefabs.
public static partial class GameScene {
    static void BuildStore() {
        var bal = new List<UILabel>();
        // item store: points for items
        var store = Go("StoreObject", ui);
        goh.StoreObject = store;
        // The panel starts at its place minus 2500 in y, and the tween's forward run carries it to
        // where it was made.
        goh.StorePosition = Slide(Add<TweenPosition>("Store", store.transform));
        var s = goh.StorePosition.transform;
        bal.Add(Add<UILabel>("Balance", s));
        Button<CloseStore>("Close", s, 850);
        Button<GoToStore2>("CashStore", s, 700);
        var free = Button<IWantAd>("FreePoints", s, 550);
        // Get adds a UISprite if the button has none; the label is read from the button's child
        // named Label.
        goh.freepoint = new[] { free.Get<UISprite>() };
        goh.freelabel = new[] { free.transform.FindChild("Label").GetComponent<UILabel>() };
        // Each item with three amounts gives three buttons, 12 in all, named like SOLUTION_3, each
        // buying that amount.
        var items = new[] { (PurchaseItem.Item.SOLUTION, new[] { 1, 3, 5 }), (PurchaseItem.Item.TRACKBACK, new[] { 1, 5, 10 }),
            (PurchaseItem.Item.SKIP, new[] { 1, 5, 15 }), (PurchaseItem.Item.TIME_EXTENDER, new[] { 1, 5, 10 }) };
        // y drops by 100 before each use, so the first button sits at 300 and the twelfth at 400 -
        // 12*100 = -800.
        float y = 400;
        foreach (var (item, amounts) in items)
            foreach (var n in amounts) Buy(s, item + "_" + n, item, n, y -= 100);
        // the item counts shown in the store, beside the in-game ones
        goh.colorText = goh.colorText.Append(Add<UILabel>("SolutionCount", s)).ToArray();
        goh.trackText = goh.trackText.Append(Add<UILabel>("TrackbackCount", s)).ToArray();
        goh.skipText = goh.skipText.Append(Add<UILabel>("SkipCount", s)).ToArray();
        goh.timeExtenderText = goh.timeExtenderText.Append(Add<UILabel>("TimeExtenderCount", s)).ToArray();

        // cash store: money for points and goods
        var cash = Go("StoreObject2", ui);
        goh.StoreObject2 = cash;
        goh.StorePosition2 = Slide(Add<TweenPosition>("Store2", cash.transform));
        // This bottom panel also slides, but nothing below is parented to it, since c is the upper
        // panel's transform.
        goh.StorePosition3 = Slide(Add<TweenPosition>("Store2Bottom", cash.transform));
        var c = goh.StorePosition2.transform;
        bal.Add(Add<UILabel>("Balance", c));
        Button<BackToStore>("Back", c, 850);
        // The restore label is a sibling on the panel, not a child of the button.
        Button<RestorePurchase>("Restore", c, 700).label = Add<UILabel>("RestoreLabel", c);
        // Eight cash items at 100 apart run from 300 down to -400, which leaves -500 and -600 free
        // for the two info buttons.
        y = 400;
        foreach (var item in new[] { PurchaseItem.Item.POINTS_5000, PurchaseItem.Item.POINTS_15000, PurchaseItem.Item.POINTS_25000,
            PurchaseItem.Item.POINTS_50000, PurchaseItem.Item.REMOVE_ADS, PurchaseItem.Item.POINT_DOUBLER,
            PurchaseItem.Item.TIME_EXTENDER_MASTER, PurchaseItem.Item.ZEN_MODE })
            Buy(c, item.ToString(), item, 1, y -= 100);
        // FindChild finds the button by its enum name, because the loop above names each cash
        // button item.ToString().
        goh.IAPCollider = new[] { c.FindChild("REMOVE_ADS").GetComponent<BoxCollider>() };
        // The no-ads holder has only two labels in use; its third label is made but discarded.
        goh.NoAdsPriceHolder = Price(c, "REMOVE_ADS", out goh.NoAdsPriceLabelA, out goh.NoAdsPriceLabelB, out _);
        goh.DoublerPriceHolder = Price(c, "POINT_DOUBLER", out goh.DoublerPriceLabelA, out goh.DoublerPriceLabelB, out goh.DoublerPriceLabelC);
        goh.ExtenderMasterPriceHolder = Price(c, "TIME_EXTENDER_MASTER", out goh.ExtenderMasterPriceLabelA, out goh.ExtenderMasterPriceLabelB, out goh.ExtenderMasterPriceLabelC);
        goh.DoublerPriceHolder2 = Add<UISprite>("DoublerPriceHolder2", c, typeof(BoxCollider));
        goh.ExtenderMasterPriceHolder2 = Add<UISprite>("ExtenderMasterPriceHolder2", c, typeof(BoxCollider));
        // goh.balText ends with three labels, in order: item store, cash store and arcade home.
        bal.Add(Add<UILabel>("Balance", goh.HomeArcade.transform));
        goh.balText = bal.ToArray();

        // pop-ups: each opens with its first TweenScale and closes with its second
        TweenAlpha Pop(string name, params System.Type[] more) {
            // The name gets a UIPanel carrying one TweenAlpha and two TweenScale components, and
            // the caller's extra types go on the same object.
            var p = Add<UIPanel>(name, ui, typeof(TweenAlpha), typeof(TweenScale), typeof(TweenScale));
            foreach (var t in more) p.gameObject.AddComponent(t);
            return p.Get<TweenAlpha>();
        }
        goh.SalePop = Pop("SalePop");
        Button<CancelSaleItemPop>("Cancel", goh.SalePop.transform, -400);
        Buy(goh.SalePop.transform, "Buy", PurchaseItem.Item.EVENT_ARCADE, 1, -200);
        goh.SalePointDoubler = Pop("SalePointDoubler");
        Button<CancelSalePointDoubler>("Cancel", goh.SalePointDoubler.transform, -400);
        Buy(goh.SalePointDoubler.transform, "Buy", PurchaseItem.Item.POINT_DOUBLER, 1, -200);
        goh.NotifHighScore = Pop("NotifHighScore");
        goh.NewHighScoreText = Add<UILabel>("Score", goh.NotifHighScore.transform);
        Button<CloseHighScorePopUp>("Close", goh.NotifHighScore.transform, -400);
        Share(goh.NotifHighScore.transform, -200);
        goh.NotifPop = Pop("NotifPop");
        Button<CancelNotif>("Close", goh.NotifPop.transform, -400);
        Button<IWantAd>("Again", goh.NotifPop.transform, -200).isRepeat = true;
        goh.InsufficientPop = Pop("InsufficientPop");
        Button<CancelInsuf>("Cancel", goh.InsufficientPop.transform, -400);
        Button<GoToStore2>("CashStore", goh.InsufficientPop.transform, -200);
        // These two get a fade only, with no scale tweens, unlike those made by Pop.
        goh.DoublePointPop = Add<TweenAlpha>("DoublePointPop", ui, typeof(UIPanel));
        goh.NoAdsPop = Add<TweenAlpha>("NoAdsPop", ui, typeof(UIPanel));
        Button<ClosePopUpStore>("Close", goh.DoublePointPop.transform, -400);
        Button<ClosePopUpStore>("Close", goh.NoAdsPop.transform, -400);
        Button<StorePopUp>("DoublePointInfo", c, -500).popUpType = StorePopUp.PopUpType.DoublePoint;
        Button<StorePopUp>("NoAdsInfo", c, -600).popUpType = StorePopUp.PopUpType.NoAds;
        // Get adds the TweenAlpha if the button lacks one; Quiet, which Build runs on the UI root
        // after this, then starts such unset fades hidden at alpha 0.
        goh.SaleIcon = Button<SaleIconClick>("SaleIcon", ui, -850).Get<TweenAlpha>();
        goh.SaleIcon.gameObject.AddComponent<UIPanel>();
        goh.SaleIcon2 = Button<SaleIconClick>("SaleIcon2", c, -850).Get<TweenAlpha>();
        goh.SaleIcon2.gameObject.AddComponent<UIPanel>();
        // Get adds a TweenScale if none is on the icon yet.
        goh.SaleIconScale = goh.SaleIcon.Get<TweenScale>();
        goh.SaleIconScale2 = goh.SaleIcon2.Get<TweenScale>();
        // the sale's countdown, on the offer and on both icons
        goh.SaleTime1 = Add<UILabel>("Time", goh.SalePop.transform);
        goh.SaleTime2 = Add<UILabel>("Time", goh.SaleIcon.transform);
        goh.SaleTime3 = Add<UILabel>("Time", goh.SaleIcon2.transform);
        goh.SimpleNotifAlpha = Add<TweenAlpha>("SimpleNotif", ui, typeof(UIPanel), typeof(TweenScale));
        goh.SimpleNotifScale = goh.SimpleNotifAlpha.Get<TweenScale>();
        goh.SimpleNotifText = Add<UILabel>("Text", goh.SimpleNotifAlpha.transform);
        goh.Notification = Add<TweenAlpha>("Notification", ui, typeof(UIPanel));
        Add<UILabel>("Label", goh.Notification.transform);
        // notices fade in, stay and fade out
        foreach (var t in new[] { goh.SimpleNotifAlpha, goh.Notification }) {
            // Over the 2.5 s the notice fades in for 0.375 s, stays for 1.75 s from 0.375 s to
            // 2.125 s, and fades out over the last 0.375 s.
            t.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.15f, 1), new Keyframe(0.85f, 1), new Keyframe(1, 0));
            t.duration = 2.5f;
        }
        var err = Add<ErrorHandling>("Error", ui, typeof(UIPanel));
        err.error = Add<UILabel>("Label", err.transform);
        goh.error = err;
        // These are four empty objects, Offer0 to Offer3.
        goh.miniOffer = Many(4, i => Go("Offer" + i, ui));
        // the developers' ad overlay, running but not shown
        var ads = Add<AdsDebug>("AdsDebug", ui, typeof(UIPanel));
        ads.Get<UIPanel>().alpha = 0;
        var black = Go("black", ads.transform, typeof(UISprite));
        Add<UILabel>("data", black.transform);
        foreach (var n in new[] { "ad", "admob", "vungle", "adc1", "adc2" }) Add<UISprite>(n, black.transform);

        // effect prefabs the code instantiates
        goh.PlusOne = Label("PlusOne");
        goh.Perfect = Label("Perfect");
        goh.Great = Label("Great");
        goh.Cool = Label("Cool");
        goh.TimeAdded = Label("TimeAdded");
        // Prefab makes an inactive root; Asset quiets its tweens, marks it as an asset and
        // activates it.
        goh.FrenzyFlare = Asset(Prefab("FrenzyFlare", typeof(UISprite)));
        goh.ChallengeFlare = Asset(Prefab("ChallengeFlare", typeof(UISprite)));
        goh.PieceSound = Many(2, i => Clip("PieceSound" + i));
    }

    // a sound asset (two piece sounds must differ: GetSound draws until the clip changes)
    static AudioClip Clip(string name) {
        // The non-public parameterless constructor yields a bare clip that carries only its name.
        var c = (AudioClip) System.Activator.CreateInstance(typeof(AudioClip), true);
        c.name = name;
        return c;
    }

    static PurchaseItem Buy(Transform parent, string name, PurchaseItem.Item item, int amount, float y) {
        // Button places it at height y; the caller's item and amount decide what a tap buys.
        var b = Button<PurchaseItem>(name, parent, y);
        b.item = item;
        b.Amount = amount;
        return b;
    }

    static UISprite Price(Transform parent, string name, out UILabel a, out UILabel b, out UILabel c) {
        // The named button must already exist under parent; the holder gets a BoxCollider of its
        // own, and labels A, B and C go under it.
        var h = Add<UISprite>("PriceHolder", parent.FindChild(name), typeof(BoxCollider));
        a = Add<UILabel>("A", h.transform);
        b = Add<UILabel>("B", h.transform);
        c = Add<UILabel>("C", h.transform);
        return h;
    }

    // a prefab carrying a label
    static GameObject Label(string name) {
        // It goes through the same Prefab and Asset steps as the flares.
        return Asset(Prefab(name, typeof(UILabel)));
    }
}
