/*
 * Checks that pausing the engine removes the application manager only while CanQuitOnPause is set.
 */
using UnityEngine;
using Xunit;

public class ApplicationManagerTests : SceneTest
{
    [Fact]
    public void PauseQuitsOnlyWhileCanQuitOnPause()
    {
        Scene.Build(AndroidPlatform.Google);

        ApplicationManager.CanQuitOnPause = false;
        Engine.Pause(true);
        Assert.NotNull(ApplicationManager.Instance);

        ApplicationManager.CanQuitOnPause = true;
        // Unpausing with the flag on must not quit; only the next pause does.
        Engine.Pause(false);
        Assert.NotNull(ApplicationManager.Instance);

        Engine.Pause(true);
        Assert.Null(ApplicationManager.Instance);
    }
}
