/*
 * The single level-unlock subtype, Unlocked, which is also the default value 0.
 */
namespace Map
{
    public enum LevelUnlockEventType
    {
        Unlocked
    }
}
