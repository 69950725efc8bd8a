// The host: starts the login time server, builds the main scene and feeds typed commands to the engine loop.
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using CnControls;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ExampleProgram
{
    public static GameObject root;

    public static void Main()
    {
        // Saves go to UNITY_PERSISTENT_DATA_PATH, or ./saves (the stand-in's Application reads it).
        // UPDATE_URL: the update address that remote settings would give (unset: no update button).
        // RANDOM_SEED: a fixed seed for a repeatable run (unset: the clock's, as at each launch).
        if (int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out int seed)) UnityEngine.Random.InitState(seed);
        root = MainScene.Build(LoginTimeServer.Start(), Environment.GetEnvironmentVariable("UPDATE_URL") ?? "null");
        string line;
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) continue;
            if (a[0] == "quit") break;
            if (!Run(a)) Console.WriteLine("unknown command: " + line);
        }
        LoginTimeServer.Stop();
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Runs one command; false when it is not one. As in the engine, an exception in a handler is logged and play
    /// goes on.
    /// </summary>
    public static bool Run(string[] a)
    {
        try { return Command(a); }
        catch (Exception e) { Debug.LogError(e); return true; }
    }

    static bool Command(string[] a)
    {
        switch (a[0])
        {
            case "frames" when a.Length == 2:
                // At the loop's pace (50 frames a second), so answers from the time server arrive as in a game.
                for (int i = int.Parse(a[1]); i > 0 && !EngineLoop.quitRequested; i--)
                {
                    EngineLoop.RunFrames(1);
                    Thread.Sleep(20);
                }
                return true;
            case "key" when a.Length == 2 && Enum.TryParse(a[1], true, out KeyCode key):
                EngineLoop.PressKey(key);
                EngineLoop.RunFrames(1);
                return true;
            case "axis" when a.Length == 3:
                CnInputManager.SetAxis("Horizontal", F(a[1]));
                CnInputManager.SetAxis("Vertical", F(a[2]));
                return true;
            case "button" when a.Length == 3 && (a[2] == "down" || a[2] == "up"):
                if (a[2] == "down") CnInputManager.PressButton(a[1]);
                else CnInputManager.ReleaseButton(a[1]);
                return true;
            case "enter" when a.Length == 2 && int.TryParse(a[1], out int n):
                // The host's shortcut into a stage; stages count from 1 (the chapter's door configs, clamped).
                var main = MainManager.Instance;
                main.SwitchScene("", main.levelModel.mapLevel.Value.GetMapDoorCfg(n - 1).RandomMap());
                main.InitMultiStart();
                return true;
            case "tiles" when a.Length == 2:
            case "goto" when a.Length == 2:
            case "click" when a.Length == 2:
            case "toggle" when a.Length == 3:
            case "slider" when a.Length == 3:
            case "pointer" when a.Length == 5:
            case "show" when a.Length == 2:
                var t = Find(a[1]);
                if (t == null) Console.WriteLine("no object at " + a[1]);
                else if (a[0] == "show") Console.Write(Show(t, ""));
                else if (a[0] == "tiles") Console.Write(t.GetComponent<MapManager>() is MapManager m ? Maps.TileRows(m) : "no map at " + a[1] + "\n");
                else if (!t.gameObject.activeInHierarchy) Console.WriteLine(a[1] + " is not active");
                else if (a[0] == "goto") MainPlayer.Instance.transform.position = t.position;
                else if (a[0] == "click" && t.GetComponent<Button>() is Button b)
                {
                    if (b.enabled) b.onClick.Invoke();
                    else Console.WriteLine(a[1] + " is disabled");
                }
                else if (a[0] == "toggle" && t.GetComponent<Toggle>() is Toggle g) g.isOn = a[2] == "on";
                else if (a[0] == "slider" && t.GetComponent<Slider>() is Slider s) s.value = F(a[2]);
                else if (a[0] == "click" || a[0] == "toggle" || a[0] == "slider") Console.WriteLine("no " + a[0] + " control at " + a[1]);
                else Pointer(t.gameObject, a[2], new PointerEventData { position = new Vector2(F(a[3]), F(a[4])) });
                return true;
        }
        return false;
    }

    // A path from the scene root's children, or from another root object such as an entered map. A step NAME#N
    // is the N-th child of that name, counting from 1.
    static Transform Find(string path)
    {
        var t = Find(root.transform, path);
        foreach (var r in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (t == null && r.parent == null && (path + "/").StartsWith(r.name + "/"))
                t = path == r.name ? r : Find(r, path.Substring(r.name.Length + 1));
        return t;
    }

    static Transform Find(Transform t, string path)
    {
        foreach (var step in path.Split('/'))
        {
            var nth = step.Split('#');
            int n = nth.Length == 2 && int.TryParse(nth[1], out int k) ? k : 1;
            for (int i = 0; t != null && i < t.childCount; i++)
                if (t.GetChild(i).name == nth[0] && --n == 0) { t = t.GetChild(i); break; }
            if (n != 0) return null;
        }
        return t;
    }

    static void Pointer(GameObject g, string kind, PointerEventData e)
    {
        if (kind == "down") foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        if (kind == "begin") foreach (var h in g.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        if (kind == "drag") foreach (var h in g.GetComponents<IDragHandler>()) h.OnDrag(e);
        if (kind == "drop") foreach (var h in g.GetComponents<IDropHandler>()) h.OnDrop(e);
        if (kind == "end") foreach (var h in g.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
        if (kind == "up") foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
    }

    /// <summary>
    /// t and everything under it, indented: name, [off] when inactive, and its texts.
    /// </summary>
    public static string Show(Transform t, string indent)
    {
        var sb = new StringBuilder(indent + t.name + (t.gameObject.activeSelf ? "" : " [off]"));
        foreach (var x in t.GetComponents<Selectable>()) if (!x.enabled) sb.Append(" [disabled]");
        foreach (var x in t.GetComponents<Text>()) sb.Append(" \"" + x.text + "\"");
        foreach (var x in t.GetComponents<TMP_Text>()) sb.Append(" \"" + x.text + "\"");
        foreach (var x in t.GetComponents<Toggle>()) sb.Append(x.isOn ? " (on)" : " (off)");
        foreach (var x in t.GetComponents<Slider>()) sb.Append(" =" + x.value.ToString(CultureInfo.InvariantCulture));
        foreach (var x in t.GetComponents<Image>()) if (x.color.a < 1) sb.Append(" alpha=" + x.color.a.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (var x in t.GetComponents<Image>()) if (x.fillAmount < 1) sb.Append(" fill=" + x.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (var x in t.GetComponents<Rigidbody2D>()) sb.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.00}, {1:0.00})", x.position.x, x.position.y));
        foreach (var x in t.GetComponents<EnemyController>()) sb.Append(" hp=" + x.hp.Value + (x.GetComponent<EnemyMove>()?.stateStream?.Value is MoveState s ? " " + s.GetType().Name : ""));
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) sb.Append(Show(t.GetChild(i), indent + "  "));
        return sb.ToString();
    }
}
