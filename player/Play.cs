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
            case "key": if (args.Length > 0) Key(args[0]); break;
            case "answer": Answer(args.Length > 0 && args[0].ToLowerInvariant() == "yes"); break;
            case "wait": Wait(args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 1); break;
            case "look": Out.Write(Look()); break;
            case "quit": Quit(); break;
            default: Out.WriteLine("? tap TARGET [field=value ...] | drag A B ... | key NAME | answer yes|no | wait SECONDS | look | quit"); break;
        }
        return !Engine.QuitRequested;
    }

    public static void Tap(string target, params string[] fields) {
        var go = Target(target, fields);
        if (go == null) return;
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
    public static void Drag(params string[] targets) {
        var path = targets.Select(t => Target(t)).ToArray();
        if (path.Length == 0 || path.Any(g => g == null)) return;
        var a = path[0];
        Vector2 at = Screen(a);
        UICamera.lastTouchPosition = at;
        UICamera.hoveredObject = a;
        a.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Engine.Step();
        for (int i = 1; i < path.Length; i++) {
            Vector2 to = Screen(path[i]);
            for (int s = 1; s <= 4; s++) {
                Vector2 p = Vector2.Lerp(at, to, s / 4f);
                UICamera.lastTouchPosition = p;
                a.SendMessage("OnDrag", p - (Vector2) Vector2.Lerp(at, to, (s - 1) / 4f), SendMessageOptions.DontRequireReceiver);
                if (s == 4) {
                    var before = UICamera.hoveredObject;
                    if (before != null && before != path[i]) before.SendMessage("OnDragOut", a, SendMessageOptions.DontRequireReceiver);
                    UICamera.hoveredObject = path[i];
                    path[i].SendMessage("OnDragOver", a, SendMessageOptions.DontRequireReceiver);
                }
                Engine.Step();
            }
            at = to;
        }
        a.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Wait(Settle);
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
            if (label == null || !label.enabled || string.IsNullOrEmpty(label.text) || Alpha(go.transform) < 0.01f || !OnScreen(go)) continue;
            sb.Append(Name(go)).Append(": ").AppendLine(label.text);
        }
        if (GameObjectHelper.Instance != null) sb.Append("state: ").AppendLine(GameObjectHelper.Instance.gameState.ToString());
        return sb.ToString();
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

    public static Vector2 Screen(GameObject go) {
        var cam = Camera.main;
        return cam == null ? Vector2.zero : (Vector2) cam.WorldToScreenPoint(go.transform.position);
    }

    // An active object by name or path, else the first active object carrying that game script with the given field values,
    // else a new object carrying it (the button the scene held).
    public static GameObject Target(string target, params string[] fields) {
        var go = fields.Length == 0 ? GameObject.Find(target) : null;
        if (go != null) return go;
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
        foreach (var c in UnityEngine.Object.FindObjectsOfType(type))
            if (parsed.All(v => Equals(v.field.GetValue(c), v.value))) return ((Component) c).gameObject;
        go = new GameObject(type.Name);
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        var added = go.AddComponent(type);
        foreach (var v in parsed) v.field.SetValue(added, v.value);
        go.SetActive(true);
        return go;
    }

    static object Parse(string text, Type type) {
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(string)) return text;
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
