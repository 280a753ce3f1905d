using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SandboxStartsInTheHudWithItsPanelFadedIn()
    {
        Scene.Load("Sandbox");
        Scene.Frames(1);
        Assert.Contains("ui=HUDState", Program.Status());
        Scene.Frames(12);
        var panel = Scene.Find("Canvas/HUDState");
        Assert.True(panel.activeInHierarchy);
        Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
    }
}
