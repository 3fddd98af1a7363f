using System;
using System.Collections.Generic;
using UnityEngine;

// The game's scene, built in code: the objects carrying the game's scripts and the structure the code looks up.
public static partial class GameScene {
    static GameObjectHelper goh;
    static Transform ui, board;
    static readonly Dictionary<string, Component> shared = new Dictionary<string, Component>();

    public static void Boot() {
        Engine.Reset();
        Engine.LevelLoader = name => Build();
        Build();
    }

    public static void Build() {
        shared.Clear();
        var helper = Root("GameObjectHelper");
        goh = helper.AddComponent<GameObjectHelper>();
        // the board's current piece, link and warning outline start empty
        goh.CurrentPiece = goh.CurrentChecker = goh.CurrentLine = Missing().transform;
        goh.OutlineObstacle = Missing();
        var uiRoot = Root("UI Root");
        ui = uiRoot.transform;
        ui.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        var data = Root("GameData");
        data.AddComponent<GameData>();
        var managers = Root("Managers");
        BuildCamera();
        BuildMenu();
        BuildClassic();
        BuildArcade();
        BuildStore();
        BuildManagers(managers.transform);
        foreach (var root in new[] { helper, uiRoot, data, managers }) Quiet(root);
        // wake order: the helper, the screen (GameData.Awake writes to it), the save, then the managers
        helper.SetActive(true);
        uiRoot.SetActive(true);
        data.SetActive(true);
        managers.SetActive(true);
        // kept over a level load (DontDestroyOnLoad)
        if (SelvilinUtility.Instance == null) {
            var u = Root("SelvilinUtility").AddComponent<SelvilinUtility>();
            u.BG = Add<AudioSource>("BG", u.transform);
            u.SFX1 = Add<AudioSource>("SFX1", u.transform);
            u.SFX2 = Add<AudioSource>("SFX2", u.transform);
            u.gameObject.SetActive(true);
        }
    }

    static void BuildManagers(Transform m) {
        Add<AdsController>("AdsController", m);
        Add<RESTBehaviour>("RESTBehaviour", m);
        Add<Loom>("Loom", m);
        Add<SelvilinPoolManager>("SelvilinPoolManager", m);
        Add<DeviceTypeController>("DeviceTypeController", m);
        Add<TipsDispenser>("TipsDispenser", m).tipsList = new List<string>(System.Linq.Enumerable.Repeat("", 12));
        Add<PushMessaging>("PushMessaging", m);
        Add<DebugMode>("DebugMode", m);
        var board = Add<Leaderboard>("Leaderboard", m);
        // the board's tabs: whose scores (You, Google, Facebook) and which span (the Week and All time labels)
        var tabs = new List<GameObject> { goh.weekLabel.gameObject, goh.alltimeLabel.gameObject };
        foreach (var t in new[] { "You", "Google", "Facebook" }) {
            tabs.Add(Add<UILabel>(t, goh.LeaderboardContainer.transform).gameObject);
            tabs[tabs.Count - 1].GetComponent<UILabel>().text = t;
        }
        // the glow under the chosen one of the three board tabs
        var tb = Add<TabController>("Tabs", goh.LeaderboardContainer.transform, typeof(UISprite));
        tb.transform.localPosition = new Vector3(225, 800, 0);
        tb.Get<UISprite>().SetDimensions(675, 100);
        tb.Glow = Add<UISprite>("Glow", tb.transform);
        tb.tabCount = 3;
        foreach (var t in tabs) {
            t.transform.localPosition = new Vector3(-450 + 225 * (tabs.IndexOf(t) % 5), tabs.IndexOf(t) < 2 ? 700 : 800, 0);
            t.AddComponent<BoxCollider>();
            t.AddComponent<UIButton>().onClick.Add(new EventDelegate(board, "Show" + t.name));
            if (tabs.IndexOf(t) < 2) continue;
            var item = t.AddComponent<TabItemController>();
            item.tabNum = tabs.IndexOf(t) - 1;
            item.tb = tb;
        }
        Add<FacebookController>("FacebookController", m);
        Add<TwitterController>("TwitterController", m);
        BuildStageController(m);
        BuildGenerator(m);
    }

    static void BuildCamera() {
        var cam = Add<Camera>("Camera", ui, typeof(UICamera));
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 10;
        goh.cam = cam;
        goh.tweenOrtho = cam.Get<TweenOrthoSize>();
        goh.tweenOrtho.from = goh.tweenOrtho.to = cam.orthographicSize;
        board = Go("Game", ui).transform;
        board.localPosition = new Vector3(-750, -1050, 0);
    }

    // Tweens wait in the scene until the code plays them: disabled, positions staying where they are,
    // fades left unset showing from 0 (hidden) to 1.
    static void Quiet(GameObject root) {
        foreach (var t in root.GetComponentsInChildren<UITweener>(true)) {
            t.enabled = false;
            var p = t as TweenPosition;
            if (p != null && p.from == Vector3.zero && p.to == Vector3.zero) p.from = p.to = p.transform.localPosition;
            var a = t as TweenAlpha;
            if (a != null && a.from == 1 && a.to == 1) {
                a.from = 0;
                var r = a.GetComponent<UIRect>();
                if (r != null) r.alpha = 0;
            }
        }
    }

    // --- helpers ---
    internal static GameObject Root(string name) {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    internal static GameObject Go(string name, Transform parent, params Type[] types) {
        GameObject go;
        if (parent == null) go = Root(name);
        else {
            go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    internal static T Add<T>(string name, Transform parent, params Type[] more) where T : Component {
        var go = Go(name, parent);
        var c = go.AddComponent<T>();
        foreach (var t in more) go.AddComponent(t);
        return c;
    }

    static T Get<T>(this GameObject go) where T : Component {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static T Get<T>(this Component c) where T : Component {
        return c.gameObject.Get<T>();
    }

    // one object shared by several scripts' fields, made on first use
    static T S<T>(string name, params Type[] more) where T : Component {
        Component c;
        if (!shared.TryGetValue(name, out c)) shared[name] = c = Add<T>(name, ui, more);
        return (T) c;
    }

    static GameObject Prefab(string name, params Type[] types) {
        var go = Root(name);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    // a reference to an object that no longer exists: a field left empty (== null) that the engine does not fill
    static GameObject Missing() {
        var go = new GameObject("Missing");
        UnityEngine.Object.DestroyImmediate(go);
        return go;
    }

    static GameObject Asset(GameObject go) {
        Quiet(go);
        Engine.MarkAsset(go);
        go.SetActive(true);
        return go;
    }

    // a panel sliding in from off the screen (forward) and back out (reverse)
    static T Slide<T>(T tween) where T : TweenPosition {
        tween.to = tween.transform.localPosition;
        tween.from = tween.to + new Vector3(0, -2500, 0);
        tween.transform.localPosition = tween.from;
        return tween;
    }

    static T[] Many<T>(int n, Func<int, T> f) {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = f(i);
        return a;
    }
}
