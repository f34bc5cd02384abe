/*
 * Seven highlight categories with implicit values 0 to 6; Catapulta is the default.
 */
namespace Level
{
    public enum CommunicationHighlight
    {
        Catapulta,
        Ballista,
        Trebuchet,
        Kelt,
        Slow,
        Fear,
        Ban
    }
}
