// Stand-in for the Unity player and the editor's scene: it registers the assets the code loads as
// blank placeholders, builds the scene that GameLogic's public fields name, runs frames and turns
// typed lines into clicks and key presses. It only creates and wires the game's own classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Player
{
    public static readonly string[] notename = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

    // the method the scene wires to each dropdown
    static readonly Dictionary<string, string> dropdown_calls = new Dictionary<string, string> {
        { "level", "dropdown_changed" }, { "songpart", "part_change" }, { "but_songlen", "change_songlen" },
        { "but_repeat", "change_repeat" }, { "but_songlist", "songlist_change" }
    };

    GameLogic gl;
    Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

    public static void Main()
    {
        var player = new Player();
        string line;
        while ((line = Console.ReadLine()) != null) player.Run(line);
    }

    public Player()
    {
        Object.all.Clear();
        Resources.assets.Clear();
        Time.time = 0;
        RegisterAssets();
        BuildScene();
        Object.Frame();
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, new RectTransform { rect = new Rect(50, 50) });
        go.transform.SetParent(parent);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject Key(string name, bool labelled)
    {
        GameObject key = Make(name, null, typeof(Image), typeof(Button), typeof(KeyPress));
        var kp = key.GetComponent<KeyPress>();
        key.GetComponent<Image>().sprite = kp.keyimage = new Sprite(name);
        kp.keyimageon = new Sprite(name + " lit");
        if (labelled)
            key.AddComponent<KeyEvent>().label = Make("label", key.transform, typeof(TMP_Text)).GetComponent<TMP_Text>();
        return key;
    }

    static void RegisterAssets()
    {
        Resources.Register("Prefabs/WhiteKey", Key("WhiteKey", true));
        Resources.Register("Prefabs/BlackKey", Key("BlackKey", false));
        foreach (string name in new[] { "CircleGreen", "CircleWhite", "LifeOK", "LifeBad" }) {
            GameObject circle = Make(name, null, typeof(Image));
            circle.GetComponent<Image>().sprite = new Sprite(name);
            Resources.Register("Prefabs/" + name, circle);
        }
        GameObject button = Make("Button", null, typeof(Button));
        Make("Text", button.transform, typeof(TMP_Text));
        Resources.Register("Prefabs/Button", button);
        for (int octave = 2; octave < 7; octave++)
            foreach (string n in notename)
                Resources.Register("Audio/Piano/" + n + octave, new AudioClip(n + octave, 4));
    }

    GameObject Add(string name, Transform parent, params Type[] components)
    {
        return made[name] = Make(name, parent, components);
    }

    TMP_Text Text(string name, Transform parent, string text = "")
    {
        TMP_Text t = Add(name, parent, typeof(TMP_Text)).GetComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    void Dropdown(string name, Transform parent, params string[] options)
    {
        Add(name, parent, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>().AddOptions(options.ToList());
    }

    void LabelledButton(string name, Transform parent, string label)
    {
        Make(name + " text", Add(name, parent, typeof(Button)).transform, typeof(TMP_Text)).GetComponent<TMP_Text>().text = label;
    }

    void BuildScene()
    {
        Make("Main Camera", null, typeof(Camera));
        GameObject audio = Make("AudioManager", null);
        for (int i = 0; i < 8; i++) audio.AddComponent<AudioSource>();
        AudioManager am = audio.AddComponent<AudioManager>();
        am.audioSource = audio.GetComponent<AudioSource>();
        typeof(AudioManager).GetField("clips", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(am, Enum.GetNames(typeof(SoundClips)).Select(n => new AudioClip(n, 1)).ToArray());

        Transform keyboard = Add("keyboardcanvas", null).transform;
        Dropdown("level", keyboard, "Level 0", "Level 1", "Level 2", "Level 3", "Level 4");
        Text("currentmode", keyboard);
        Text("uptotext", keyboard);
        Text("repeat", keyboard);
        LabelledButton("button_uplevel", keyboard, "Level Up");
        LabelledButton("button_downlevel", keyboard, "Level Down");
        LabelledButton("b_next", keyboard, "Next");
        Dropdown("songpart", keyboard);
        Dropdown("but_songlen", keyboard, "5 notes", "9 notes");
        Dropdown("but_repeat", keyboard, "No repeats", "Repeat 2", "Repeat 3", "Repeat 4");
        Make("circles", keyboard, typeof(GenerateCircles)).GetComponent<RectTransform>().rect = new Rect(800, 300);
        Make("keys", keyboard, typeof(GenerateKeys));

        Transform menu = Add("menucanvas", null).transform;
        List<TMP_Text> blevels = Enumerable.Range(0, 4).Select(i => Text("blevel" + i, menu)).ToList();
        Text("scoretext", Add("scorecanvas", null).transform);
        Transform graph = Add("graphcanvas", null).transform;
        Text("GraphTitle", graph);
        Add("LineGraphEx", graph, typeof(VennGraph_LineChart));
        Text("score2text", Add("score2", null).transform);
        Text("helptext", Add("helpcanvas", null).transform, "Help: pick a game, listen, then play what you heard on the keys.");
        Text("warningtext", Add("warningcanvas", null).transform);
        Transform tip = Add("tipcanvas", null).transform;
        Text("tiptitle", tip);
        Text("tiptext", tip);
        Transform songs = Add("songcanvas", null).transform;
        Add("Chooselist", songs);
        Dropdown("but_songlist", songs);
        Transform fast = Add("fastcanvas", null).transform;
        foreach (string name in new[] { "fasttitle", "fastscore", "fastupto" }) Text(name, fast);
        Text("fastyes", fast, "Right!");
        Text("fastno", fast, "Wrong!");
        Text("twobutton", fast);

        gl = Make("GameLogic", null, typeof(GameLogic)).GetComponent<GameLogic>();
        gl.blevels = blevels;
        // Unity's editor fills these fields from the saved scene. Here, each public GameLogic
        // field whose name matches an object that Add made gets that object, or its first
        // component of the field's type, and a field with no match keeps its default.
        foreach (FieldInfo f in typeof(GameLogic).GetFields())
            if (made.TryGetValue(f.Name, out GameObject go))
                f.SetValue(gl, f.FieldType == typeof(GameObject) ? go : go.GetComponent(f.FieldType));
    }

    // one typed line, then one frame
    public void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        try {
            switch (words[0]) {
            case "":
                break;
            case "wait":
                // Unity runs frames in real time, but here each frame is exactly 1/60 s. Wait 0.5
                // runs 29 frames in this loop, and the frame after the switch makes 30.
                for (int i = 1; i < Math.Round(double.Parse(arg) * 60); i++) Object.Frame();
                break;
            case "key":
                PressKey(int.Parse(arg));
                break;
            case "song":
                Object.all.Where(g => g.transform.parent == made["Chooselist"].transform)
                    .First(g => g.GetComponentInChildren<TMP_Text>().text == arg).GetComponent<Button>().onClick.Invoke();
                break;
            case "select":
                string[] a = arg.Split(' ');
                made[a[0]].GetComponent<TMP_Dropdown>().value = int.Parse(a[1]);
                typeof(GameLogic).GetMethod(dropdown_calls[a[0]]).Invoke(gl, null);
                break;
            case "show":
                Show();
                break;
            default:
                MethodInfo m = typeof(GameLogic).GetMethod(words[0], Type.EmptyTypes);
                if (m == null) Console.WriteLine("unknown command: " + words[0]);
                else m.Invoke(gl, null);
                break;
            }
        } catch (Exception e) {
            Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
        }
        Object.Frame();
    }

    // pressed for one frame, then released, as the key's pointer events call it
    static void PressKey(int n)
    {
        // Unity sends a click through its event system to the object under the pointer. Here, the
        // first active object whose KeyPress has key n gets the calls directly, and if none
        // matches, First throws and Run logs it.
        GameObject key = Object.all.First(g => g.activeInHierarchy && g.GetComponent<KeyPress>()?.key == n);
        key.GetComponent<KeyPress>().key_down();
        key.GetComponent<KeyEvent>()?.key_down();
        Object.Frame();
        key.GetComponent<KeyPress>().key_up();
        key.GetComponent<KeyEvent>()?.key_up();
    }

    // each active object that shows something, in creation order
    static void Show()
    {
        foreach (GameObject g in Object.all.Where(g => g.activeInHierarchy)) {
            var parts = new List<string>();
            foreach (Component c in g.components) {
                if (c is TMP_Text t && t.text != "") parts.Add(t.text.Replace("\n", " / "));
                if (c is Image i && i.sprite) parts.Add("sprite " + i.sprite.name);
                if (c is TMP_Dropdown d) parts.Add("[" + string.Join(", ", d.options.Select(o => o.text)) + "] = " + d.value);
                if (c is VennGraph_LineChart lc)
                    parts.Add(lc.xTitle + "/" + lc.yTitle + ": " + string.Join(" ", lc.xValues.Zip(lc.yValues, (x, y) => x + "=" + y)) + " " + lc.unit);
            }
            var kp = g.GetComponent<KeyPress>();
            if (parts.Count > 0) Console.WriteLine((kp ? g.name + " " + kp.key : g.name) + ": " + string.Join("; ", parts));
        }
    }
}
