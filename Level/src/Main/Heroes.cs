/*
 * Six hero names numbered 0 to 5, with Robin first as the default.
 */
namespace Main
{
    public enum Heroes
    {
        Robin,
        John,
        Will,
        Tuck,
        Mary,
        Ivanhoe
    }
}
