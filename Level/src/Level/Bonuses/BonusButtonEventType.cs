/*
 * Bonus button event subtypes: activated, ready and deactivated, valued 0 to 2.
 */
namespace Level.Bonuses
{
    public enum BonusButtonEventType
    {
        BonusActivated,
        BonusReady,
        BonusDeactivated
    }
}
