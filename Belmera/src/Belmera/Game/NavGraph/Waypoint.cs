namespace Belmera.Game.NavGraph
{
    /// <summary>
    /// A point where one worker stands to work. A taken one is neither reached nor passed by a search.
    /// </summary>
    public class Waypoint : NavGraphPoint
    {
        public bool Taken { get; internal set; }
    }
}
