using System.Collections.Generic;
using UnityEngine;
using com.amazon.device.iap.cpt;

// The engine's part: the scene as the editor would have saved it, and the frames that run it.
public static class Scene
{
    /// <summary>
    /// Seconds per frame, so Run(3) steps about 30 frames; float rounding in the running total can
    /// add or drop one.
    /// </summary>
    public const float FrameTime = 0.1f;

    // The store's console: the game's SKUs and their prices.
    public static readonly Dictionary<string, string> Listing = new Dictionary<string, string>
    {
        { "dozer_coins_1", "$0.99" },
        { "dozer_coins_2", "$1.99" },
        { "dozer_coins_3", "$2.99" },
        { "dozer_coins_4", "$4.99" },
        { "fruit_time_1", "$1.99" },
        { "fruit_time_2", "$2.99" },
        { "fruit_time_3", "$5.99" }
    };

    public static void Build(AndroidPlatform platform)
    {
        AndroidNativeSettings.Instance.InAppProducts = new List<string>(Listing.Keys);
        AndroidInAppPurchaseManager.instance = new AndroidInAppPurchaseManager(Listing);
        AmazonIapV2Impl.Instance = new AmazonIapV2Impl(Listing);

        // Configuration is created first, so Configuration.Instance is already set when the
        // managers created after it wake.
        Create<Configuration>("Configuration", "androidPlatform", platform, "defaultLanguage", Language.English, "gameType", GameType.Standalone);
        Create<ApplicationManager>("ApplicationManager");
        Create<LocalizationManager>("LocalizationManager", "loadLanguageFromPlayerPrevs", true);
        Create<PaymentManager>("PaymentManager");

        var audio = new GameObject("AudioManager");
        // The object stays inactive until its AudioSource exists and both fields are set, so
        // AudioManager wakes with them filled.
        audio.SetActive(false);
        var clips = new[] { new AudioClip { name = "coin_show" }, new AudioClip { name = "coin_hide" } };
        Add<AudioManager>(audio, "clips", clips, "audioSource", audio.AddComponent<AudioSource>());
        audio.SetActive(true);

        var coin = new GameObject("coin");
        // The coin is never reactivated: it serves as a prefab for EffectsManager, and its
        // AnimationEffect gets no Awake or Start.
        coin.SetActive(false);
        // The clips are added before AnimationEffect is set up, so the animation it receives
        // already holds a state for each name it is given.
        var animation = coin.AddComponent<Animation>();
        animation.AddClip(new AnimationClip { length = 0.5f }, "coin_show");
        animation.AddClip(new AnimationClip { length = 1 }, "coin_idle");
        animation.AddClip(new AnimationClip { length = 0.3f }, "coin_hide");
        var effect = Add<AnimationEffect>(coin, "animationComponent", animation, "showAnimationName", "coin_show", "idleAnimationName", "coin_idle",
            "hideAnimationName", "coin_hide", "showSound", "coin_show", "hideSound", "coin_hide");
        var prefabs = new[] { new EffectPrefabInformation { key = "coin", effect = effect } };
        Create<EffectsManager>("EffectsManager", "effectsPrefabs", prefabs);
    }

    public static void Run(float seconds)
    {
        for (var time = 0f; time < seconds; time += FrameTime)
        {
            Engine.Frame(FrameTime);
        }
    }

    /// <summary>
    /// Adds T to a new inactive object, fills its fields, then activates it, which sends Awake
    /// once.
    /// </summary>
    private static T Create<T>(string name, params object[] fields) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        var component = Add<T>(gameObject, fields);
        gameObject.SetActive(true);

        return component;
    }

    /// <summary>
    /// fields is read as name/value pairs, so its length must be even: ("a", 1, "b", 2) sets a to 1
    /// and b to 2.
    /// </summary>
    private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        for (var i = 0; i < fields.Length; i += 2)
        {
            Engine.Set(component, (string)fields[i], fields[i + 1]);
        }

        return component;
    }
}
