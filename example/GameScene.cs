/*
 * Builds a playable scene from plain GameObjects and drives it from text commands. The constructor
 * makes the prefabs, then one inactive Canvas child per view type, then the world objects wired
 * into MainGameView. It then fills every still-empty public view field by reflection, nests the
 * listed parts, and finally sets which views start visible. Run parses a line and either calls a
 * view method, feeds a touch, presses a key, sends a collision or trigger message, advances
 * frames, or prints Show. Each input path first refuses when its target is not active in the
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: builds the scene and the prefabs the game loads, runs the frames and turns
/// command lines into touches, button presses, keys and physics contacts. No game logic of its own.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Each type name becomes the key in m_views. Click looks views up by that key, and fillFields
    /// hands a field of one of these types the shared view instead of a new child.
    /// </summary>
    static readonly Type[] ViewTypes = { typeof(MainMenuView), typeof(MainGameView), typeof(ShopView), typeof(WinView), typeof(FailView), typeof(LoadingView), typeof(PublicView), typeof(SysView) };
    // Hidden at first, as the scene file holds them.
    static readonly Type[] HiddenViews = { typeof(MainGameView), typeof(ShopView), typeof(WinView), typeof(FailView), typeof(LoadingView), typeof(SysView) };
    /// <summary>
    /// buildPrefabs registers this path with an m_Content child carrying a Text.
    /// </summary>
    public const string DialogPath = "Prefab/RewardDialog";
    // The buttons the game shows, hides or switches off, each wired to its handler as the scene
    // wires it.
    static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
    {
        { "MainMenuView.clickSoundBtn", "m_soundBtn" }, { "MainMenuView.clickSharkBtn", "m_sharkBtn" },
        { "ShopView.buyInd 5", "m_adBtn1" }, { "ShopView.buyInd 6", "m_adBtn2" },
        { "MainGameView.clickConTool", "m_btnTool1" }, { "MainGameView.clickColorTool", "m_btnTool2" },
        { "WinView.clickReward", "m_rw1Btn" }, { "WinView.clickNext", "m_rw2Btn" },
    };
    // Parts the scene keeps inside the object the game shows and hides: the first holds the rest.
    static readonly string[][] Nested =
    {
        new[] { "m_btnTool1", "m_adLogo1", "m_toolNumbg1" }, new[] { "m_toolNumbg1", "m_toolNumtxt1" },
        new[] { "m_btnTool2", "m_adLogo2", "m_toolNumbg2" }, new[] { "m_toolNumbg2", "m_toolNumtxt2" },
        new[] { "m_animabg1", "m_animaNum1" }, new[] { "m_animabg2", "m_animaNum2" }, new[] { "m_animabg3", "m_animaNum3" },
        new[] { "m_animabg4", "m_animaNum4" }, new[] { "m_animabg5", "m_animaNum5" },
        new[] { "m_lastLvImg", "m_lastLvTxt" }, new[] { "m_rEndImg", "m_rEndTImeTxt" }, new[] { "m_timeBg", "m_timeSp" },
    };
    // The popups and the pause panel cover the game from touches.
    static readonly string[] Covers = { "WinView", "FailView", "SysView" };

    /// <summary>
    /// Keys are Type.Name, such as "MainGameView", which is also the first part of a click target.
    /// </summary>
    public Dictionary<string, MonoBehaviour> m_views = new Dictionary<string, MonoBehaviour>();
    /// <summary>
    /// Typed copy of m_views["MainGameView"]; touch, hit, fall, opened and Show all go through it.
    /// </summary>
    public MainGameView m_game;
    /// <summary>
    /// Parent of every view; pathOf stops just below it, so printed paths start at a view name.
    /// </summary>
    private Transform m_canvas;
    /// <summary>
    /// Inactive holder, so no registered prefab object is active in the hierarchy.
    /// </summary>
    private Transform m_prefabs;

    /// <summary>
    /// Adds the seven shop selection buttons: "ShopView.selectInd 2" maps to m_slting3. The
    /// argument is part of the key because click tries "target arg" before "target".
    /// </summary>
    static GameScene()
    {
        for (int i = 0; i < 7; i++)
        {
            Buttons["ShopView.selectInd " + i] = "m_slting" + (i + 1);
        }
    }

    /// <summary>
    /// Order matters. buildWorld must fill MainGameView's world fields before fillFields, which
    /// skips non-null fields and so leaves them outside the canvas. Nesting needs the fields
    /// filled, and visibility comes last.
    /// </summary>
    public GameScene()
    {
        buildPrefabs();
        m_canvas = new GameObject("Canvas").transform;
        foreach (Type type in ViewTypes)
        {
            GameObject view = new GameObject(type.Name);
            // Views stay inactive while components and fields are added, so in Unity their Awake
            // and OnEnable wait for the activation at the end.
            view.SetActive(false);
            view.transform.SetParent(m_canvas);
            m_views[type.Name] = (MonoBehaviour)view.AddComponent(type);
        }
        // Must be set before buildWorld, which writes into m_game.
        m_game = (MainGameView)m_views["MainGameView"];
        buildWorld();
        foreach (MonoBehaviour view in m_views.Values)
        {
            fillFields(view);
        }
        // Every name after the first in a group is moved under the first. For example,
        // m_toolNumtxt1 goes under m_toolNumbg1, which itself goes under m_btnTool1, so hiding a
        // tool button hides its logo and count too.
        foreach (string[] group in Nested)
        {
            foreach (string name in group.Skip(1))
            {
                part(m_game, name).SetParent(part(m_game, group[0]));
            }
        }
        // Screen corners in pixels around the view centre, using integer division: a 1080×1920
        // screen gives (-540, 960) and (540, -960).
        m_game.m_sizePos1.localPosition = new Vector3(-Screen.width / 2, Screen.height / 2, 0);
        m_game.m_sizePos2.localPosition = new Vector3(Screen.width / 2, -Screen.height / 2, 0);
        MainMenuView menu = (MainMenuView)m_views["MainMenuView"];
        // Hidden at start, so clicking clickSoundBtn or clickSharkBtn is refused until game code
        // shows the wired button.
        menu.m_sharkBtn.gameObject.SetActive(false);
        menu.m_soundBtn.gameObject.SetActive(false);
        menu.m_unlockBg.localPosition = new Vector3(-413, 0, 0);
        ((PublicView)m_views["PublicView"]).m_dtips.gameObject.SetActive(false);
        foreach (MonoBehaviour view in m_views.Values)
        {
            // Only MainMenuView and PublicView are absent from HiddenViews, so only they start
            // visible.
            view.gameObject.SetActive(!HiddenViews.Contains(view.GetType()));
        }
    }

    /// <summary>
    /// The tower, the balls and the camera live outside the UI views.
    /// </summary>
    void buildWorld()
    {
        // Kept outside the canvas, so Show's walk over the canvas never lists world objects.
        Transform world = new GameObject("World").transform;
        m_game.m_trapBg = child(world, "m_trapBg");
        m_game.m_ballBg = child(world, "m_ballBg");
        m_game.m_ballRunBg = child(world, "m_ballRunBg");
        m_game.m_effBg = child(world, "m_effBg");
        m_game.m_cameraBg = child(world, "m_cameraBg");
        // Show reports the y rotation of m_cameraBg, the parent of this camera.
        m_game.m_Camera = child(m_game.m_cameraBg, "m_Camera").gameObject.AddComponent<Camera>();
        m_game.m_Plant = child(world, "m_Plant");
        // Placed 20 below the world origin; fall moves a block onto this position before sending
        // the trigger.
        m_game.m_Plant.localPosition = new Vector3(0, -20, 0);
        m_game.m_Plant.gameObject.AddComponent<MeshCollider>();
        m_game.m_Plant.gameObject.AddComponent<PlantView>();
        // ContactHost scans m_trapBg for new sensors every Update, so it needs the same transform
        // the game builds into.
        child(world, "Physics").gameObject.AddComponent<ContactHost>().m_trapBg = m_game.m_trapBg;
    }

    static Transform child(Transform parent, string name)
    {
        Transform tr = new GameObject(name).transform;
        tr.SetParent(parent);
        return tr;
    }

    /// <summary>
    /// Each empty public field of a view gets the sibling view of its type, or a child object
    /// carrying the field's type.
    /// </summary>
    void fillFields(MonoBehaviour view)
    {
        // Only public instance fields are considered. A field is skipped when it is already set or
        // is neither a Component nor a GameObject. Otherwise a child named after the field is
        // made: a GameObject field gets the object itself, a Transform field gets the child's
        // transform, and any other Component field gets a new component of its type. For example,
        // a Text field m_txt becomes child "m_txt" holding a Text.
        foreach (FieldInfo field in view.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (field.GetValue(view) != null || !(typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)))
            {
                continue;
            }
            if (m_views.ContainsKey(type.Name))
            {
                field.SetValue(view, m_views[type.Name]);
                continue;
            }
            Transform tr = child(view.transform, field.Name);
            field.SetValue(view, type == typeof(GameObject) ? tr.gameObject : type == typeof(Transform) ? tr : (object)tr.gameObject.AddComponent(type));
        }
    }

    /// <summary>
    /// Reads a public field by name and returns its transform; a name with no such field makes
    /// GetField return null and the call throw.
    /// </summary>
    static Transform part(MonoBehaviour view, string field)
    {
        return ((Component)view.GetType().GetField(field).GetValue(view)).transform;
    }

    void buildPrefabs()
    {
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        m_prefabs = holder.transform;
        // AppConst lists three entries with the same m_ptname, so the same group path is
        // registered once per entry.
        foreach (TrapInfo info in AppConst.m_TrapInfo)
        {
            GameObject group = prefab("Prefab/MainGame/" + info.m_ptname);
            group.AddComponent<TrapGroupView>().m_trapBg = child(group.transform, "trapBg");
            buildFloor(info);
        }
        GameObject ball = prefab("Prefab/Ball/bullet_01");
        // The "ball" tag and a kinematic body are set on the prefab the game loads from this path.
        ball.tag = "ball";
        ball.AddComponent<Rigidbody>().isKinematic = true;
        ball.AddComponent<MeshRenderer>();
        ball.AddComponent<MeshCollider>();
        ball.AddComponent<BallView>();
        prefab("Prefab/fx/blast").AddComponent<ParticleSystem>();
        prefab("Prefab/fx/presentblast").AddComponent<ParticleSystem>();
        GameObject score = prefab("Prefab/scoreEff");
        ScoreTxtView scoreView = score.AddComponent<ScoreTxtView>();
        scoreView.m_txt = score.AddComponent<Text>();
        scoreView.m_TextEffAnimation = score.AddComponent<TextEffAnimation>();
        child(prefab(DialogPath).transform, "m_Content").gameObject.AddComponent<Text>();
    }

    /// <summary>
    /// Named after the last path segment, so "Prefab/fx/blast" becomes "blast", but registered
    /// under the full path.
    /// </summary>
    GameObject prefab(string path)
    {
        GameObject obj = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        obj.transform.SetParent(m_prefabs);
        Resources.Register(path, obj);
        return obj;
    }

    /// <summary>
    /// A floor: m_num blocks in a ring, 3.6 apart. Each block has its hidden colour part, its
    /// sensor and the "wallfw" collider that its neighbours' sensors touch.
    /// </summary>
    void buildFloor(TrapInfo info)
    {
        GameObject floor = prefab("Prefab/MainGame/" + info.m_name);
        floor.AddComponent<TrapfloorView>();
        // Neighbouring centres on a ring of n blocks lie 2r·sin(π/n) apart, so r = 1.8/sin(π/n).
        // With n = 12, r ≈ 6.95 and the next-but-one block is 6.95 away, beyond ContactHost's 3.96
        // limit, so a sensor only meets its two ring neighbours.
        double radius = ContactHost.BlockSize / 2 / Math.Sin(Math.PI / info.m_num);
        for (int i = 0; i < info.m_num; i++)
        {
            // Block i sits at angle 2πi/n on the XZ plane, all at local height 0.
            double angle = 2 * Math.PI * i / info.m_num;
            Transform block = child(floor.transform, "trap" + i);
            block.localPosition = new Vector3((float)(radius * Math.Cos(angle)), 0, (float)(radius * Math.Sin(angle)));
            block.gameObject.AddComponent<Rigidbody>();
            block.gameObject.AddComponent<MeshRenderer>();
            block.gameObject.AddComponent<MeshCollider>();
            TrapView trap = block.gameObject.AddComponent<TrapView>();
            trap.m_trapColor = child(block, "color").gameObject;
            trap.m_trapColor.AddComponent<MeshCollider>();
            // The colour part starts hidden; opened only counts a block once this part carries the
            // "trap" tag.
            trap.m_trapColor.SetActive(false);
            trap.m_trapfw = child(block, "fw").gameObject;
            trap.m_trapfw.AddComponent<MeshCollider>();
            // The sensor points back to its own block, which ContactHost uses both for the
            // distance check and to skip the block itself.
            trap.m_trapfw.AddComponent<TrapViewfw>().m_TrapView = trap;
            Transform wall = child(block, "wall");
            wall.gameObject.tag = "wallfw";
            wall.gameObject.AddComponent<MeshCollider>();
        }
    }

    /// <summary>
    /// Runs one command line and returns what it prints.
    /// </summary>
    public string Run(string line)
    {
        // Splits on spaces and drops empty pieces. A command missing an argument throws, and Main
        // prints the error.
        string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return "";
        }
        switch (parts[0])
        {
            case "click":
                return click(parts[1], parts.Length > 2 ? parts[2] : null);
            case "open":
                // Only SysView can be opened directly; every other name is refused.
                if (parts[1] != "SysView")
                {
                    return "refused: no button opens " + parts[1];
                }
                m_views["SysView"].gameObject.SetActive(true);
                return "";
            case "tap":
                return touch(num(parts[1]), num(parts[2]), 0);
            case "drag":
                // A drag always starts at the screen centre, with integer-halved coordinates.
                return touch(Screen.width / 2, Screen.height / 2, num(parts[1]));
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(parts[1]));
                // One frame is run after the key press, so the game's Update sees the key.
                StandIn.RunFrames(StandIn.FrameTime);
                return "";
            case "hit":
                return hit((int)num(parts[1]));
            case "fall":
                return fall((int)num(parts[1]));
            case "wait":
                StandIn.RunFrames(num(parts[1]));
                return "";
            case "show":
                return Show();
            default:
                return "unknown command: " + parts[0];
        }
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same on any machine locale.
    /// </summary>
    static float num(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// target is "View.Method". The view must exist and be active, and the method must be public.
    /// If a wired button is known, checked first as "target arg" and then as "target", it must be
    /// active and interactable. For example, "click ShopView.buyInd 5" checks m_adBtn1 and then
    /// calls buyInd(5), while "buyInd 3" has no wired button and is not checked.
    /// </summary>
    string click(string target, string arg)
    {
        string[] names = target.Split('.');
        if (!m_views.TryGetValue(names[0], out MonoBehaviour view))
        {
            return "no view " + names[0];
        }
        if (!view.gameObject.activeInHierarchy)
        {
            return "refused: " + names[0] + " is not on screen";
        }
        MethodInfo method = view.GetType().GetMethod(names[1], BindingFlags.Public | BindingFlags.Instance);
        if (method == null)
        {
            return "no button " + target;
        }
        if (Buttons.TryGetValue(target + " " + arg, out string field) || Buttons.TryGetValue(target, out field))
        {
            Component button = part(view, field);
            if (!button.gameObject.activeInHierarchy)
            {
                return "refused: " + field + " is hidden";
            }
            if (button.GetComponent<Button>() is Button b && !b.interactable)
            {
                return "refused: " + field + " is off";
            }
        }
        ParameterInfo[] pars = method.GetParameters();
        // An int parameter gets int.Parse(arg), which throws when no argument was given. A string
        // parameter gets arg, and any other parameter gets its declared default.
        object[] args = pars.Select(p => p.ParameterType == typeof(int) ? (object)int.Parse(arg) : p.ParameterType == typeof(string) ? arg : p.DefaultValue).ToArray();
        method.Invoke(view, args);
        return "";
    }

    /// <summary>
    /// A touch at (x, y), dragged dx pixels over 10 frames when dx is not 0, then released.
    /// </summary>
    string touch(float x, float y, float dx)
    {
        // The touch is refused unless the game view is visible and none of the covering views is.
        if (!m_game.gameObject.activeInHierarchy)
        {
            return "refused: MainGameView is not on screen";
        }
        // Only the first active entry is named, in the order WinView, FailView, SysView.
        string cover = Covers.FirstOrDefault(name => m_views[name].gameObject.activeInHierarchy);
        if (cover != null)
        {
            return "refused: " + cover + " covers the game";
        }
        Input.mousePosition = new Vector3(x, y, 0);
        m_game.onTouchEnter();
        // With dx = 100 the pointer steps through x+10 … x+100, one frame and one onTouchMove
        // each. With dx = 0 the loop is skipped and the touch is a plain press and release.
        for (int i = 1; dx != 0 && i <= 10; i++)
        {
            Input.mousePosition = new Vector3(x + dx * i / 10, y, 0);
            StandIn.RunFrames(StandIn.FrameTime);
            m_game.onTouchMove();
        }
        m_game.onTouchClick();
        return "";
    }

    /// <summary>
    /// Opened blocks of that colour that still stand, top floor first.
    /// </summary>
    List<TrapView> opened(int colour)
    {
        // A block counts as opened when it is not deleted, has the given colour, and its colour
        // part is tagged "trap". Sorting highest y first makes hit and fall act on the top floor.
        return m_game.m_trapBg.GetComponentsInChildren<TrapView>()
            .Where(t => !t.m_isDel && t.getColor() == colour && t.m_trapColor.tag == "trap")
            .OrderByDescending(t => t.transform.position.y).ToList();
    }

    string hit(int colour)
    {
        // Takes the last BallView under m_ballRunBg in hierarchy order.
        BallView ball = m_game.m_ballRunBg.GetComponentsInChildren<BallView>().LastOrDefault();
        if (ball == null)
        {
            return "no ball in flight";
        }
        List<TrapView> traps = opened(colour);
        if (traps.Count == 0)
        {
            return "no opened block of colour " + colour;
        }
        // The collider passed is the "trap"-tagged colour part, the only kind BallView reacts to.
        ball.gameObject.SendMessage("OnCollisionEnter", new Collision(traps[0].m_trapColor.GetComponent<Collider>()));
        return "";
    }

    string fall(int colour)
    {
        List<TrapView> traps = opened(colour);
        if (traps.Count == 0)
        {
            return "no opened block of colour " + colour;
        }
        // The block is moved onto the plant first, so its position matches the contact.
        traps[0].transform.position = m_game.m_Plant.position;
        m_game.m_Plant.gameObject.SendMessage("OnTriggerEnter", traps[0].GetComponent<Collider>());
        return "";
    }

    /// <summary>
    /// What the screen shows: views, texts, images, buttons, the slider, the other visible parts,
    /// the loaded ball and the opened blocks per colour.
    /// </summary>
    public string Show()
    {
        // GetComponentsInChildren skips inactive objects, so hidden parts never appear. Objects
        // holding none of the four listed kinds are printed as "shown". View roots are left out of
        // these lines, since the views line covers them.
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("views: " + string.Join(", ", m_views.Values.Where(v => v.gameObject.activeInHierarchy).Select(v => v.GetType().Name)));
        foreach (Component comp in m_canvas.GetComponentsInChildren<Component>())
        {
            string path = comp.transform == m_canvas ? "" : pathOf(comp.transform);
            if (comp is Text text)
            {
                sb.AppendLine(path + ": \"" + text.text.Replace("\n", "\\n") + "\"");
            }
            else if (comp is Image image)
            {
                sb.AppendLine(path + ": image " + (image.sprite == null ? "-" : image.sprite.name) + " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
            else if (comp is Button button)
            {
                sb.AppendLine(path + ": button " + (button.interactable ? "on" : "off"));
            }
            else if (comp is Slider slider)
            {
                sb.AppendLine(path + ": slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            }
            else if (comp is Transform tr && tr != m_canvas && tr.parent != m_canvas &&
                tr.GetComponent<Text>() == null && tr.GetComponent<Image>() == null && tr.GetComponent<Button>() == null && tr.GetComponent<Slider>() == null)
            {
                sb.AppendLine(path + ": shown");
            }
        }
        BallView ball = m_game.m_ballBg.GetComponentInChildren<BallView>();
        sb.AppendLine("loaded ball: " + (ball == null ? "none" : "colour " + ball.getColor() + (ball.m_isBump ? " bomb" : "") + (ball.m_isColor ? " colour-ball" : "")));
        // Counts colours 0 to 4, matching AppConst's five colours.
        sb.AppendLine("opened blocks per colour: " + string.Join(" ", Enumerable.Range(0, 5).Select(c => c + ":" + opened(c).Count)));
        sb.AppendLine("camera rig turned: " + m_game.m_cameraBg.localEulerAngles.y.ToString("0", CultureInfo.InvariantCulture) + " degrees");
        sb.AppendLine("skybox: " + (RenderSettings.skybox == null ? "-" : RenderSettings.skybox.name));
        return sb.ToString();
    }

    /// <summary>
    /// Builds the path down from the view, for example
    /// MainGameView/m_btnTool1/m_toolNumbg1/m_toolNumtxt1; it is only called for transforms below
    /// the canvas.
    /// </summary>
    string pathOf(Transform tr)
    {
        return tr.parent == m_canvas ? tr.name : pathOf(tr.parent) + "/" + tr.name;
    }
}
