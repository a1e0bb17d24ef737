/// <summary>
/// Which Android store the game targets: Amazon or Google.
/// </summary>
public enum AndroidPlatform
{
    Amazon,
    Google
}
