/*
 * Five placement labels, with Left as the default value 0.
 */
namespace Level.Tutorial
{
    public enum Position
    {
        Left,
        Right,
        Top,
        Middle,
        Bottom
    }
}
