/*
 * Two highlight subtypes: Activ is the default value 0 and Deactiv is 1.
 */
namespace Level
{
    public enum HighlightEventType
    {
        Activ, 
        Deactiv
    }
}
