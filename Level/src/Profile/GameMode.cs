namespace Profile
{
    /// <summary>
    /// Free (0) is untimed and always earns three stars; Timed rates a level by its time thresholds.
    /// </summary>
    public enum GameMode
    {
        Free = 0,
        Timed = 1
    }
}
