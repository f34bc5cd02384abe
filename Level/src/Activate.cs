/// <summary>
/// A two-valued choice, before or after a level, with BEFORE_LEVEL as the default value 0.
/// </summary>
public enum Activate
{
    BEFORE_LEVEL,
    AFTER_LEVEL,
}
