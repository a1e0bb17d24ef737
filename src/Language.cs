/// <summary>
/// Languages the game can show; Configuration holds the default one.
/// </summary>
public enum Language
{
    English,
    Russian
}
