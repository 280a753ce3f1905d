/*
 * Drives the Sandbox scene through scripted input to check the cannon ability menu. The menu opens
 * on a long hold of PauseCannon, the UI stick turns its cursor and moves its ring, and
 * UISelectFocused commits the focused ability. Each test calls Scene.Load first, because the
 * helpers find objects by hierarchy path and read the abilities asset from the HUD bar. The status
 * strings returned by Scene.Run are searched for "label=" to see which ability the game reports.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class CannonMenuTests
{
    /// <summary>
    /// Reads the abilities asset from the HUD bar's "cannonAbilitiesSO" field, so the tests can
    /// compare the very objects the game uses with Assert.Same.
    /// </summary>
    static CannonAbilitiesSO Abilities => (CannonAbilitiesSO)Engine.GetField(Scene.Find("Canvas/HUDBar").GetComponent<HUDBar>(), "cannonAbilitiesSO");

    /// <summary>
    /// Holds PauseCannon for 62 frames before releasing it. In MenuTests a 30-frame hold still
    /// leaves the HUD up, so the longer hold is what opens the menu here.
    /// </summary>
    static void OpenCannonMenu() => Scene.Run("frames 5", "down PauseCannon", "frames 62", "up PauseCannon", "frames 20");

    static string Label(string path) => Scene.Find(path).GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void StickDownPicksRedFlyAndSelectCommitsIt()
    {
        Scene.Load("Sandbox");
        Assert.Equal("clawWalker", Label("Canvas/HUDBar/Label"));
        OpenCannonMenu();
        Assert.Equal("CannonMenuState", Scene.Ui);
        Assert.Equal("redFly", Label("Canvas/CannonMenuState/redFly"));

        // A stick straight down puts the cursor at 270 degrees and the ring at (0, -256), which is
        // the slot the test then selects.
        Scene.Run("axis UIVertical -1", "frames 2");
        Assert.Equal(270f, Scene.Find("Canvas/CannonMenuState/Cursor").transform.eulerAngles.z, 3);
        Assert.Equal(new Vector3(0, -256, 0), Scene.Find("Canvas/CannonMenuState/Ring").transform.localPosition);
        var status = Scene.Run("tap UISelectFocused", "frames 1");
        Assert.Contains("label=redFly", status);
        Assert.Equal("redFly", Label("Canvas/Sidebar/Label"));
        Assert.Same(Abilities.redFly, Abilities.selectedAbility);

        Assert.Contains("label=redFly", Scene.Run("tap UIResumeStart", "frames 20"));
        Assert.Equal("HUDState", Scene.Ui);
    }

    [Theory]
    [InlineData(1, 0, 245, 76)]
    [InlineData(0.5f, -0.5f, 148, -211)]
    public void TheStickAngleIsMirroredOntoTheRingAndSharedEdgesGoToTheEarlierSlot(float x, float y, float ringX, float ringY)
    {
        Scene.Load("Sandbox");
        OpenCannonMenu();
        // Each row pairs a stick vector with the ring's expected local position. The stick angles
        // used are 0 and -45 degrees, which the test name treats as edges shared by two slots.
        Scene.Run("axis UIHorizontal " + x, "axis UIVertical " + y, "frames 2");
        Assert.Equal(new Vector3(ringX, ringY, 0), Scene.Find("Canvas/CannonMenuState/Ring").transform.localPosition);
    }

    [Fact]
    public void ThePanelReadsNoInputBeforeItIsFirstShown()
    {
        Scene.Load("Sandbox");
        // Activating the panel object directly, without the long press, must not switch the UI
        // state away from the HUD.
        Scene.Find("Canvas/CannonMenuState").SetActive(true);
        Scene.Run("frames 2");
        Assert.Equal("HUDState", Scene.Ui);
    }

    [Fact]
    public void ACentredStickKeepsTheLastFocusAndCursor()
    {
        Scene.Load("Sandbox");
        OpenCannonMenu();
        // Up-left input moves the ring to (-155, 204) and the cursor to 135 degrees. Centring the
        // stick afterwards must leave both where they are, and selecting then commits purpleFly.
        Scene.Run("axis UIHorizontal -1", "axis UIVertical 1", "frames 2", "axis UIHorizontal 0", "axis UIVertical 0", "frames 2");
        Assert.Equal(new Vector3(-155, 204, 0), Scene.Find("Canvas/CannonMenuState/Ring").transform.localPosition);
        Assert.Equal(135f, Scene.Find("Canvas/CannonMenuState/Cursor").transform.eulerAngles.z, 3);
        Scene.Run("tap UISelectFocused", "frames 1");
        Assert.Same(Abilities.purpleFly, Abilities.selectedAbility);
    }
}
