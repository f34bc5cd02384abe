/*
 * NoResourceEvent subtypes: ContextMenu sends NO_RESOURCE for each short cost and STOP_BLINK
 * before trying a task.
 */
namespace Level
{
    public enum NoResourceEventType
    {
        NO_RESOURCE,
        STOP_BLINK
    }
}
