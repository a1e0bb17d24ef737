/*
 * Covers LocalizationManager: lookups in the default English table, formatting with an argument,
 * audio flags, falling back to the key itself, and the Localize event on a language change. The
 * second test shows that the chosen language is still current after the scene is quit and built
 * again within one test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LocalizationTests : SceneTest
{
    [Fact]
    public void TranslatesAndSwitchesLanguage()
    {
        Scene.Build(AndroidPlatform.Google);
        var localization = LocalizationManager.Instance;

        Assert.Equal(Language.English, localization.CurrentLanguage);
        Assert.Equal("Play", localization.GetTranslationText("play"));
        Assert.Equal("Welcome!\nPush the coins.", localization.GetTranslationText("welcome"));
        Assert.Equal("You have 5 coins", localization.GetTranslation("coins").GetFormatedText(5));
        Assert.True(localization.GetTranslation("play").HasAudio);
        Assert.False(localization.GetTranslation("coins").HasAudio);
        // An unknown key comes back unchanged instead of throwing.
        Assert.Equal("no_such_key", localization.GetTranslationText("no_such_key"));

        var languages = new List<Language>();
        localization.Localize += (sender, e) => languages.Add(e.Language);
        localization.SetLanguage(Language.Russian);

        // The event fires exactly once and carries the new language.
        Assert.Equal(new[] { Language.Russian }, languages);
        Assert.Equal("Играть", localization.GetTranslationText("play"));
    }

    [Fact]
    public void ANewLocalizationManagerStartsInTheKeptLanguage()
    {
        Scene.Build(AndroidPlatform.Google);
        LocalizationManager.Instance.SetLanguage(Language.Russian);
        // Quitting tears down the scene, so the next Build creates a new manager.
        Application.Quit();

        Scene.Build(AndroidPlatform.Google);

        Assert.Equal(Language.Russian, LocalizationManager.Instance.CurrentLanguage);
    }
}
