/// <summary>
/// Two cookie kinds, where Game is 0 and Platform is 1.
/// </summary>
public enum CookieType
{
    Game,
    Platform
}
