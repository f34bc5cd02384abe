/*
 * Three subtypes, Processing, Update and Fire, valued 0 to 2 in that order.
 */
namespace Level.Gizborn
{
    public enum GizbornMechanismEventType
    {
        Processing,
        Update,
        Fire
    }
}
