/*
 * Four position labels numbered 0 to 3, with hero11 as the default.
 */
namespace Level.Dialogs
{
    public enum HeroPos
    {
        hero11,
        hero12,
        hero21,
        hero22
    }
}
