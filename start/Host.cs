// The start program: plays the Unity host's part. It registers the build's scenes, builds each scene's
// objects in code and wires them as the inspector would, then turns typed lines into frames, clicks,
// key presses and trigger entries, printing what would be on screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The text Show printed last; a frame prints only when its screen text differs from this.
    /// </summary>
    static string lastScreen;

    /// <summary>
    /// Loads build index 0, the splash, prints its screen, then runs one command per input line
    /// until input ends or the game quits.
    /// </summary>
    public static void Main()
    {
        Register();
        Engine.Load(0);
        Show(true);
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>Index 0 the splash, 1 to 10 the levels, then "1-Menu".</summary>
    public static void Register()
    {
        // Clearing first keeps the list at twelve entries when Register is called once per test.
        Engine.Scenes.Clear();
        Engine.Scenes.Add(("0-Splash", BuildSplash));
        for (int n = 1; n <= 10; n++)
        {
            // A fresh copy per pass: otherwise the lambda captures the shared loop variable, and
            // every level would build with its final value, 11.
            int level = n;
            Engine.Scenes.Add(("Level" + n, () => BuildLevel(level)));
        }
        Engine.Scenes.Add(("1-Menu", BuildMenu));
    }

    /// <summary>wait S, click NAME [ARG], key KEY, enter TAG OBJECT; each prints the screen as it changes.</summary>
    public static void Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Every command but wait runs one frame. Wait turns seconds into frames: 'wait 0.1' gives
        // 0.1 / 0.05 = 2, with rounding removing the float error of 0.05f.
        int frames = 1;
        if (words[0] == "wait") frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameSeconds);
        else if (words[0] == "click") Click(words[1], words.Length > 2 ? words[2] : null);
        else if (words[0] == "key") Engine.Held.Add(Enum.Parse<KeyCode>(words[1]));
        else if (words[0] == "enter") Enter(words[1], words[2]);
        else Console.WriteLine("unknown: " + line);
        // Remembers whether the last frame printed, so a command whose final frame changed nothing
        // still shows the screen once below.
        bool shown = false;
        for (int i = 0; i < frames && !Engine.Quitting; i++)
        {
            Engine.Frame();
            shown = Show(false);
        }
        if (Engine.Quitting) Console.WriteLine("quit");
        else if (!shown) Show(true);
    }

    // What a UI button or another game script does: calls a public method, or sets a public field.
    static void Click(string name, string arg)
    {
        // Searches only active behaviours, in object order, and the first one with a public member
        // of that name takes the command. For example, 'click LevelLoader 3' converts the word 3
        // to the method's int parameter.
        foreach (var b in Engine.Behaviours())
        {
            var member = b.GetType().GetMember(name).FirstOrDefault();
            if (member is System.Reflection.MethodInfo method)
            {
                var types = method.GetParameters();
                // A parameterless method gets no argument, and the word, if any, is ignored.
                method.Invoke(b, types.Length == 0 ? null : new[] { Convert.ChangeType(arg, types[0].ParameterType, CultureInfo.InvariantCulture) });
                return;
            }
            if (member is System.Reflection.FieldInfo field)
            {
                // A field is set from the word, static fields included; for example, 'click
                // Move_Army_Partner true' stores the bool true.
                field.SetValue(b, Convert.ChangeType(arg, field.FieldType, CultureInfo.InvariantCulture));
                return;
            }
        }
        Console.WriteLine("nothing on screen answers " + name);
    }

    static void Enter(string tag, string target)
    {
        // A throwaway object, named and tagged after the first word, is what enters; its new
        // Collider is the argument OnTriggerEnter receives.
        var player = new GameObject(tag) { tag = tag };
        // For an unknown target name, Find returns null and nothing is sent; SendMessage also
        // skips targets that are inactive in the hierarchy.
        Find(target)?.SendMessage("OnTriggerEnter", player.AddComponent<Collider>());
        UnityEngine.Object.Destroy(player);
    }

    /// <summary>
    /// Returns the first object of that name in creation order, active or not. A level has two
    /// Panel_Anim objects, so this returns the start panel's one.
    /// </summary>
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name);

    static bool Show(bool always)
    {
        var screen = new StringBuilder();
        // Walks from root objects only; Describe reaches each child through its transform.
        foreach (var g in Engine.Objects) if (g.transform.parent == null) Describe(g, "  ", screen);
        var text = screen.ToString();
        bool show = always || text != lastScreen;
        if (show) Console.Write($"== {SceneManager.GetActiveScene().name} at {Engine.Now:0.00} s\n{text}");
        lastScreen = text;
        return show;
    }

    static void Describe(GameObject g, string indent, StringBuilder screen)
    {
        // An inactive object hides its whole subtree, whatever its children's own flags.
        if (!g.activeSelf) return;
        var text = g.GetComponent<Text>();
        var image = g.GetComponent<Image>();
        // Writes one line per object, e.g. 'Progress: 30%', 'ProgressBar [0.30]' or 'Partner1 at z
        // 2.10'; a zero z is left out.
        screen.Append(indent + g.name + (text != null ? ": " + text.text : "") + (image != null ? $" [{image.fillAmount:0.00}]" : "")
            + (g.transform.position.z != 0 ? $" at z {g.transform.position.z:0.00}" : "") + "\n");
        foreach (Transform child in g.transform) Describe(child.gameObject, indent + "  ", screen);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        // Deactivated before Engine.Load wakes the roots, so such an object gets no Awake or
        // OnEnable until something activates it.
        if (!active) g.SetActive(false);
        return g;
    }

    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Make(name, parent, active).AddComponent<T>();

    static void BuildSplash()
    {
        var splash = Make<SplashController>("Splash");
        splash.isSplash = true;
        splash.FadeObject = Make<EasyTween>("Fade", null, false).gameObject;
    }

    static void BuildMenu()
    {
        var menu = Make<HomeButtonControllers>("Menu");
        var loading = Make<SplashController>("LoadingPanel", null, false);
        var mainMenu = Make<MainMenuAnim>("MainMenuPanel", null, false);
        mainMenu.MenuParts = new[] { Make<EasyTween>("Title", mainMenu.gameObject, false), Make<EasyTween>("MenuButtons", mainMenu.gameObject, false) };
        // One panel object fills two roles: the menu's loading panel and the SplashController's
        // previous panel. The next line does the same for the main menu.
        menu.GameLoadingPanel = loading.PreviousPanel = loading.gameObject;
        menu.MainMenuPanel = loading.CurrentPanel = mainMenu.gameObject;
        menu.LevelSelectPanel = Make("LevelSelectPanel", null, false);
        menu.FadeObject = loading.FadeObject = Make<EasyTween>("Fade").gameObject;
        menu.LevelLoadPanel = Make("LevelLoadPanel", null, false);
        menu.AsyncProgress = Make<Text>("Progress", menu.LevelLoadPanel);
        menu.LoadImage = Make<Image>("ProgressBar", menu.LevelLoadPanel);
        Make<exit>("Exit");
    }

    static void BuildLevel(int level)
    {
        var gm = Make<GameManager>("GameManager");
        var ui = gm.uicontroller = Make<UIController>("UI");
        ui.GM = gm;
        // Level 2 gets 4 enemies, and level 10 gets 12.
        gm.LevelEnemies = 2 + level;
        gm.Txt_Chapter = "Chapter " + level;
        gm.Txt_Splash = "Level " + level;
        gm.Lvl_Instruction = "Reach the camp";
        gm.Txt_LvlDescription = "Night falls.";
        gm.Army_Player = new[] { Make<ArmyPlayer>("Partner1"), Make<ArmyPlayer>("Partner2") };

        var start = ui.Level_Start = Make("StartPanel");
        Make<EasyTween>("Panel_Anim", start);
        ui.Txt_Chapter = Make<Text>("Chapter", start);
        ui.Txt_Splash = Make<Text>("SplashText", start);
        ui.Lvl_Instruction = Make<Text>("Instruction", start);
        ui.Txt_LvlDescription = Make<Text>("Description", start);
        ui.Level_Pause = Make("PausePanel", null, false);
        // A second Panel_Anim, under the pause panel; Host.Find by that name reaches the start
        // panel's one, made above.
        Make<EasyTween>("Panel_Anim", ui.Level_Pause);
        ui.B_Pause = Make("PauseButton");
        ui.Level_Complete = Make("CompletePanel", null, false);
        ui.LastPanel = Make("LastPanel", null, false);
        ui.Level_Fail = Make("FailPanel", null, false);
        ui.Level_Load = Make("LoadPanel", null, false);
        ui.AsyncProgress = Make<Text>("Progress", ui.Level_Load);
        ui.AsyncImage = Make<Image>("ProgressBar", ui.Level_Load);
        ui.WoodText = Make<Text>("Wood");
        ui.FoodText = Make<Text>("Food");
        ui.StoneText = Make<Text>("Stone");
        ui.HealthBar = Make<Image>("HealthBar");
        ui.ObjectsToActivate = new[] { Make("Gameplay", null, false) };
        ui.ObjectsToDeactivate = new[] { Make("Intro") };

        // The cut scene starts hidden and is listed as what the plain Trigger activates, with a
        // one-second Start_Wait.
        var cutScene = Make<Fade>("CutScene", null, false);
        cutScene.FadeIn = Make("FadeIn", cutScene.gameObject);
        cutScene.FadeOut = Make("FadeOut", cutScene.gameObject);
        cutScene.Start_Wait = 1;
        cutScene.ObjectsToActivate = new[] { Make("Camp", null, false) };
        cutScene.ObjectsToDeactivate = new[] { Make("Forest") };
        // The plain trigger lists the cut scene to activate and Path to deactivate.
        Trigger("Trigger", new[] { cutScene.gameObject }, new[] { Make("Path") });
        var win = Trigger("WinTrigger", new GameObject[0], new[] { Make("Enemies") });
        win.WinTrigger = win.ToDestroy = true;
        Trigger("LoseTrigger", new GameObject[0], new GameObject[0]).LooseTrigger = true;
    }

    static TriggerSystem Trigger(string name, GameObject[] activate, GameObject[] deactivate)
    {
        var trigger = Make<TriggerSystem>(name);
        trigger.Tag = "Player";
        trigger.ObjectsToActivate = activate;
        trigger.ObjectsToDeactivate = deactivate;
        return trigger;
    }
}
