namespace Profile
{
    /// <summary>
    /// The saved outcome of one level.
    /// </summary>
    public class LevelResult
    {
        public bool Complete { get; set; }

        public int StarsCount { get; set; }

        public int Score { get; set; }

        public int Gold { get; set; }

        public int Chapter { get; set; }

        public bool IsBonus { get; set; }
    }
}
