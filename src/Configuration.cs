/// <summary>
/// Platform, game type and default language set in the scene, read through Instance.
/// </summary>
public class Configuration : BaseGenericSingleton<Configuration>
{
    public Language defaultLanguage;
    public GameType gameType;
    public AndroidPlatform androidPlatform;
}
