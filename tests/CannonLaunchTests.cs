/*
 * Tests of the Cannon ability and the characters it launches. They cover launching a bot or a
 * drone from the Sandbox scene, focus passing between the hero and the launched character, and
 * slot use in ControllableCharacterSlotsSO. They also cover ability selection in
 * CannonAbilitiesSO, the selector's cycling, and what happens once listeners are destroyed.
 * Engine.GetField reads the Cannon ability's private fields, so the tests change the same
 * ScriptableObjects that the ability uses. The status text is the main thing checked: "focus="
 * names the controlled character and "slots=" counts used slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateCharacterController.Character;
using Renlatia.Character.Abilities;
using Renlatia.Character.Abilities.Mobility;
using UnityEngine;
using Xunit;
using EventHandler = Opsive.UltimateCharacterController.Events.EventHandler;
using Object = UnityEngine.Object;

public class CannonLaunchTests
{
    /// <summary>
    /// Read from the ability on every access rather than cached, so each test works on the objects
    /// of the scene it just loaded.
    /// </summary>
    static CannonAbilitiesSO Abilities => (CannonAbilitiesSO)Engine.GetField(Scene.Hero.GetAbility<Cannon>(), "cannonAbilitiesSO");
    static ControllableCharacterSlotsSO Slots => (ControllableCharacterSlotsSO)Engine.GetField(Scene.Hero.GetAbility<Cannon>(), "controllableCharacterSlotsSO");

    /// <summary>
    /// The full launch: move up and right for 5 frames, wait 40, hold Cannon for 30 frames to aim,
    /// release, then tap Cannon to fire.
    /// </summary>
    static void Launch() => Scene.Run("axis Horizontal 1", "axis Vertical 1", "frames 5", "axis Horizontal 0", "axis Vertical 0",
        "frames 40", "down Cannon", "frames 30", "up Cannon", "frames 5", "tap Cannon", "frames 5");

    [Fact]
    public void TheCannonLaunchesABotThatTakesFocusUntilLinkAndIsRecoveredByWalkingIntoIt()
    {
        Scene.Load("Sandbox");
        // The same steps as Launch without the firing tap, so Cannon can be checked active before
        // it fires.
        Scene.Run("axis Horizontal 1", "axis Vertical 1", "frames 5", "axis Horizontal 0", "axis Vertical 0", "frames 40", "down Cannon", "frames 30", "up Cannon", "frames 5");
        Assert.True(Scene.Hero.IsAbilityTypeActive<Cannon>());
        var hero = Scene.Hero.transform.position;
        var status = Scene.Run("tap Cannon", "frames 1");
        // Firing passes focus to the bot clone and takes one slot.
        Assert.Contains("focus=Bot(Clone)", status);
        Assert.Contains("slots=1", status);
        var bot = Scene.Find("Spawned/Bot(Clone)");
        Assert.True(bot.activeInHierarchy);
        // The shell's Sources child is no longer under the bot but is found in the scene by the
        // name "Shell Sources".
        Assert.Null(bot.transform.Find("Visuals/Shell/Sources"));
        Assert.NotNull(Scene.Find("Shell Sources"));
        Assert.True(bot.transform.position.x > hero.x && bot.transform.position.y > hero.y);

        Scene.Run("frames 60");
        float landed = bot.transform.position.x;
        // With focus on the bot, right input moves the bot more than 1 past where it landed while
        // the hero stays put.
        Scene.Run("axis Horizontal 1", "frames 30", "axis Horizontal 0");
        Scene.Near(hero, Scene.Hero.transform.position);
        Assert.True(bot.transform.position.x > landed + 1);
        var orb = Scene.Find("ArcOrb").transform.position;
        Assert.True(Vector3.Distance(orb, bot.transform.position) < Vector3.Distance(orb, hero));

        // Link returns focus to the hero and ends Cannon.
        status = Scene.Run("frames 30", "tap Link", "frames 5");
        Assert.Contains("focus=Renlatia", status);
        Assert.False(Scene.Hero.IsAbilityTypeActive<Cannon>());
        var frozen = bot.transform.position;
        // Once focus is back, input no longer moves the bot.
        Scene.Run("axis Horizontal 1", "frames 10");
        Scene.Near(frozen, bot.transform.position);
        // The hero walks right past x = 6 into the bot, which recovers it: no slots remain in use
        // and the bot is deactivated.
        status = Scene.Run("frames 90", "axis Horizontal 0");
        Assert.True(Scene.Hero.transform.position.x > 6);
        Assert.Contains("slots=0", status);
        Assert.Contains("focus=Renlatia", status);
        Assert.False(bot.activeInHierarchy);
    }

    [Fact]
    public void ASelectedFlyLaunchesADroneThroughTheDroneSpawner()
    {
        Scene.Load("Sandbox");
        // Choosing redFly before the launch makes the drone event fire with the hero's transform
        // and spawns a clone that has a Drone ability.
        Abilities.selectedAbility = Abilities.redFly;
        Transform launched = null;
        EventHandler.RegisterEvent<Transform, Vector2, ControllableCharacterSlotSO>(AbilityEvents.OnCannonLaunchDrone, (t, v, s) => launched = t);
        Launch();
        Assert.Same(Scene.Hero.transform, launched);
        Assert.Contains("focus=Drone(Clone)", Program.Status());
        Assert.NotNull(Scene.Find("Spawned/Drone(Clone)").GetComponent<UltimateCharacterLocomotion>().GetAbility<Drone>());
    }

    [Fact]
    public void WithNoFreeSlotTheLaunchTapReleasesTheHeroAndSpawnsNothing()
    {
        Scene.Load("Sandbox");
        // With alpha already used and no unlock, no slot is free, so the firing tap ends Cannon
        // and spawns nothing; walking past x = 1 afterwards shows that control returned to the
        // hero.
        Slots.alpha.Use(Scene.Hero.transform);
        Launch();
        Assert.False(Scene.Hero.IsAbilityTypeActive<Cannon>());
        Assert.Empty(Scene.Find("Spawned").transform.Cast<Transform>());
        Assert.Contains("focus=Renlatia", Program.Status());
        Scene.Run("axis Horizontal 1", "frames 30");
        Assert.True(Scene.Hero.transform.position.x > 1);
    }

    [Fact]
    public void SlotsAreTakenInOrderAndReleasedByTheirTarget()
    {
        Scene.Load("Sandbox");
        var slots = Slots;
        Assert.True(slots.HasAllSlotsAvailable());
        // Alpha is always handed out first, and beta only after Unlock; Release finds a slot by
        // its target, and a second Release of the same transform throws.
        Assert.Same(slots.alpha, slots.GetAvailableSlot());
        slots.alpha.Use(Scene.Hero.transform);
        Assert.False(slots.HasAvailableSlot());
        Assert.Null(slots.GetAvailableSlot());
        slots.Unlock();
        Assert.Same(slots.beta, slots.GetAvailableSlot());
        slots.Release(Scene.Hero.transform);
        Assert.True(slots.HasAllSlotsAvailable());
        Assert.Throws<NullReferenceException>(() => slots.Release(Scene.Hero.transform));
    }

    [Fact]
    public void EachFieldCountsAsABotOrADroneAndAnythingElseAsNeither()
    {
        Scene.Load("Sandbox");
        var abilities = Abilities;
        // Every public field except selectedAbility is tried in turn: names ending in Walker must
        // count as bots and names ending in Fly as drones, so redFly counts only as a drone.
        foreach (var f in typeof(CannonAbilitiesSO).GetFields().Where(f => f.Name != "selectedAbility"))
        {
            abilities.selectedAbility = (CannonAbilitySO)f.GetValue(abilities);
            Assert.Equal(f.Name.EndsWith("Walker"), abilities.IsBotSelected());
            Assert.Equal(f.Name.EndsWith("Fly"), abilities.IsDroneSelected());
        }
        // A fresh ability asset matches neither kind, and CannonHelper still does not report its
        // use as invalid.
        abilities.selectedAbility = ScriptableObject.CreateInstance<CannonAbilitySO>();
        Assert.False(abilities.IsBotSelected() || abilities.IsDroneSelected());
        Assert.False(new CannonHelper(abilities, Slots).IsInvalidAbilityUse());
    }

    [Fact]
    public void TheSelectorCyclesThroughFocusedCharactersAndDropsOnlyRecovered()
    {
        Scene.Load("Sandbox");
        var selector = Scene.Find("ControllableCharacterManager").GetComponent<ControllableCharacterSelector>();
        var hero = Scene.Hero.transform;
        var a = new GameObject("a").transform;
        // With only the hero known, nothing is selectable, and SelectNext from an unknown
        // transform falls back to the hero.
        Assert.False(selector.IsSelectable());
        Assert.Same(hero, selector.SelectNext(a));
        EventHandler.ExecuteEvent(ControllableCharacterEvents.CharacterFocusAdd, a, CharacterSwitchTypes.Bot);
        Assert.Same(a, selector.SelectNext(hero));
        Assert.Same(hero, selector.SelectNext(a));
        // A Swap removal leaves a selectable; only removing a with Recover makes the selector
        // unselectable.
        EventHandler.ExecuteEvent(ControllableCharacterEvents.CharacterFocusRemove, a, CharacterSwitchTypes.Swap);
        EventHandler.ExecuteEvent(ControllableCharacterEvents.CharacterFocusRemove, hero, CharacterSwitchTypes.Recover);
        Assert.True(selector.IsSelectable());
        EventHandler.ExecuteEvent(ControllableCharacterEvents.CharacterFocusRemove, a, CharacterSwitchTypes.Recover);
        Assert.False(selector.IsSelectable());
    }

    [Fact]
    public void DestroyedListenersNoLongerHandleLaunchOrFocusEvents()
    {
        Scene.Load("Sandbox");
        var selector = Scene.Find("ControllableCharacterManager").GetComponent<ControllableCharacterSelector>();
        // The selector and CameraManager are destroyed before launching. The slot is still taken,
        // focus stays on the hero, and the selector's targets list still holds one entry, so its
        // focus handler no longer ran. The trailing space matches only where the focus name ends.
        Object.Destroy(Scene.Find("Main Camera").GetComponent<CameraManager>());
        Object.Destroy(selector);
        Launch();
        Assert.Contains("slots=1", Program.Status());
        Assert.Contains("focus=Renlatia ", Program.Status());
        Assert.Single((List<Transform>)Engine.GetField(selector, "targets"));

        Scene.Load("Sandbox");
        // Without ControllableCharactersManager nothing is spawned and no slot stays in use.
        Object.Destroy(Scene.Find("ControllableCharacterManager").GetComponent<ControllableCharactersManager>());
        Launch();
        Assert.Empty(Scene.Find("Spawned").transform.Cast<Transform>());
        Assert.Contains("slots=0", Program.Status());

        Scene.Load("Sandbox");
        var hero = Scene.Hero.gameObject;
        Launch();
        int stops = 0;
        // The stop handler is registered after the launch and the hero is then destroyed; after 60
        // frames and a Link tap the count must still be 0.
        EventHandler.RegisterEvent(hero, AbilityEvents.OnCannonStop, () => stops++);
        Object.Destroy(hero);
        for (int i = 0; i < 60; i++) Engine.Frame();
        Scene.Run("tap Link");
        Engine.Frame();
        Assert.Equal(0, stops);
    }

    [Fact]
    public void AfterALaunchTheCannonLongPressOpensNoMenuUntilFocusComesBack()
    {
        Scene.Load("Sandbox");
        Launch();
        // Right after a launch, a 70-frame press leaves the UI in HUDState; once Link brings focus
        // back, the same press opens CannonMenuState.
        Scene.Run("down PauseCannon", "frames 70", "up PauseCannon", "frames 5");
        Assert.Equal("HUDState", Scene.Ui);
        Scene.Run("frames 60", "tap Link", "frames 5", "down PauseCannon", "frames 70", "up PauseCannon", "frames 5");
        Assert.Equal("CannonMenuState", Scene.Ui);
    }
}
