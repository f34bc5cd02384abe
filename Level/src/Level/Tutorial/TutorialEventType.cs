/*
 * Show and hide subtypes for tutorial events, with Show as the default 0.
 */
namespace Level.Tutorial
{
    public enum TutorialEventType
    {
        Show,
        Hide
    }
}
