/*
 * Show and hide subtypes, with Show as the default value 0.
 */
namespace Level.Dialogs
{
    public enum DialogEventType
    {
        Show,
        Hide
    }
}
