/// <summary>
/// Developer switch: while on, rewards given are also logged. Off in normal play.
/// </summary>
public static class Cheats
{
    public static bool Enabled;
}
