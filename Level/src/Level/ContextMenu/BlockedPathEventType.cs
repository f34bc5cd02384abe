/*
 * The single blocked-path subtype, NO_PATH, which is also the default value 0.
 */
namespace Level.ContextMenu
{
    public enum BlockedPathEventType
    {
        NO_PATH
    }
}
