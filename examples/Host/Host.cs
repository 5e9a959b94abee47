// The engine's part, done by hand: builds the scene "Game" from the project's classes, wired as the scene
// file would, and plays it from typed commands (see README). Usage: Host [BUNDLES_URL] [ios]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Other;
using Raft;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// One simulated frame, 1/30 s; "wait" turns seconds into a count of these frames, and with
    /// RealTime each frame also sleeps this long.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>Frames wait for the clock; the tests turn it off.</summary>
    public static bool RealTime = true;

    /// <summary>
    /// The water's material, static so that Describe can read its "_WaterSpeed" when it describes
    /// the WaterMove object; BuildGame replaces it on every load of "Game".
    /// </summary>
    public static Material Water;
    /// <summary>
    /// The bundles URL given to Start, read later by BuildGame when the scene loads, to wire every
    /// platform's bundle address of the LocationsController.
    /// </summary>
    private static string s_bundles;
    /// <summary>
    /// Set on the first Start so that later Start calls don't add a second sceneLoaded handler,
    /// which would build the scene twice on each load.
    /// </summary>
    private static bool s_listening;
    /// <summary>
    /// s_pressed, s_pointer and s_dragged carry one press from "down" through "drag" to "up"; a
    /// "drag" or "up" before any "down" finds s_pointer null, and Execute prints the exception
    /// instead of stopping.
    /// </summary>
    private static GameObject s_pressed;
    private static PointerEventData s_pointer;
    private static bool s_dragged;

    public static void Main(string[] args)
    {
        // The first argument that is not "ios" is the bundles URL; with none, a file URI of the
        // "bundles" folder beside the program is used, so "Host ios" gets the default folder and
        // the iPhone platform.
        var bundles = args.FirstOrDefault(a => a != "ios") ?? new Uri(Path.Combine(AppContext.BaseDirectory, "bundles")).AbsoluteUri;
        Start(bundles, args.Contains("ios"));
        string line;
        // Reads commands until input ends (ReadLine gives null) or a line reads "quit" once its
        // spaces are trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Execute(line);
        }
    }

    /// <summary>Launches the game: the project settings, then the scene "Game".</summary>
    public static void Start(string bundles, bool ios)
    {
        // Stored before LoadScene, because the sceneLoaded handler runs BuildGame, which reads it.
        s_bundles = bundles;
        // Set before the scene loads, so the scene's code reads the chosen platform from its first
        // Awake.
        Application.platform = ios ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
        // Names layers 8 and 10, the numbers BuildGame gives the workbench and the drops.
        StandIn.Layers[8] = "Station";
        StandIn.Layers[10] = "Drop";
        if (!s_listening)
        {
            s_listening = true;
            // The handler builds on every load of a scene named "Game", so a reload, such as the
            // game-over window is wired to request, rebuilds everything.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == "Game") BuildGame();
            };
        }
        // Loading fires sceneLoaded, and its handler runs BuildGame.
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Splits the line on spaces into a command and its arguments and acts on the scene; any
    /// exception, such as a missing argument, a bad number or an unknown object name, is printed
    /// together with the line, so the session goes on.
    /// </summary>
    public static void Execute(string line)
    {
        var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank line is ignored.
        if (w.Length == 0) return;
        try
        {
            switch (w[0])
            {
                case "wait":
                    // Seconds become frames, rounded, with at least one: "wait 1" gives 1 / (1/30)
                    // = 30 frames, "wait 0.01" gives 0.3, which rounds to 0 and is raised to 1.
                    for (var i = Math.Max(1, (int)Math.Round(Number(w[1]) / FrameTime)); i > 0; i--)
                    {
                        StandIn.Frame(FrameTime);
                        // (int)(33.33) sleeps 33 ms a frame, so 30 frames take about one second of
                        // clock time.
                        if (RealTime) Thread.Sleep((int)(FrameTime * 1000));
                    }
                    break;
                case "click":
                    // Calls the Button's onClick listeners directly, with no pointer events.
                    Find(w[1]).GetComponent<Button>().onClick.Invoke();
                    break;
                case "down":
                    s_pressed = Find(w[1]);
                    // A new press at x y from the third and fourth words; position and
                    // pressPosition both start there, and the drag flag is cleared for this press.
                    s_pointer = new PointerEventData { position = Point(w), pressPosition = Point(w) };
                    s_dragged = false;
                    // Every IPointerDownHandler on the object receives the same PointerEventData
                    // that "drag" and "up" then update.
                    foreach (var h in s_pressed.GetComponents<IPointerDownHandler>()) h.OnPointerDown(s_pointer);
                    break;
                case "drag":
                    // The delta is measured from the last pointer position, so a press at 100 100
                    // and a drag to 130 90 gives a delta of (30, -10).
                    s_pointer.delta = Point(w) - s_pointer.position;
                    s_pointer.position = Point(w);
                    s_dragged = true;
                    foreach (var h in Find(w[1]).GetComponents<IDragHandler>()) h.OnDrag(s_pointer);
                    break;
                case "up":
                    var target = Find(w[1]);
                    s_pointer.position = Point(w);
                    foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(s_pointer);
                    // End-drag is sent only when at least one "drag" came after the "down".
                    if (s_dragged) foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(s_pointer);
                    // A click is sent only when the release is on the object that was pressed, so
                    // pressing one object and releasing on another gives up and end-drag but no
                    // click.
                    if (target == s_pressed) foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(s_pointer);
                    break;
                case "enter":
                case "exit":
                    // The second word names the object that receives the trigger message, the
                    // third the object whose Collider is passed as the other party.
                    StandIn.Message(Find(w[1]), w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", Find(w[2]).GetComponent<Collider>());
                    break;
                case "send":
                    // Words after the method name are joined with single spaces into one string
                    // argument; without them the message carries null.
                    Find(w[1]).SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                    break;
                case "set":
                    // The value is everything after the field name, so it may hold spaces; Any
                    // stops at the first component whose field StandIn.Set accepts.
                    var value = string.Join(" ", w.Skip(3));
                    if (!Find(w[1]).GetComponents<Component>().Any(c => StandIn.Set(c, w[2], value)))
                        Console.WriteLine(w[1] + " has no field " + w[2]);
                    break;
                case "show":
                    // "show" alone lists the names of all objects; "show NAME" describes every
                    // object with that name, and Find throws first when there is none.
                    if (w.Length == 1) Console.WriteLine(string.Join(", ", StandIn.Objects.Select(o => o.name)));
                    else foreach (var go in StandIn.Objects.Where(o => o.name == Find(w[1]).name)) Console.WriteLine(Describe(go));
                    break;
                default:
                    Console.WriteLine("Unknown command: " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Cannot do '" + line + "': " + e.Message);
        }
    }

    private static float Number(string text)
    {
        // Invariant culture, so "0.5" parses with a dot whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static Vector2 Point(string[] w)
    {
        // The third and fourth words, as in "down Touchpad 400 240".
        return new Vector2(Number(w[2]), Number(w[3]));
    }

    private static GameObject Find(string name)
    {
        // Among objects with the same name, active ones sort first because false orders before
        // true; with none, an ArgumentException names the missing object.
        return StandIn.Objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault()
               ?? throw new ArgumentException("no object named " + name);
    }

    /// <summary>What the screen shows of the object.</summary>
    private static string Describe(GameObject go)
    {
        // Name, whether active, world position and Euler rotation come first, then one part for
        // each recognised component; other components add nothing, and numbers are shown with two
        // decimals.
        var parts = new List<string> { go.name, go.activeInHierarchy ? "active" : "inactive", "position " + go.transform.position, "rotation " + go.transform.eulerAngles };
        foreach (var c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text text: parts.Add("text '" + text.text + "'"); break;
                case Image image: parts.Add("fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture)); break;
                case Slider slider: parts.Add("progress " + slider.value.ToString("F2", CultureInfo.InvariantCulture)); break;
                case CanvasGroup group: parts.Add("alpha " + group.alpha.ToString("F2", CultureInfo.InvariantCulture)); break;
                case Collider collider: parts.Add(collider.enabled ? "collider on" : "collider off"); break;
                case Light light: parts.Add("light " + light.intensity.ToString("F2", CultureInfo.InvariantCulture) + " " + light.color); break;
                case Sun _:
                    // The Sun part reads the global RenderSettings and the skybox material
                    // BuildGame created, not fields of the Sun component.
                    parts.Add("fog " + RenderSettings.fogColor + ", ambient " + RenderSettings.ambientSkyColor + ", skybox atmosphere " +
                              RenderSettings.skybox.GetFloat("_AtmosphereThickness").ToString("F2", CultureInfo.InvariantCulture));
                    break;
                case WaterMove _: parts.Add("water speed " + Water.GetFloat("_WaterSpeed").ToString("F2", CultureInfo.InvariantCulture)); break;
                case PlayerController player: parts.Add("health " + player.GetCurrentHealth() + "/" + player.GetHealthMax()); break;
                case Animation animation:
                    // The names of the clips now playing, joined by commas; empty quotes when none
                    // plays.
                    parts.Add("playing '" + string.Join(",", animation.Cast<AnimationState>().Where(s => animation.IsPlaying(s.name)).Select(s => s.name)) + "'");
                    break;
            }
        }
        return string.Join(", ", parts);
    }

    /// <summary>An object with its components, inactive until the scene is wired; a root when parent is null.</summary>
    private static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
    {
        // Under a parent that has a RectTransform the object gets one too, so canvas children are
        // UI objects; other objects get a plain Transform.
        var go = parent != null && parent.GetComponent<RectTransform>() != null ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Roots start inactive and children are parented before their components are added, so no
        // Awake or OnEnable runs before the wiring; roots made here stay inactive until
        // BuildGame's last loop, and a root not added there, such as a prefab, stays inactive.
        if (parent == null) go.SetActive(false);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>Fills serialized fields: name, value, name, value...</summary>
    private static T Wire<T>(T target, params object[] fields)
    {
        // Fields come in name, value pairs; when StandIn.Set reports that a field can't be set, a
        // MissingFieldException with the type and field name stops the build.
        for (var i = 0; i < fields.Length; i += 2)
            if (!StandIn.Set(target, (string)fields[i], fields[i + 1]))
                throw new MissingFieldException(typeof(T).Name, (string)fields[i]);
        return target;
    }

    private static AnimationClip Clip(float length)
    {
        // A clip with only a length, enough for timed animations.
        return new AnimationClip { length = length };
    }

    private static Gradient Colors(Color dawn, Color noon, Color night)
    {
        // Keys at times 0, 0.3 and 0.7, the same times as the Sun's curves; past 0.7 the night
        // colour holds.
        return new Gradient { colorKeys = new[] { new GradientColorKey(dawn, 0f), new GradientColorKey(noon, 0.3f), new GradientColorKey(night, 0.7f) } };
    }

    /// <summary>
    /// Creates every object of the scene, wires the serialized fields as the scene file would, and
    /// activates the roots only at the end, so each component wakes with its references already
    /// set.
    /// </summary>
    private static void BuildGame()
    {
        var roots = new List<GameObject>();
        // Records each root so the last loop can activate it; objects made by Obj with a null
        // parent and not through Root stay inactive.
        GameObject Root(string name, Vector3 position, params Type[] components)
        {
            var go = Obj(name, null, position, components);
            roots.Add(go);
            return go;
        }

        // Player, with the camera at eye height
        var player = Root("Player", Vector3.zero, typeof(SphereCollider), typeof(PlayerController), typeof(Movement));
        // Tags set before activation; "MainCamera" is the tag Camera.main finds.
        player.tag = "Player";
        var camera = Obj("Main Camera", player.transform, new Vector3(0f, 1.6f, 0f), typeof(Camera));
        camera.tag = "MainCamera";

        // the action screen
        var canvas = Root("Canvas", Vector3.zero, typeof(RectTransform));
        var ui = Obj("ActionScreen", canvas.transform, Vector3.zero, typeof(Animation), typeof(UIController));
        var animation = ui.GetComponent<Animation>();
        // Clip names match the PrepareAnimation and AttackAnimation names of the weapons below.
        animation.AddClip(Clip(0.5f), "axe_prepare");
        animation.AddClip(Clip(0.6f), "axe_attack");
        animation.AddClip(Clip(0.5f), "spear_prepare");
        animation.AddClip(Clip(0.8f), "spear_attack");
        // WeaponContainer is a plain object, not a component, filled through the same Wire path
        // and handed to the UIController.
        var weapons = Wire(new WeaponContainer(), "m_weapons", new List<Weapon>
        {
            new Weapon { PrepareAnimation = "axe_prepare", AttackAnimation = "axe_attack", AttackDistance = 2f, Damage = 1 },
            new Weapon { PrepareAnimation = "spear_prepare", AttackAnimation = "spear_attack", AttackDistance = 3f, Damage = 2 }
        });
        var actionButton = Obj("ActionButton", canvas.transform, new Vector3(700f, 100f, 0f), typeof(Button), typeof(EventTrigger));
        var changeWeaponButton = Obj("ChangeWeaponButton", canvas.transform, new Vector3(700f, 220f, 0f), typeof(Button));
        var mapButton = Obj("MapButton", canvas.transform, new Vector3(740f, 440f, 0f), typeof(Button));
        var showVideoButton = Obj("ShowVideoButton", canvas.transform, new Vector3(400f, 440f, 0f), typeof(Button));
        // Only this button gets its listener here; the other buttons are handed to the
        // UIController.
        showVideoButton.GetComponent<Button>().onClick.AddListener(ui.GetComponent<UIController>().ExecuteShowVideo);
        var touchpad = Obj("Touchpad", canvas.transform, new Vector3(400f, 240f, 0f), typeof(UITouchpad), typeof(UIGameWorldRaycast));
        var stick = Obj("Stick", canvas.transform, new Vector3(150f, 150f, 0f), typeof(CanvasGroup), typeof(UIStick));
        var knob = Obj("Knob", stick.transform, Vector3.zero);
        Wire(stick.GetComponent<UIStick>(), "m_touchObject", stick.GetComponent<CanvasGroup>(), "m_stick", knob.transform);
        var aim = Obj("AimRing", canvas.transform, new Vector3(400f, 240f, 0f), typeof(Image), typeof(UICircleProgressBar));
        Wire(aim.GetComponent<UICircleProgressBar>(), "m_imageBar", aim.GetComponent<Image>());
        var damageView = Obj("DamageView", canvas.transform, Vector3.zero, typeof(UIDamageView));
        var damageScreen = Obj("DamageScreen", damageView.transform, Vector3.zero, typeof(CanvasGroup));
        // The damage screen starts hidden under its view.
        damageScreen.SetActive(false);
        Wire(damageView.GetComponent<UIDamageView>(), "m_screenDamage", damageScreen.GetComponent<CanvasGroup>());
        var gameOver = Obj("GameOver", canvas.transform, Vector3.zero, typeof(GameOverWindow));
        var restart = Obj("RestartButton", gameOver.transform, new Vector3(400f, 200f, 0f), typeof(Button));
        Wire(gameOver.GetComponent<GameOverWindow>(), "restartButton", restart.GetComponent<Button>(), "gameSceneName", "Game");
        // Hidden until the player's takeDamage brings health to zero and activates it.
        gameOver.SetActive(false);
        Obj("LoggerText", canvas.transform, new Vector3(400f, 20f, 0f), typeof(Text));
        Obj("LoadProgress", canvas.transform, new Vector3(400f, 40f, 0f), typeof(Slider));

        Wire(player.GetComponent<PlayerController>(), "m_damageView", damageView.GetComponent<UIDamageView>(), "m_gameOverWindow", gameOver.GetComponent<GameOverWindow>());
        // Movement subscribes to the stick and touchpad in OnEnable, so these fields must be set
        // before the player root is activated.
        Wire(player.GetComponent<Movement>(), "m_stick", stick.GetComponent<UIStick>(), "m_touchpad", touchpad.GetComponent<UITouchpad>());

        var gameController = Root("GameController", Vector3.zero, typeof(GameController), typeof(Game.AdSDK.AdSDKController));
        Wire(gameController.GetComponent<GameController>(), "m_playerController", player.GetComponent<PlayerController>());
        // AdSDKController builds its AdvertiseManager only when none exists yet, so these values
        // take effect on the first load and are kept on reloads.
        Wire(gameController.GetComponent<Game.AdSDK.AdSDKController>(), "m_autopreload", 3, "m_key", "example-app-key");

        // day light
        var sun = Root("Sun", Vector3.zero, typeof(Light), typeof(Sun));
        var moon = Obj("Moon", sun.transform, Vector3.zero, typeof(Light));
        // The skybox is assigned before the Sun is wired, and Describe reads its
        // "_AtmosphereThickness".
        RenderSettings.skybox = new Material { name = "Skybox" };
        // _sunState 0.3 is the noon key of the curves and gradients.
        Wire(sun.GetComponent<Sun>(), "_light2", moon.GetComponent<Light>(), "_sunState", 0.3f,
            "_sunLight", new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(0.3f, 1f), new Keyframe(0.7f, 0.1f)),
            "_atmosphereThickness", new AnimationCurve(new Keyframe(0f, 1.5f), new Keyframe(0.3f, 1f), new Keyframe(0.7f, 0.4f)),
            "_gradientSun", Colors(new Color(1f, 0.6f, 0.3f), Color.white, new Color(0.2f, 0.2f, 0.5f)),
            "_gradientFog", Colors(new Color(0.8f, 0.6f, 0.5f), new Color(0.7f, 0.8f, 0.9f), new Color(0.05f, 0.05f, 0.15f)),
            "_gradientAmbient", Colors(new Color(0.6f, 0.5f, 0.4f), new Color(0.5f, 0.6f, 0.7f), new Color(0.05f, 0.05f, 0.1f)));

        // Kept in the static Water so Describe can read the speed that WaterMove writes.
        Water = new Material { name = "Water" };
        var water = Root("Water", new Vector3(0f, -1f, 0f), typeof(AudioSource), typeof(WaterMove));
        Wire(water.GetComponent<WaterMove>(), "m_water", Water, "m_waterAudioSource", water.GetComponent<AudioSource>(), "m_waterSpeed", 0.3f);

        // drops: the prefabs stay inactive, as assets
        var damageText = Obj("FloatingDamageText", null, Vector3.zero, typeof(Animator), typeof(Text), typeof(FloatingDamageText));
        damageText.GetComponent<Animator>().clip = Clip(1f);
        Wire(damageText.GetComponent<FloatingDamageText>(), "m_animator", damageText.GetComponent<Animator>(), "m_damageText", damageText.GetComponent<Text>());
        var drop = Obj("Drop", null, Vector3.zero, typeof(SphereCollider), typeof(Drop));
        // Layer 10, named "Drop" in Start.
        drop.layer = 10;
        drop.GetComponent<SphereCollider>().radius = 1f;
        // Three hit points: the axe (damage 1) breaks a drop in three hits, the spear (damage 2)
        // in two, 3 to 1 to -1.
        Wire(drop.GetComponent<Drop>(), "m_hitPoints", 3, "m_damageTextPrefab", damageText.GetComponent<FloatingDamageText>());
        var area = Root("DropArea", Vector3.zero, typeof(DropGenerator));
        var left = Obj("LeftBound", area.transform, new Vector3(-10f, 1f, 5f));
        var right = Obj("RightBound", area.transform, new Vector3(10f, 1f, 15f));
        Wire(area.GetComponent<DropGenerator>(), "leftBound", left.transform, "rightBound", right.transform,
            "listOfDrop", new List<GameObject> { drop }, "dropCount", 5, "gridStep", 5);
        var waves = Root("Waves", Vector3.zero, typeof(Waves));
        Wire(waves.GetComponent<Waves>(), "m_generators", new List<DropGenerator> { area.GetComponent<DropGenerator>() });
        // A clone of the inactive prefab is inactive too; added to roots, it is activated with the
        // rest, 2.5 units along +z from the player's start.
        var crate = UnityEngine.Object.Instantiate(drop);
        crate.name = "Crate";
        crate.transform.position = new Vector3(0f, 1f, 2.5f);
        roots.Add(crate);

        // The player's Movement is wired under two field names; look turns go to the player for
        // the horizontal axis and to the camera for the vertical.
        Wire(ui.GetComponent<UIController>(), "m_animation", animation, "m_aimProgressbar", aim.GetComponent<UICircleProgressBar>(),
            "m_actionButton", actionButton.GetComponent<Button>(), "m_changeWeaponButton", changeWeaponButton.GetComponent<Button>(),
            "m_openMapButton", mapButton.GetComponent<Button>(), "m_showVideoButton", showVideoButton.GetComponent<Button>(),
            "m_waves", waves.GetComponent<Waves>(), "m_touchpad", touchpad.GetComponent<UITouchpad>(), "m_weaponContainer", weapons,
            "m_playerMovement", player.GetComponent<Movement>(), "playerLookHorizontal", player.transform,
            "playerLookVertical", camera.transform, "playerMovement", player.GetComponent<Movement>());

        // a downloadable location
        var locations = Root("Locations", Vector3.zero, typeof(LocationsController));
        // The same bundles URL serves Android, iPhone and any other platform.
        Wire(locations.GetComponent<LocationsController>(), "androidAssetBundles", s_bundles, "iOSAssetBundles", s_bundles,
            "defaultAssetBundles", s_bundles);
        // Both zones sit at the forest's centre, (40, 0, 40): the bundle zone has radius 30 and
        // the location zone radius 10, so the bundle zone is reached first.
        var forest = Root("Forest", new Vector3(40f, 0f, 40f), typeof(LocationTrigger));
        var bundleZone = Obj("BundleZone", forest.transform, Vector3.zero, typeof(SphereCollider), typeof(TriggerListener));
        var locationZone = Obj("LocationZone", forest.transform, Vector3.zero, typeof(SphereCollider), typeof(TriggerListener));
        var barrier = Obj("Barrier", forest.transform, new Vector3(0f, 1f, -12f), typeof(SphereCollider));
        // Collider settings go through Wire too, so a wrong name fails the build the same way.
        Wire(bundleZone.GetComponent<SphereCollider>(), "isTrigger", true, "radius", 30f);
        Wire(locationZone.GetComponent<SphereCollider>(), "isTrigger", true, "radius", 10f);
        Wire(forest.GetComponent<LocationTrigger>(), "locationsController", locations.GetComponent<LocationsController>(),
            "bundleLoadZone", bundleZone.GetComponent<TriggerListener>(), "locationLoadZone", locationZone.GetComponent<TriggerListener>(),
            "bundleName", "forest", "sceneName", "Forest", "position", forest.transform, "barrier", barrier.GetComponent<SphereCollider>());

        var station = Root("Workbench", new Vector3(1.5f, 1f, 1f), typeof(SphereCollider));
        // Layer 8, named "Station" in Start; only a collider and a position.
        station.layer = 8;

        // Activation in creation order: Player, Canvas, GameController, Sun, Water, DropArea,
        // Waves, Crate, Locations, Forest, Workbench.
        foreach (var root in roots) root.SetActive(true);
    }
}
