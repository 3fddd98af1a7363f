using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

// The typed lines: touches, drags, keys, dialog answers, waiting, looking at the screen.
public static class Play {
    public static TextWriter Out = Console.Out;
    public static float Settle = 0.1f;

    // Runs one typed line; false when the game is to end.
    public static bool Run(string line) {
        var w = line.Trim().Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        var args = w.Skip(1).ToArray();
        switch (w[0].ToLowerInvariant()) {
            case "tap": if (args.Length > 0) Tap(args[0], args.Skip(1).ToArray()); break;
            case "drag": Drag(args); break;
            case "type": if (args.Length > 1) Type(args[0], string.Join(" ", args.Skip(1))); break;
            case "key": if (args.Length > 0) Key(args[0]); break;
            case "answer": Answer(args.Length > 0 && args[0].ToLowerInvariant() == "yes"); break;
            case "wait": Wait(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 1); break;
            case "look": Out.Write(Look()); break;
            case "quit": Quit(); break;
            default: Out.WriteLine("? tap TARGET [field=value ...] | drag A B ... | type TARGET TEXT | key NAME | answer yes|no | wait SECONDS | look | quit"); break;
        }
        return !Engine.QuitRequested;
    }

    public static void Tap(string target, params string[] fields) {
        var go = Target(target, fields);
        if (go == null || Faded(go)) return;
        var col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) {
            Out.WriteLine(Name(go) + " takes no touch now");
            return;
        }
        UICamera.lastTouchPosition = Screen(go);
        UICamera.hoveredObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Wait(Settle);
    }

    // NGUI's order: press, drag and release go to the pressed object, drag-over and drag-out to the one under the touch.
    // A step may also be a screen point "x,y" (pixels from the bottom left) over no object.
    public static void Drag(params string[] targets) {
        var path = targets.Select(t => Point(t) != null ? null : Target(t)).ToArray();
        var points = targets.Select((t, i) => Point(t) ?? (path[i] != null ? Screen(path[i]) : (Vector2?) null)).ToArray();
        if (path.Length == 0 || path[0] == null || points.Any(p => p == null) || Faded(path[0])) return;
        var a = path[0];
        Vector2 at = points[0].Value;
        UICamera.lastTouchPosition = at;
        UICamera.hoveredObject = a;
        a.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Engine.Step();
        for (int i = 1; i < path.Length; i++) {
            Vector2 to = points[i].Value;
            for (int s = 1; s <= 4; s++) {
                Vector2 p = Vector2.Lerp(at, to, s / 4f), delta = p - UICamera.lastTouchPosition;
                UICamera.lastTouchPosition = p;
                a.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
                if (s == 4 && UICamera.hoveredObject != path[i]) {
                    var before = UICamera.hoveredObject;
                    if (before != null) before.SendMessage("OnDragOut", a, SendMessageOptions.DontRequireReceiver);
                    UICamera.hoveredObject = path[i];
                    if (path[i] != null) path[i].SendMessage("OnDragOver", a, SendMessageOptions.DontRequireReceiver);
                }
                Engine.Step();
            }
            at = to;
        }
        a.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Wait(Settle);
    }

    // selects the input and types the text as the keyboard would: its value replaced, then submitted
    public static void Type(string target, string text) {
        var go = Target(target);
        if (go == null || Faded(go)) return;
        var input = go.GetComponent<UIInput>();
        if (input == null) {
            Out.WriteLine(Name(go) + " takes no typing");
            return;
        }
        input.value = text;
        input.Submit();
        Wait(Settle);
    }

    // NGUI touches no widget it would not draw: its alpha, times that of every UIRect above it, below 0.001
    static bool Faded(GameObject go) {
        if (Alpha(go.transform) >= 0.001f) return false;
        Out.WriteLine(Name(go) + " is not shown now");
        return true;
    }

    static Vector2? Point(string t) {
        var xy = t.Split(',');
        float x, y;
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return new Vector2(x, y);
        return null;
    }

    public static void Key(string name) {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key)) { Out.WriteLine("no key " + name); return; }
        Engine.PressKey(key);
        Wait(Settle);
    }

    public static void Answer(bool yes) {
        if (!AndroidDialog.Answer(yes)) Out.WriteLine("no dialog is open");
        Wait(Settle);
    }

    public static void Wait(float seconds) {
        Engine.Run(seconds);
    }

    public static void Quit() {
        if (!Engine.QuitRequested) Application.Quit();
    }

    // The screen as text: every shown label with text, by path, and the game state.
    public static string Look() {
        var sb = new StringBuilder();
        foreach (var go in Engine.SceneObjects.Where(g => g.activeInHierarchy)) {
            var label = go.GetComponent<UILabel>();
            if (label == null || !label.enabled || string.IsNullOrEmpty(label.text) || !Shown(go)) continue;
            sb.Append(Name(go)).Append(": ").AppendLine(label.text);
        }
        Board(sb);
        if (GameObjectHelper.Instance != null) sb.Append("state: ").AppendLine(GameObjectHelper.Instance.gameState.ToString());
        return sb.ToString();
    }

    // the pieces on the board, row by row from the top: name, colour, visits made / visits needed ("." a hole)
    static void Board(StringBuilder sb) {
        var gsc = GameStageController.Instance;
        if (gsc == null || gsc.CachedGamePiece == null) return;
        var pieces = gsc.CachedGamePiece.Where(p => p != null && p.gameObject.activeInHierarchy && Shown(p.gameObject)).ToList();
        if (pieces.Count == 0) return;
        int w = (int) gsc.stageSize.x, h = (int) gsc.stageSize.y;
        sb.AppendLine("board " + w + "x" + h + ":");
        for (int row = 0; row < h; row++) {
            var cells = Enumerable.Range(row * w + 1, w).Select(n => pieces.FirstOrDefault(p => p.name == n.ToString()))
                .Select(p => p == null ? "." : p.name + " " + p.targetcolor + (p.isPioneer ? "*" : "") + " " + p.current + "/" + p.num);
            sb.Append("  ").AppendLine(string.Join(" | ", cells));
        }
    }

    static bool Shown(GameObject go) {
        return OnScreen(go) && Alpha(go.transform) >= 0.01f;
    }

    static bool OnScreen(GameObject go) {
        var p = Screen(go);
        return p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;
    }

    static float Alpha(Transform t) {
        float a = 1;
        for (; t != null; t = t.parent)
            foreach (var r in t.GetComponents<UIRect>()) a *= r.alpha;
        return a;
    }

    // the path below the UI root, as GameObject.Find takes it
    public static string Name(GameObject go) {
        var n = go.name;
        for (var t = go.transform.parent; t != null && t.parent != null; t = t.parent) n = t.name + "/" + n;
        return n;
    }

    static Camera cam;
    public static Vector2 Screen(GameObject go) {
        if (cam == null) cam = Camera.main;
        return cam == null ? Vector2.zero : (Vector2) cam.WorldToScreenPoint(go.transform.position);
    }

    // A shown object by name or path, else the first shown object carrying that game script with the given field values,
    // else, where the scene holds no object carrying it at all, a new object carrying it (the button the scene held).
    // Objects on the screen come first.
    public static GameObject Target(string target, params string[] fields) {
        var parts = target.Split('/');
        var named = fields.Length == 0 ? Engine.SceneObjects.Where(g => g.activeInHierarchy && Matches(g.transform, parts)).ToList() : null;
        if (named != null && named.Count > 0) return Best(named);
        var type = typeof(GameObjectHelper).Assembly.GetType(target, false, true);
        if (type == null || !typeof(Component).IsAssignableFrom(type)) {
            Out.WriteLine("nothing called " + target + " is shown");
            return null;
        }
        var values = fields.Select(f => f.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
            .Select(p => (field: type.GetField(p[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase), text: p[1]))
            .ToList();
        var bad = values.FirstOrDefault(v => v.field == null);
        if (values.Count != fields.Length || bad.text != null) {
            Out.WriteLine(target + " has no such field: " + string.Join(" ", fields));
            return null;
        }
        var parsed = values.Select(v => (v.field, value: Parse(v.text, v.field.FieldType))).ToList();
        var held = Engine.SceneObjects.Where(g => g.GetComponent(type) != null).ToList();
        var found = held.Where(g => g.activeInHierarchy && parsed.All(v => Equals(v.field.GetValue(g.GetComponent(type)), v.value))).ToList();
        if (found.Count > 0) return Best(found);
        // the scene's own button, hidden now (e.g. Zen's Play before Zen mode is bought) or none with those values, takes no touch
        if (held.Any(g => !invented.Contains(g))) {
            Out.WriteLine(target + " is not shown now");
            return null;
        }
        var go = new GameObject(type.Name);
        invented.Add(go);
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        var added = go.AddComponent(type);
        foreach (var v in parsed) v.field.SetValue(added, v.value);
        go.SetActive(true);
        return go;
    }

    // the buttons the player added for scripts the scene holds none of
    static readonly System.Collections.Generic.HashSet<GameObject> invented = new System.Collections.Generic.HashSet<GameObject>();

    // what a finger would hit first: a shown object taking touches, then any shown one, then any
    static GameObject Best(System.Collections.Generic.List<GameObject> list) {
        return list.FirstOrDefault(g => Shown(g) && g.GetComponent<Collider>() != null && g.GetComponent<Collider>().enabled)
            ?? list.FirstOrDefault(Shown) ?? list[0];
    }

    static bool Matches(Transform t, string[] parts) {
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != parts[i]) return false;
        return true;
    }

    static object Parse(string text, Type type) {
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(string)) return text;
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
