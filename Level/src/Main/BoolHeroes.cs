/*
 * A serializable set of six per-hero flags, one for each Heroes member, all false by default.
 */
namespace Main
{
    [System.Serializable]
    public struct BoolHeroes
    {
        public bool isRobin, isJohn, isWill, isTuck, isMary, isIvanhoe;
    }
}
