/*
 * Builds each scene in code. Load clears the engine, names the layers the builders use, and
 * registers Rewired actions and a player from the RewiredConsts attributes; it then creates the
 * Sandbox or KitBash objects between BeginLoad and EndLoad. Private serialized fields are filled
 * by name through Set, which returns its target so that several fields can be set in one nested
 * call. In Sandbox, one CannonAbilitiesSO is shared by the hero's Cannon, the character manager,
 * the HUD labels and the cannon menu, and one slots object is shared by Cannon and RecoverBot. The
 * object names and child paths built here are the ones Program.Find and the status lines look up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Com.LuisPedroFonseca.ProCamera2D;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Input;
using Renlatia.Character.Abilities.Mobility;
using Renlatia.Character.Abilities.Trigger;
using Renlatia.Character.MovementTypes;
using RootMotion.FinalIK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part of a scene: layer names, input actions, and the scene's assets and objects with the components,
/// child paths and serialized values that the code expects.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Program.Main accepts only these two strings as scene arguments.
    /// </summary>
    public const string Sandbox = k.Scenes.SANDBOX, KitBash = "KitBash";

    /// <summary>Unloads whatever is loaded, then builds and loads the named scene.</summary>
    public static void Load(string scene)
    {
        Engine.Unload();
        // Layers are named before building because BuildKitBash looks up Traversable and Character
        // with LayerMask.NameToLayer. The Sandbox builders use the same numbers directly: 8 for
        // ground, 15 for the bash target and 31 for controllable bodies.
        Engine.SetLayerName(8, "Traversable");
        Engine.SetLayerName(15, "BashTarget");
        Engine.SetLayerName(27, "MovingPlatform");
        Engine.SetLayerName(31, "Character");
        LoadInput();
        Engine.BeginLoad();
        if (scene == Sandbox) BuildSandbox();
        else if (scene == KitBash) BuildKitBash();
        else throw new ArgumentException("unknown scene " + scene);
        Engine.EndLoad();
    }

    /// <summary>Gameplay actions go to map category Default, UI actions to UI; gameplay maps start on, UI maps off.</summary>
    static void LoadInput()
    {
        // Each public field of RewiredConsts.Action is read as an action id, and its
        // ActionIdFieldInfo attribute gives the name and category; a field without that attribute
        // leaves info null and throws here.
        foreach (var f in typeof(RewiredConsts.Action).GetFields())
        {
            var info = f.GetCustomAttribute<Rewired.Dev.ActionIdFieldInfo>();
            int category = info.categoryName == "UI" ? RewiredConsts.Category.UI : RewiredConsts.Category.Default;
            Rewired.ReInput.AddAction((int)f.GetValue(null), info.friendlyName, category);
        }
        var player = typeof(RewiredConsts.Player).GetField("Player0");
        // One player is added from Player0's friendly name in the Default category; Program.Input
        // fetches the player by the name Player.
        Rewired.ReInput.AddPlayer(player.GetCustomAttribute<Rewired.Dev.PlayerIdFieldInfo>().friendlyName, RewiredConsts.Category.Default);
    }

    /// <summary>
    /// A null parent leaves the object at the root, where local is its world position. With a
    /// parent, SetParent with false keeps the local values, so local is then relative to that
    /// parent.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 local, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = local;
        return go;
    }

    /// <summary>
    /// Returning the target lets calls nest: Set(Set(x, a, 1), b, 2) fills a and then b on the same
    /// x.
    /// </summary>
    static T Set<T>(T target, string field, object value)
    {
        Engine.SetField(target, field, value);
        return target;
    }

    /// <summary>
    /// center becomes the object's local position, and the collider is centred on it. angle turns
    /// the box about z in degrees, as the Slope does with -20.
    /// </summary>
    static BoxCollider Box(string name, Transform parent, Vector3 center, Vector3 size, int layer, bool trigger = false, float angle = 0)
    {
        var go = Make(name, parent, center, typeof(BoxCollider));
        go.layer = layer;
        go.transform.localRotation = Quaternion.Euler(0, 0, angle);
        var box = go.GetComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    // ---------------------------------------------------------------- Sandbox

    static void BuildSandbox()
    {
        Set(Make("GamePlayManager", null, Vector3.zero, typeof(GamePlayManager)).GetComponent<GamePlayManager>(),
            "uccCharacterLocomotions", new List<UltimateCharacterLocomotion>());

        var spawned = Make("Spawned", null, Vector3.zero);
        // Bot and Drone are built far below the level at y = -100 and switched off; below they
        // serve as the prefabs of the cannon abilities.
        var bot = Character("Bot", new Vector3(0, -100, 0), 0.25f, true, new Link());
        var drone = Character("Drone", new Vector3(0, -100, 0), 0.25f, true, new Drone(), new Link());
        bot.SetActive(false);
        drone.SetActive(false);

        var abilities = ScriptableObject.CreateInstance<CannonAbilitiesSO>();
        // Every public field of CannonAbilitiesSO except selectedAbility gets its own unlocked
        // ability, named after the field. A field whose name ends in Fly gets the Drone prefab,
        // and any other gets Bot. clawWalker has to be one of these fields, since it becomes the
        // selected ability.
        foreach (var f in typeof(CannonAbilitiesSO).GetFields().Where(f => f.Name != nameof(CannonAbilitiesSO.selectedAbility)))
        {
            var ability = ScriptableObject.CreateInstance<CannonAbilitySO>();
            ability.name = ability.IconText = f.Name;
            ability.IsUnlocked = true;
            ability.prefab = f.Name.EndsWith("Fly") ? drone : bot;
            f.SetValue(abilities, ability);
        }
        abilities.selectedAbility = abilities.clawWalker;
        var slots = ScriptableObject.CreateInstance<ControllableCharacterSlotsSO>();
        slots.alpha = Slot("alpha", true);
        slots.beta = Slot("beta", false);
        slots.prod = Slot("prod", false);

        var level = Make("Level", null, Vector3.zero).transform;
        // Layer 8 is Traversable. Ground spans x -8 to 8 with its top at y = 0. The wall fills x 8
        // to 9 up to y = 8, and LowerGround's top is at y = -10. LowCeiling's underside is at y =
        // 1.05 and HighCeiling's at y = 2.8.
        Box("Ground", level, new Vector3(0, -5, 0), new Vector3(16, 10, 4), 8);
        Box("Wall", level, new Vector3(8.5f, 4, 0), new Vector3(1, 8, 4), 8);
        Box("LowerGround", level, new Vector3(-24, -10.5f, 0), new Vector3(32, 1, 4), 8);
        Box("LowCeiling", level, new Vector3(4, 1.3f, 0), new Vector3(2, 0.5f, 4), 8);
        Box("HighCeiling", level, new Vector3(-5, 3.05f, 0), new Vector3(2, 0.5f, 4), 8);
        Box("Slope", level, new Vector3(-26, -10.2f, 0), new Vector3(6, 1, 4), 8, false, -20);
        Box("BashTarget", level, new Vector3(-2, 1.7f, 0), new Vector3(1, 1, 4), 15, true);

        // The hero stands at y = 0.5 with size 0.5, the same value Character gives
        // groundToBodyOffset, so the body starts half a unit above Ground's top at y = 0. Cannon
        // and RecoverBot get the same slots object.
        var hero = Character("Renlatia", new Vector3(0, 0.5f, 0), 0.5f, false,
            new AlignToTerrain(), new AirTime(), new RestrictAirTimeFall(),
            Set(Set(new Cannon(), "cannonAbilitiesSO", abilities), "controllableCharacterSlotsSO", slots),
            new Link(), Set(new RecoverBot(), "controllableCharacterSlotsSO", slots),
            new ChargeCling(), new CoreCling(), new Cling(), new Glide(), new Drone(), new Bash(), new Dash(),
            new ArcSlash(), new ArcBlast(), new ChargeJump(), new DoubleJump(), new TripleJump(), new CoreJump());

        // ControllableCharacterSpawner is listed twice, so the object gets two spawners; the loop
        // below gives both the Spawned container.
        var manager = Make("ControllableCharacterManager", null, Vector3.zero, typeof(ControllableCharacterSelector),
            typeof(ControllableCharactersManager), typeof(ControllableCharacterSpawner), typeof(ControllableCharacterSpawner));
        Set(manager.GetComponent<ControllableCharacterSelector>(), "renlatiaTransform", hero.transform);
        Set(Set(manager.GetComponent<ControllableCharactersManager>(), "cannonAbilitiesSO", abilities), "renlatiaTransform", hero.transform);
        foreach (var spawner in manager.GetComponents<ControllableCharacterSpawner>()) Set(spawner, "container", spawned.transform);

        // The camera sits at z = -10, and the hero is its only ProCamera2D target, which
        // SandboxStatus reads as the focus.
        var camera = Make("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera), typeof(ProCamera2D), typeof(CameraManager));
        camera.tag = "MainCamera";
        camera.GetComponent<ProCamera2D>().AddCameraTarget(hero.transform);
        Set(camera.GetComponent<CameraManager>(), "proCamera2D", camera.GetComponent<ProCamera2D>());
        Set(Make("ArcOrb", null, new Vector3(0, 0.9f, 0), typeof(ArcOrb)).GetComponent<ArcOrb>(), "companionTarget", hero.transform);

        // The cannon menu built here reads each ability already stored in abilities, so this has
        // to come after the abilities are filled.
        BuildCanvas(abilities);
    }

    static ControllableCharacterSlotSO Slot(string name, bool unlocked)
    {
        var slot = ScriptableObject.CreateInstance<ControllableCharacterSlotSO>();
        slot.name = slot.IconText = name;
        slot.IsUnlocked = unlocked;
        return slot;
    }

    /// <summary>A character like the hero: motor, input, Locomotor, trigger boxes and the shell; controllable
    /// characters' shells also step their legs, and their body box is on layer 31.</summary>
    static GameObject Character(string name, Vector3 position, float size, bool controllable, params Ability[] abilities)
    {
        var go = Make(name, null, position, typeof(UltimateCharacterLocomotion), typeof(UltimateCharacterLocomotionHandler),
            typeof(PlayerInput), typeof(Locomotor), typeof(AnimationDirector));
        var locomotion = go.GetComponent<UltimateCharacterLocomotion>();
        Set(locomotion, "m_Abilities", abilities);
        Set(locomotion, "m_MovementType", new RenlatiaPsuedo3D());
        Set(locomotion, "m_Radius", size);
        go.GetComponent<Locomotor>().groundToBodyOffset = size;

        var triggers = Make("Triggers", go.transform, Vector3.zero).transform;
        // Trigger boxes scale with size. For the hero's 0.5, the body box is a 0.8 cube, and the
        // above and below boxes are 0.6 by 0.2 by 0.6, centred 0.55 above and 0.4 below the
        // origin. Only controllable characters put the body box on layer 31, Character; all others
        // use layer 0.
        var body = Box("BodyBoxCollider", triggers, Vector3.zero, Vector3.one * size * 1.6f, controllable ? 31 : 0, true);
        Box("AboveBoxCollider", triggers, new Vector3(0, size * 1.1f, 0), new Vector3(size * 1.2f, size * 0.4f, size * 1.2f), 0, true);
        Box("BelowBoxCollider", triggers, new Vector3(0, -size * 0.8f, 0), new Vector3(size * 1.2f, size * 0.4f, size * 1.2f), 0, true);
        foreach (Transform trigger in triggers) trigger.gameObject.AddComponent<AbilityColliderTrigger>();

        var types = new List<Type> { typeof(AntennaDirector), typeof(EyeDirector), typeof(HipsDirector) };
        if (controllable) types.Add(typeof(StepDirector));
        // The shell hangs at Visuals/Shell and carries the antenna, eye and hips directors;
        // StepDirector is added only for controllable characters, whose rig StepRig builds.
        var shell = Make("Shell", Make("Visuals", go.transform, Vector3.zero).transform, Vector3.zero, types.ToArray()).transform;
        // Shell/Body/KitBash holds Antennas/Antenna and Eyes, plus Legs for controllable
        // characters; Targets/Hips holds Front and Back at plus and minus 0.6 times size along x.
        var kitBash = Make("KitBash", Make("Body", shell, Vector3.zero).transform, Vector3.zero).transform;
        Make("Antenna", Make("Antennas", kitBash, Vector3.zero).transform, new Vector3(-0.275f, 0.06f, 0));
        Make("Eyes", kitBash, Vector3.zero);
        var hips = Make("Hips", Make("Targets", shell, Vector3.zero).transform, Vector3.zero).transform;
        Make("Front", hips, new Vector3(size * 0.6f, 0, 0));
        Make("Back", hips, new Vector3(-size * 0.6f, 0, 0));
        if (controllable) StepRig(shell, kitBash, size);
        return go;
    }

    /// <summary>Step sources under Sources, and four legs with CCDIK under the KitBash container.</summary>
    static void StepRig(Transform owner, Transform kitBash, float size)
    {
        var sources = Make("Sources", owner, Vector3.zero).transform;
        var steps = Make("Steps", sources, Vector3.zero).transform;
        var legs = Make("Legs", kitBash, Vector3.zero).transform;
        // x and z are signs, with Front as +x and Left as +z. For size 0.25, step sources sit at
        // (±0.2, -0.25, ±0.15) and the CCDIK legs at (±0.15, -0.125, ±0.15).
        foreach (var (name, x, z) in new[] { ("Front Left", 1, 1), ("Front Right", 1, -1), ("Back Left", -1, 1), ("Back Right", -1, -1) })
        {
            Make(name, steps, new Vector3(x * size * 0.8f, -size, z * size * 0.6f));
            Make("Leg " + name, legs, new Vector3(x * size * 0.6f, -size * 0.5f, z * size * 0.6f), typeof(CCDIK));
        }
        var hips = Make("Hips", sources, Vector3.zero).transform;
        Make("Front", hips, new Vector3(size * 0.6f, 0, 0));
        Make("Back", hips, new Vector3(-size * 0.6f, 0, 0));
    }

    /// <summary>
    /// Order matters: BuildCanvas builds panels in this order, and the first one, HUDState's,
    /// becomes the active panel.
    /// </summary>
    static readonly Type[] States =
        { typeof(HUDState), typeof(MainMenuState), typeof(CannonMenuState), typeof(PauseMenuState), typeof(MapMenuState), typeof(ChipsMenuState), typeof(InventoryMenuState), typeof(DebugMenuState) };

    static void BuildCanvas(CannonAbilitiesSO abilities)
    {
        var canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(UIStateMachineContext), typeof(UIManager));
        var background = Make("Background", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(Image));
        var panels = new List<AbstractPanel>();
        foreach (var state in States)
        {
            // Only the CannonMenuState panel gets CannonMenuPanel, together with its cursor, ring
            // and items; every other state gets a plain AbstractPanel. Each panel is named after
            // its state type and switched off once built.
            var panelType = state == typeof(CannonMenuState) ? typeof(CannonMenuPanel) : typeof(AbstractPanel);
            var panel = Make(state.Name, canvas.transform, Vector3.zero, typeof(RectTransform), typeof(CanvasGroup), panelType);
            panels.Add((AbstractPanel)panel.GetComponent(panelType));
            if (panelType == typeof(CannonMenuPanel)) BuildCannonMenu(panel, abilities);
            panel.SetActive(false);
        }
        var context = canvas.GetComponent<UIStateMachineContext>();
        Set(Set(Set(context, "menuBackground", background.GetComponent<Image>()), "activePanel", panels[0]), "panels", panels);
        Label(canvas.transform, "HUDBar", typeof(HUDBar), abilities);
        Label(canvas.transform, "Sidebar", typeof(Sidebar), abilities);
    }

    /// <summary>
    /// HUDBar and Sidebar each get a Label child whose TextMeshProUGUI becomes their iconText; the
    /// Sandbox status reads Canvas/HUDBar/Label.
    /// </summary>
    static void Label(Transform canvas, string name, Type type, CannonAbilitiesSO abilities)
    {
        var go = Make(name, canvas, Vector3.zero, typeof(RectTransform), type);
        var label = Make("Label", go.transform, Vector3.zero, typeof(RectTransform), typeof(TextMeshProUGUI));
        Set(Set(go.GetComponent(type), "cannonAbilitiesSO", abilities), "iconText", label.GetComponent<TextMeshProUGUI>());
    }

    static void BuildCannonMenu(GameObject panel, CannonAbilitiesSO abilities)
    {
        var cursor = Make("Cursor", panel.transform, Vector3.zero, typeof(RectTransform), typeof(CursorContainer));
        var ring = Make("Ring", panel.transform, Vector3.zero, typeof(RectTransform), typeof(SelectionRing));
        Set(ring.GetComponent<SelectionRing>(), "cannonAbilitiesSO", abilities);
        var menu = panel.GetComponent<CannonMenuPanel>();
        Set(Set(menu, "cursorContainer", cursor.GetComponent<CursorContainer>()), "selectionRing", ring.GetComponent<SelectionRing>());
        // Uses the same field filter and order as BuildSandbox. This gives one SelectionItem per
        // cannon ability, named after its field and bound to the ability object stored there.
        foreach (var f in typeof(CannonAbilitiesSO).GetFields().Where(f => f.Name != nameof(CannonAbilitiesSO.selectedAbility)))
        {
            var item = Make(f.Name, panel.transform, Vector3.zero, typeof(RectTransform), typeof(SelectionItem), typeof(TextMeshProUGUI));
            Set(Set(item.GetComponent<SelectionItem>(), "cannonAbilitySO", f.GetValue(abilities)), "textIconLabel", item.GetComponent<TextMeshProUGUI>());
        }
    }

    // ---------------------------------------------------------------- KitBash

    /// <summary>Where RuntimeScreenshot writes in this scene.</summary>
    public static string ScreenshotFolder => Path.Combine(AppContext.BaseDirectory, "screenshots") + "/";

    static void BuildKitBash()
    {
        // The ground is 200 wide, with its top at y = 0, on the layer that Load named Traversable.
        Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 20), LayerMask.NameToLayer("Traversable"));

        var kit = Make("kit", null, new Vector3(0, -50, 0));
        // Each public field of KitBashItemTypes holds a group name. Each group gets three items,
        // numbered 0 to 2: items 0 and 1 are active, item 2 is inactive, and only items of the
        // Legs group carry CCDIK. The whole kit sits at y = -50 and is switched off after
        // building.
        foreach (var f in typeof(KitBashItemTypes).GetFields())
        {
            var type = (string)f.GetValue(null);
            var items = Make(type, kit.transform, Vector3.zero).transform;
            for (int i = 0; i < 3; i++)
            {
                var item = type == KitBashItemTypes.Legs ? Make(type + " " + i, items, Vector3.zero, typeof(CCDIK)) : Make(type + " " + i, items, Vector3.zero);
                item.SetActive(i < 2);
            }
        }
        kit.SetActive(false);

        // The camera names are in the same order as the director fields zipped with them below, so
        // Profile goes to cameraProfile, Front to cameraFront, and so on.
        var cameras = new[] { "Profile", "Front", "Top", "Action" }.Select(n => Make(n, null, new Vector3(0, 1, -5), typeof(Camera)).GetComponent<Camera>()).ToArray();
        Make("Main Camera", null, new Vector3(0, 1, -10), typeof(Camera)).tag = "MainCamera";

        var robot = Make("Robot", null, Vector3.zero, typeof(KitBashDirector), typeof(KitBasher), typeof(KitBashPointSpawner),
            typeof(RuntimeScreenshot), typeof(StepDirector), typeof(AutoAdvancer));
        // Body is on layer 31, Character, and starts with no KitBash child, so KitBashStatus
        // reports empty parts while none exists.
        var body = Make("Body", robot.transform, Vector3.zero, typeof(SphereCollider), typeof(BodyDirector));
        body.layer = LayerMask.NameToLayer("Character");
        var sources = Make("Sources", robot.transform, Vector3.zero).transform;
        var steps = Make("Steps", sources, Vector3.zero).transform;
        foreach (var (name, x, z) in new[] { ("Front Left", 1, 1), ("Front Right", 1, -1), ("Back Left", -1, 1), ("Back Right", -1, -1) })
            Make(name, steps, new Vector3(x * 0.4f, -0.6f, z * 0.3f));
        // Two Hips objects are built, one under Sources and one under Robot/Targets, each with
        // Front and Back at plus and minus 0.4 along x.
        foreach (var root in new[] { Make("Hips", sources, Vector3.zero).transform, Make("Hips", Make("Targets", robot.transform, Vector3.zero).transform, Vector3.zero).transform })
        {
            Make("Front", root, new Vector3(0.4f, 0, 0));
            Make("Back", root, new Vector3(-0.4f, 0, 0));
        }

        var director = robot.GetComponent<KitBashDirector>();
        foreach (var (field, camera) in new[] { "cameraProfile", "cameraFront", "cameraTop", "cameraAction" }.Zip(cameras)) Set(director, field, camera);
        Set(Set(robot.GetComponent<KitBasher>(), "kit", kit), "body", body);
        Set(robot.GetComponent<KitBashPointSpawner>(), "centroid", body.transform);
        Set(robot.GetComponent<AutoAdvancer>(), "isMove", true);
        // The screenshot folder is wiped and recreated on every load, so the files count in
        // KitBashStatus starts at zero.
        if (Directory.Exists(ScreenshotFolder)) Directory.Delete(ScreenshotFolder, true);
        Directory.CreateDirectory(ScreenshotFolder);
        Set(Set(robot.GetComponent<RuntimeScreenshot>(), "renderTexture", new RenderTexture(32, 32, 24)), "folder", ScreenshotFolder);
    }
}
