// The engine's part and no more: builds the StartMenu and Game scenes as Unity would load them,
// sends Awake, OnEnable and Start, then delivers the clicks and drags named on the command line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

public static class Program
{
    /// <summary>
    /// Name passed to the latest Load; tests read it to see which scene a click led to.
    /// </summary>
    public static string scene;

    /// <summary>
    /// One mixer for the whole run: every Load hands this same instance to the new InicializeLevel,
    /// so volumes set in one scene are still there after a reload.
    /// </summary>
    private static readonly AudioMixer mixer = new AudioMixer();

    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? args[0] : "StartMenu");
        foreach (var word in args.Skip(1))
        {
            Console.WriteLine("> " + word);
            // Snapshot taken before the word. Afterwards only keys that existed before and now
            // hold another value are printed, so objects created by the word, or by a new scene,
            // print nothing.
            var before = Screen();
            Run(word);
            foreach (var pair in Screen())
            {
                if (before.TryGetValue(pair.Key, out var old) && old != pair.Value)
                    Console.WriteLine("  " + pair.Key + ": " + pair.Value);
            }
        }
    }

    // A click on the active object of that name, or drag:NAME:DX,DY; then the scene the code asked for.
    public static void Run(string word)
    {
        // Only a four-part word is a drag: drag:floor:10,20 splits into drag, floor, 10 and 20 and
        // names floor, while pause stays one part and names itself.
        var parts = word.Split(':', ',');
        // Scene order settles duplicate names: help finds the endPanel button, which is made
        // before the hidden Inventory/help.
        var go = GameObject.scene.FirstOrDefault(g => g.activeInHierarchy && g.name == parts[parts.Length == 4 ? 1 : 0]);
        // The listener exists only if some script called UIEventListener.Get on the object, so a
        // click on a plain object does nothing.
        var listener = go?.GetComponent<UIEventListener>();
        if (go == null)
            Console.WriteLine("  no active object " + word);
        else if (parts.Length == 4)
            listener?.onDrag?.Invoke(go, new Vector2(float.Parse(parts[2]), float.Parse(parts[3])));
        else if (go.GetComponent<UIButton>()?.isEnabled != false)
            listener?.onClick?.Invoke(go);
        // A handler that called Application.LoadLevel only left a name behind; the scene changes
        // here, after the handler has returned.
        if (Application.loadedLevelName != null)
            Load(Application.loadedLevelName);
    }

    public static void Load(string name)
    {
        foreach (var go in GameObject.scene.ToArray())
            go.SendMessage("OnDestroy");
        // The old objects are dropped, not destroyed, so they still test true as bool, and statics
        // keep pointing at them until an Awake replaces them.
        GameObject.scene.Clear();
        Application.loadedLevelName = null;
        scene = name;
        Console.WriteLine("scene: " + name);
        if (name == "Game")
            BuildGame();
        else
            BuildStartMenu();
        // Wiring comes before the messages, so Awake already sees its fields filled.
        Wire();
        foreach (var message in new[] { "Awake", "OnEnable", "Start" })
        {
            // Each message reaches every object before the next one starts, so all Awake calls
            // come before any OnEnable. The active filter is checked again for each message, so an
            // object hidden in Awake gets no OnEnable or Start, and objects hidden at build time
            // get none of the three.
            foreach (var go in GameObject.scene.Where(g => g.activeInHierarchy).ToArray())
                go.SendMessage(message);
        }
    }

    private static void BuildStartMenu()
    {
        Level();
        var menu = Make("LevelsManager", null);
        var grid = Make("grid", menu);
        grid.AddComponent<UIGrid>();
        for (int i = 1; i <= 5; i++)
        {
            // Four level buttons, Level_1 to Level_4, and a fifth named Buy_Full that gets only
            // its icon before the break.
            var level = Button(i < 5 ? "Level_" + i : "Buy_Full", grid);
            Make("Icon", level).AddComponent<UI2DSprite>();
            if (i == 5)
                break;
            Make("Rank", level).AddComponent<UISprite>();
            var info = level.AddComponent<LevelInfo>();
            info.name = "Level_" + i + "_Name";
            info.description = "Level_" + i + "_Description";
            info.time = i * 2 + ":00";
            info.jokes = (i * 3).ToString();
        }
        Button("startGame", menu);
        Button("close", menu);
        foreach (var label in new[] { "name", "description", "results", "time" })
            Make(label, menu).AddComponent<UILabel>();
        Make("rank", menu).AddComponent<UISprite>();
        Make("icon", menu).AddComponent<UI2DSprite>();
        menu.AddComponent<LevelsManager>();
    }

    private static void BuildGame()
    {
        Level();
        var ui = Make("InterfaceManager", null);
        var manager = ui.AddComponent<InterfaceManager>();
        manager.helps.AddRange(new[] { "Hint_1", "Hint_2" });
        Button("pause", ui);
        Button("tips", ui);
        var pausePanel = Make("pausePanel", ui);
        foreach (var button in new[] { "resume", "restart", "settings", "exit" })
            Button(button, pausePanel);
        var settingsPanel = Make("settingsPanel", pausePanel);
        var languages = Make("languages", settingsPanel);
        foreach (var button in new[] { "sound", "music", "eng", "rus", "ger" })
            Button(button, button.Length == 3 ? languages : settingsPanel).transform.localScale = Vector3.one / 10f;
        var helpPanel = Make("helpPanel", ui);
        var main = Make("mainContainer", helpPanel);
        Button("helpMe", main);
        Button("tipsStore", main);
        Make("currentTips", main).AddComponent<UILabel>();
        var helpMe = Make("helpMeContainer", helpPanel);
        Make("tipsLabel", helpMe).AddComponent<UILabel>();
        var store = Make("tipsStoreContainer", helpPanel);
        foreach (var sku in new[] { "one_tip", "three_tips", "five_tips", "ten_tips", "twenty_tips", "disable_advertisement" })
            manager.buys.Add(Button(sku, store));
        // CloseButton takes the three containers as arguments, so this handler is attached here
        // with them captured.
        UIEventListener.Get(Button("closeHelp", helpPanel)).onClick += go => manager.CloseButton(main, helpMe, store);
        var endPanel = Make("endPanel", ui);
        foreach (var button in new[] { "replay", "next", "help" })
            Button(button, endPanel);
        // These are hidden only after building, so Wire can still find them by name, but their
        // scripts get no Awake, OnEnable or Start during Load.
        foreach (var hidden in new[] { pausePanel, settingsPanel, helpPanel, helpMe, store })
            hidden.SetActive(false);

        var inventory = Make("Inventory", null);
        Make("bag", inventory).AddComponent<UISprite>().spriteName = "backpack";
        var anchor = Make("anchor", inventory).AddComponent<UIWidget>();
        var widget = Make("inventory", inventory).AddComponent<UIWidget>();
        widget.width = 40;
        // The inventory strip starts 400 to the left and 40 wide, with its right side anchored to
        // the anchor widget at the origin.
        widget.transform.localPosition = new Vector3(-400f, 0f);
        widget.rightAnchor.target = anchor.transform;
        var grid = Make("grid", widget.gameObject);
        grid.AddComponent<UIGrid>();
        Item("Key", grid, "key").CurrentItem = Items.Key;
        Item("Fork", grid, "fork").CurrentItem = Items.Fork;
        var help = Make("help", inventory);
        Make("description", help).AddComponent<UILabel>();
        help.SetActive(false);
        // A template item with no parent or sprite. The next line takes it and its checkmark out
        // of the scene list, so it is never found, wired or sent messages, yet Inventory still
        // gets it as itemPrefab.
        var prefab = Item("itemPrefab", null, null).gameObject;
        GameObject.scene.RemoveAll(g => Below(g.transform, prefab.transform));
        inventory.AddComponent<Inventory>().itemPrefab = prefab;

        var camera = Make("MainCamera", null);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 1f;
        camera.AddComponent<MovementCamera>();
        Make("floor", null);
        Make("Point", null).AddComponent<Point>();
        Make("table", null).tag = "Floor";
        Make("cursor", null).AddComponent<UISprite>().spriteName = "hand";
        Make("PlayerController", null).AddComponent<PlayerController>();
        var tutorial = Make("Tutorial", null);
        var pointers = Enumerable.Range(0, 7).Select(i => Make("pointer_" + i, tutorial)).ToArray();
        foreach (var pointer in pointers)
            pointer.SetActive(false);
        // Wire skips array fields, so the private pointers array is set by reflection, before Wire
        // and Awake run.
        typeof(Tutorial).GetField("pointers", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tutorial.AddComponent<Tutorial>(), pointers);
    }

    private static void Level()
    {
        // Every scene gets this object; through Wire, its click and start children fill
        // InicializeLevel's fields of the same names.
        var level = Make("InicializeLevel", null);
        level.AddComponent<InicializeLevel>().mixer = mixer;
        Make("click", level).AddComponent<AudioSource>();
        Make("start", level).AddComponent<AudioSource>();
    }

    private static Item Item(string name, GameObject parent, string sprite)
    {
        var go = Make(name, parent);
        go.AddComponent<UISprite>().spriteName = sprite;
        go.AddComponent<UIToggle>().activeSprite = Make("checkmark", go).AddComponent<UISprite>();
        return go.AddComponent<Item>();
    }

    private static GameObject Button(string name, GameObject parent)
    {
        var go = Make(name, parent);
        go.AddComponent<UISprite>();
        go.AddComponent<UIButton>();
        return go;
    }

    private static GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        return go;
    }

    /// <summary>
    /// True when t is root or lies anywhere below it: for itemPrefab/checkmark with root
    /// itemPrefab, the walk goes checkmark, then itemPrefab, a match.
    /// </summary>
    private static bool Below(Transform t, Transform root) => t != null && (t == root || Below(t.parent, root));

    // As the inspector would: each empty field that Unity serializes gets the object named as the field, the script's own first.
    private static void Wire()
    {
        // FindObjectsOfType yields only scripts on active objects, so scripts on hidden objects
        // stay unwired.
        foreach (var script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                // Skips fields Unity would not serialize, fields already set, and types other than
                // GameObject or Component, such as arrays and strings.
                if (!serialized || field.GetValue(script) != null || !(field.FieldType == typeof(GameObject) || field.FieldType.IsSubclassOf(typeof(Component))))
                    continue;
                // Candidates include inactive objects. False sorts before true and OrderBy is
                // stable, so objects below the script come first, then scene order; a script on
                // Inventory with a field named help would get Inventory/help over the earlier
                // endPanel/help.
                var go = GameObject.scene.Where(g => g.name == field.Name).OrderBy(g => !Below(g.transform, script.transform)).FirstOrDefault();
                if (go != null)
                    field.SetValue(script, field.FieldType == typeof(GameObject) ? go : go.GetComponent(field.FieldType));
            }
        }
    }

    private static Dictionary<string, string> Screen()
    {
        // Keys are slash paths from the root plus a property. Two objects with the same path share
        // keys, and the later one's values win.
        var screen = new Dictionary<string, string> { ["time scale"] = Time.timeScale.ToString(), ["language"] = Localization.language };
        foreach (var go in GameObject.scene)
        {
            string path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent)
                path = t.name + "/" + path;
            screen[path] = go.activeSelf ? "shown" : "hidden";
            screen[path + " position"] = go.transform.localPosition.ToString();
            screen[path + " scale"] = go.transform.localScale.ToString();
            if (go.GetComponent<UIWidget>() is UIWidget widget)
            {
                screen[path + " width"] = widget.width.ToString();
                screen[path + " color"] = widget.color.ToString();
                screen[path + " widget"] = widget.enabled ? "enabled" : "disabled";
            }
            if (go.GetComponent<UIButton>() is UIButton button)
                screen[path + " button"] = button.isEnabled ? "enabled" : "disabled";
            // Text and sprite are recorded even when null, so Main prints the first value a label
            // or sprite gains.
            screen[path + " text"] = go.GetComponent<UILabel>()?.text;
            screen[path + " sprite"] = go.GetComponent<UISprite>()?.spriteName ?? go.GetComponent<UI2DSprite>()?.sprite2D?.name;
        }
        return screen;
    }
}
