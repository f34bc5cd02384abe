/*
 * Dialog hero identifiers whose default value 0 is NONE, so an unset field means no hero.
 */
namespace Level.Dialogs
{
    public enum Hero
    {
        NONE,
        ROBIN,
        JOHN,
        WILL,
        TUCK,
        MARY,
        IVANHOE,
        NANNY
    }
}
