/*
 * Builds the title screen and the main menu: three mode circles plus the store, credits and
 * achievements buttons. It also builds the credits and achievements panels with the achievement
 * pop-up, and the sound and music buttons. The circles live in static fields because MenuTweens
 * and the arcade builder both read them. MenuTweens also looks up the Store button under
 * goh.Container by name, so it may only run once the circles and that button exist. Much of the
 * wiring hands the same tween components to several scripts, so the title, the circles and the
 * credit and achievement scripts all work on one shared set of objects.
 */
using UnityEngine;

// Title, main menu, credits, achievements, sound.
public static partial class GameScene {
    /// <summary>
    /// Filled by BuildMenu and read later by MenuTweens and the arcade builder; they are null until
    /// BuildMenu runs.
    /// </summary>
    static StartCircle classicCircle, arcadeCircle, zenCircle;

    static void BuildMenu() {
        var longBG = S<TweenPosition>("LongBG", typeof(UISprite));
        // The title, start shape, name and shard all fade to 0, so playing their tweens forward
        // clears the title away.
        var title = Add<GoToMainMenu>("Title", ui, typeof(UISprite), typeof(TweenAlpha), typeof(BoxCollider));
        title._self = title.Get<TweenAlpha>();
        title._self.to = 0;
        title.LongBG = longBG;
        var shape = Add<UISprite>("StartShape", title.transform, typeof(TweenAlpha), typeof(TweenPosition));
        title.startShape = shape.Get<TweenAlpha>();
        title.startShapePosition = shape.Get<TweenPosition>();
        title.startShape.to = 0;
        var name = Add<UILabel>("Name", title.transform, typeof(TweenAlpha), typeof(TweenPosition));
        name.text = "Title";
        title.nameAlpha = name.Get<TweenAlpha>();
        title.nameAlpha.to = 0;
        title.namePos = name.Get<TweenPosition>();
        var shard = Add<UISprite>("Shard", title.transform, typeof(TweenAlpha), typeof(TweenPosition));
        title.shardAlpha = shard.Get<TweenAlpha>();
        title.shardAlpha.to = 0;
        title.shardPos = shard.Get<TweenPosition>();

        var menu = Go("Container", ui);
        goh.Container = menu;
        var sphere = Go("Sphere", ui, typeof(TweenScale), typeof(TweenScale));
        goh.sphere = sphere;
        // Classic sits at y 0, arcade 500 above it and zen 500 below. The Store* fields of the
        // title and of the other scripts receive the zen circle.
        classicCircle = Circle("Classic", GameMode.Classic, 0);
        arcadeCircle = Circle("Arcade", GameMode.Arcade, 500);
        zenCircle = Circle("Zen", GameMode.Zen, -500);
        var store = Button<GoToStore>("Store", menu.transform, -850);
        var credits = Button<ShowCredit>("Credits", menu.transform, -850);
        var achievements = Button<ShowAchievement>("Achievements", menu.transform, -850);
        var boardBtn = Add<UISprite>("LeaderboardButton", menu.transform, typeof(TweenAlpha)).Get<TweenAlpha>();
        title.PlayPos = classicCircle.Get<TweenPosition>();
        title.StorePos = zenCircle.Get<TweenPosition>();
        title.ArcPos = arcadeCircle.Get<TweenPosition>();
        title.PlayAlpha = classicCircle.Get<TweenAlpha>();
        title.StoreAlpha = zenCircle.Get<TweenAlpha>();
        title.ArcAlpha = arcadeCircle.Get<TweenAlpha>();
        title.RealStoreAlpha = store.Get<TweenAlpha>();
        title.CreditAlpha = credits.Get<TweenAlpha>();
        title.AchievementAlpha = achievements.Get<TweenAlpha>();
        title.BoardAlpha = boardBtn;

        // credits
        var creditPanel = Go("CreditPanel", ui);
        goh.CreditPanel = creditPanel;
        // There are two credit containers, but only the first gets the Credits text and the close
        // button.
        var c1 = Slide(Add<TweenPosition>("CreditContainer1", creditPanel.transform));
        var c2 = Slide(Add<TweenPosition>("CreditContainer2", creditPanel.transform));
        Add<UILabel>("Label", c1.transform).text = "Credits";
        credits.LongBG = longBG;
        credits.CreditContainer1 = c1;
        credits.CreditContainer2 = c2;
        // otherBtn lists the fades of the achievements and leaderboard buttons.
        credits.otherBtn = new[] { achievements.Get<TweenAlpha>(), boardBtn };
        var hideCredit = Button<HideCredit>("CloseCredits", c1.transform, 850, "Close");
        goh.hideCredit = hideCredit;
        hideCredit.LongBG = longBG;
        hideCredit.CreditContainer1 = c1;
        hideCredit.CreditContainer2 = c2;
        hideCredit.AchievementButton = achievements.Get<TweenAlpha>();
        hideCredit.CreditButton = credits.Get<TweenAlpha>();
        hideCredit.LdbButton = boardBtn;

        // achievements
        var achievementPanel = Go("AchievementPanel", ui);
        goh.AchievementPanel = achievementPanel;
        var list = Slide(Add<TweenPosition>("AchievementContainer", achievementPanel.transform));
        achievements.LongBG = longBG;
        achievements.AchivementContainer = list;
        achievements.otherBtn = credits.Get<TweenAlpha>();
        var hideAchievement = Button<HideAchievement>("CloseAchievements", list.transform, 900, "Close");
        // Button puts Google Play at x 0; it is then moved to x 450, on the same row (y 900) as
        // Close.
        var googlePlay = Button<UIButton>("GooglePlay", list.transform, 900, "Google Play");
        googlePlay.transform.localPosition = new Vector3(450, 900, 0);
        goh.hideAchievement = hideAchievement;
        hideAchievement.LongBG = longBG;
        hideAchievement.AchievementContainer = list;
        hideAchievement.AchievementButton = achievements.Get<TweenAlpha>();
        hideAchievement.CreditButton = credits.Get<TweenAlpha>();
        var popup = Add<Achievement>("AchievementPopup", ui, typeof(UIPanel), typeof(TweenAlpha));
        popup.tweenAlpha = popup.Get<TweenAlpha>();
        popup.animationLabel = Add<UILabel>("Name", popup.transform);
        popup.animationLabelDesc = Add<UILabel>("Description", popup.transform);
        // 41 achievement rows, 200 apart from y 800: row 0 sits at 800 and row 40 at -7200, and
        // the three arrays are indexed by row.
        popup.UIIcon = new UISprite[41];
        popup.UIRealName = new UILabel[41];
        popup.UIDesc = new UILabel[41];
        for (int i = 0; i < 41; i++) {
            var row = Go("Row" + i, list.transform);
            row.transform.localPosition = new Vector3(0, 800 - 200 * i, 0);
            popup.UIIcon[i] = Add<UISprite>("Icon", row.transform);
            popup.UIRealName[i] = Add<UILabel>("Name", row.transform);
            popup.UIDesc[i] = Add<UILabel>("Description", row.transform);
        }
        // Google Play calls the pop-up's PGSUI method by name.
        googlePlay.onClick.Add(new EventDelegate(popup, "PGSUI"));

        // Each of the four credit and achievement scripts receives whichever circle and store
        // fields it declares.
        foreach (var s in new MonoBehaviour[] { credits, hideCredit, achievements, hideAchievement }) MenuTweens(s);

        // Sound sits at x 450 and music at 250, both at y 900. Music toggles through goh's
        // ToggleMusic, called by name.
        var sound = Button<SoundButtonController>("SoundButton", ui, 900, "Sound");
        sound.transform.localPosition = new Vector3(450, 900, 0);
        goh.soundIcon = sound.Get<UISprite>();
        var music = Button<UIButton>("MusicButton", ui, 900, "Music");
        music.transform.localPosition = new Vector3(250, 900, 0);
        music.onClick.Add(new EventDelegate(goh, "ToggleMusic"));
        goh.musicIcon = music.Get<UISprite>();
        // The music source is placed on the helper's own object.
        goh.music = Add<AudioSource>("Music", goh.transform);
    }

    /// <summary>
    /// A mode circle placed at y under goh.Container. It rises from y - 200 and fades in from 0;
    /// for example, arcade runs from 300 to 500.
    /// </summary>
    static StartCircle Circle(string name, GameMode mode, float y) {
        var c = Add<StartCircle>(name, goh.Container.transform, typeof(UISprite), typeof(BoxCollider), typeof(TweenPosition), typeof(TweenAlpha));
        c.gameMode = mode;
        c.myTransform = c.transform;
        c.transform.localPosition = new Vector3(0, y, 0);
        var pos = c.Get<TweenPosition>();
        pos.from = new Vector3(0, y - 200, 0);
        pos.to = new Vector3(0, y, 0);
        // The sprite starts transparent, so the circle stays hidden until its fade plays.
        c.Get<UISprite>().alpha = 0;
        Add<UILabel>("Label", c.transform).text = name;
        var a = c.Get<TweenAlpha>();
        a.from = 0;
        a.to = 1;
        // the circles settle before the hole's end hides the menu (a tween cut off by it would finish on the next visit)
        a.duration = pos.duration = 0.8f;
        // S is called again for each circle, giving every circle its own reference to the hole,
        // white panes, background and note.
        c.Hole = S<TweenScale>("Hole").transform;
        c.White = S<TweenScale>("White", typeof(TweenAlpha), typeof(UISprite)).transform;
        c.White2 = S<TweenScale>("White2", typeof(TweenAlpha), typeof(UISprite)).transform;
        c.bg = S<TweenScale>("Background", typeof(UI2DSprite));
        c.Note = S<TweenAlpha>("ModeNote");
        return c;
    }

    // a button: a sprite with a collider and its caption
    static T Button<T>(string name, Transform parent, float y, string text = null) where T : Component {
        var b = Add<T>(name, parent, typeof(UISprite), typeof(BoxCollider));
        b.transform.localPosition = new Vector3(0, y, 0);
        Add<UILabel>("Label", b.transform).text = text ?? name;
        return b;
    }

    // the three mode circles and the store button that the menu scripts move and fade
    static void MenuTweens(object s) {
        // Fields are set by name through reflection and skipped when the type lacks them, so one
        // helper serves the circles and the credit and achievement scripts.
        var t = s.GetType();
        void Set(string f, object v) { var fi = t.GetField(f); if (fi != null) fi.SetValue(s, v); }
        // Needs all three circles and the Store button. The values are fetched before Set checks
        // for the field, so a null circle or a missing Store child throws even when the type lacks
        // that field.
        Set("PlayPos", classicCircle.Get<TweenPosition>());
        Set("StorePos", zenCircle.Get<TweenPosition>());
        Set("ArcPos", arcadeCircle.Get<TweenPosition>());
        Set("PlayAlpha", classicCircle.Get<TweenAlpha>());
        Set("StoreAlpha", zenCircle.Get<TweenAlpha>());
        Set("ArcAlpha", arcadeCircle.Get<TweenAlpha>());
        Set("RealStoreAlpha", goh.Container.transform.FindChild("Store").Get<TweenAlpha>());
    }
}
