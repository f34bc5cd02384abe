/*
 * The single subtype, NO_RESOURCE, is numbered 1, so it differs from the default 0.
 */
namespace Level.ContextMenu
{
    public enum ContextMenuEventType
    {
        NO_RESOURCE = 1
    }
}
