/// <summary>
/// Six letter labels, A to F, with implicit values 0 to 5.
/// </summary>
public enum HobNum
{
    A, 
    B, 
    C, 
    D,
    E,
    F
}
