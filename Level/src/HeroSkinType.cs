/// <summary>
/// Hero skin identifiers with explicit values 1 to 8, so none of them maps to the default 0.
/// </summary>
[System.Serializable]
public enum HeroSkinType
{
    ROBIN = 1,
    JOHN = 2,
    WILL = 3,
    TUCK = 4,
    MARY = 5,
    IVANHOE = 6,
    WHITHEY = 7,
    FLAG = 8
}
