/*
 * Checks the UI state machine in the Sandbox scene: which panel is shown, which input opens and
 * closes each menu, and whether pausing freezes gameplay. Scene.Ui names the current state, and
 * Scene.Run returns a status containing "ui=" and "timescale=". Most taps are followed by frames
 * of waiting, because a switch sent too soon after another is ignored or merged, as the
 * switch-time tests show. The last test reads GamePlayManager's list of joined characters to check
 * that pause reaches each one.
 */
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Character;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SandboxStartsInTheHudWithItsPanelFadedIn()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 1");
        Assert.Equal("HUDState", Scene.Ui);
        // After 13 frames the fade-in has finished and the HUD panel sits at full alpha.
        Scene.Run("frames 12");
        var panel = Scene.Find("Canvas/HUDState");
        Assert.True(panel.activeInHierarchy);
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void PauseFreezesTheHeroAndResumeGivesGameplayBack()
    {
        Scene.Load("Sandbox");
        var status = Scene.Run("frames 20", "tap PauseStart", "frames 20");
        Assert.Contains("ui=PauseMenuState", status);
        Assert.Contains("timescale=0", status);
        Assert.Equal(1f, Scene.Find("Canvas/Background").GetComponent<Image>().color.a);
        var start = Scene.Hero.transform.position;
        // With the time scale at 0, walking and jumping for 30 frames must leave the hero exactly
        // where it was.
        Scene.Run("axis Horizontal 1", "tap Jump", "frames 30");
        Assert.Equal(start, Scene.Hero.transform.position);

        status = Scene.Run("tap UICancel", "frames 20");
        Assert.Contains("ui=HUDState", status);
        Assert.Contains("timescale=1", status);
        Assert.False(Scene.Find("Canvas/PauseMenuState").activeSelf);
        // The right input set before the pause is still held, so once the game resumes the hero
        // moves right.
        Assert.True(Scene.Hero.transform.position.x > start.x);
    }

    [Theory]
    [InlineData("PauseStart", "UIResumeStart", true)]
    [InlineData("PauseStart", "UIResumeSelect", false)]
    [InlineData("PauseSelect", "UIResumeSelect", true)]
    [InlineData("PauseSelect", "UICancel", true)]
    public void EachMenuClosesOnlyOnItsResumeButtons(string open, string close, bool closes)
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 5", "tap " + open, "frames 20", "tap " + close, "frames 1");
        Assert.Equal(closes, Scene.Ui == "HUDState");
    }

    [Fact]
    public void MenusStepThroughMapInventoryAndChipsAndBack()
    {
        Scene.Load("Sandbox");
        var seen = new List<string>();
        // Each tap is followed by 20 frames, long enough for a switch to complete. Next and
        // previous step from Map to Inventory to Chips and back again.
        foreach (var tap in new[] { "PauseSelect", "UINextMenu", "UINextMenu", "UIPrevMenu", "UIPrevMenu", "UIResumeSelect" })
        {
            Scene.Run("tap " + tap, "frames 20");
            seen.Add(Scene.Ui);
        }
        Assert.Equal(new[] { "MapMenuState", "InventoryMenuState", "ChipsMenuState", "InventoryMenuState", "MapMenuState", "HUDState" }, seen);
    }

    [Fact]
    public void LongPressOfPauseCannonOpensTheCannonMenuThatOnlyResumeStartCloses()
    {
        Scene.Load("Sandbox");
        Scene.Run("frames 5", "down PauseCannon", "frames 30");
        Assert.Equal("HUDState", Scene.Ui);
        // The cannon menu opens only after PauseCannon is held for 62 frames and released.
        // UIResumeSelect then leaves it open.
        Scene.Run("frames 32", "up PauseCannon", "frames 20");
        Assert.Equal("CannonMenuState", Scene.Ui);
        Scene.Run("tap UIResumeSelect", "frames 5");
        Assert.Equal("CannonMenuState", Scene.Ui);
        Scene.Run("tap UIResumeStart", "frames 5");
        Assert.Equal("HUDState", Scene.Ui);
    }

    [Fact]
    public void UiButtonsInTheHudOrWithinTheSwitchTimeChangeNothing()
    {
        Scene.Load("Sandbox");
        // UINextMenu is ignored in the HUD, and a UINextMenu sent 5 frames after a menu opens is
        // ignored too.
        Scene.Run("frames 20", "tap UINextMenu", "frames 2");
        Assert.Equal("HUDState", Scene.Ui);
        Scene.Run("tap PauseSelect", "frames 5", "tap UINextMenu", "frames 20");
        Assert.Equal("MapMenuState", Scene.Ui);
    }

    [Fact]
    public void SwitchesWithinTheSwitchTimeKeepTheShownPanelAndOnlyTheNewestInputMaps()
    {
        Scene.Load("Sandbox");
        // UIPrevMenu sent 2 frames after UINextMenu ends on Map, with Map's panel still active and
        // at full alpha.
        Scene.Run("tap PauseSelect", "frames 20", "tap UINextMenu", "frames 2", "tap UIPrevMenu", "frames 20");
        Assert.Equal("MapMenuState", Scene.Ui);
        Assert.True(Scene.Find("Canvas/MapMenuState").activeSelf);
        Assert.Equal(1f, Scene.Find("Canvas/MapMenuState").GetComponent<CanvasGroup>().alpha);

        // UIResumeSelect sent 2 frames after UINextMenu still returns to the HUD. Rewired then
        // reports UICancel as not pressed even while it is held down.
        Scene.Run("tap UINextMenu", "frames 2", "tap UIResumeSelect", "frames 30", "down UICancel", "frames 1");
        Assert.Equal("HUDState", Scene.Ui);
        Assert.False(Rewired.ReInput.players.GetPlayer("Player").GetButton("UICancel"));
    }

    [Fact]
    public void PauseAndResumeReachEveryCharacterThatJoined()
    {
        Scene.Load("Sandbox");
        var joined = (List<UltimateCharacterLocomotion>)Engine.GetField(Scene.Find("GamePlayManager").GetComponent<GamePlayManager>(), "uccCharacterLocomotions");
        Assert.Equal(new[] { Scene.Hero }, joined);
        // Instantiating the hero adds the copy to the list at once. Destroying it removes the copy
        // after one frame.
        var other = Object.Instantiate(Scene.Hero.gameObject);
        Assert.Equal(2, joined.Count);
        Scene.Run("tap PauseStart", "frames 1");
        // Pause sets each joined character's TimeScale to 0, and resume sets it back to 1.
        Assert.All(joined, l => Assert.Equal(0f, l.TimeScale));
        Scene.Run("frames 20", "tap UIResumeStart", "frames 1");
        Assert.All(joined, l => Assert.Equal(1f, l.TimeScale));
        Object.Destroy(other);
        Scene.Run("frames 1");
        Assert.Single(joined);
    }
}
