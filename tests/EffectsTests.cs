/*
 * Exercises the effect pool. ShowEffect clones a prefab by key; Use plays the show clip and sound,
 * which gives way to idle; Hide plays the hide clip; Free hands the same instance back for reuse.
 * A second test shows that an instance still in use makes the pool clone a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectsTests : SceneTest
{
    [Fact]
    public void ShownEffectIdlesHidesAndIsReusedOnceFree()
    {
        Scene.Build(AndroidPlatform.Google);
        var effect = EffectsManager.Instance.ShowEffect("coin");
        var animation = effect.gameObject.GetComponent<Animation>();
        Assert.Equal("coin(Clone)", effect.gameObject.name);
        Assert.Equal("coin", effect.Prefab.name);

        effect.Use();
        Assert.True(effect.gameObject.activeSelf);
        Assert.True(animation.IsPlaying("coin_show"));
        Assert.Contains("AudioManager plays coin_show", Log.ToString());

        // The test expects the show clip to have ended after 0.6 seconds, with the idle clip
        // playing in its place.
        Scene.Run(0.6f);
        Assert.True(animation.IsPlaying("coin_idle"));

        effect.Hide();
        Assert.True(animation.IsPlaying("coin_hide"));
        Assert.Contains("AudioManager plays coin_hide", Log.ToString());

        effect.Free();
        Assert.Same(effect, EffectsManager.Instance.ShowEffect("coin"));
        // A key with no prefab throws instead of returning null.
        Assert.Throws<KeyNotFoundException>(() => EffectsManager.Instance.ShowEffect("gem"));
    }

    [Fact]
    public void AnEffectStillInUseMakesThePoolInstantiateANewOne()
    {
        Scene.Build(AndroidPlatform.Google);
        var first = EffectsManager.Instance.ShowEffect("coin");
        first.Use();

        var second = EffectsManager.Instance.ShowEffect("coin");

        Assert.NotSame(first, second);
        Assert.True(first.gameObject.GetComponent<Animation>().IsPlaying("coin_show"));
        Assert.False(second.gameObject.GetComponent<Animation>().IsPlaying("coin_show"));
    }
}
