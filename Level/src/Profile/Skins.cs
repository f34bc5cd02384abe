using System;

namespace Profile
{
    /// <summary>
    /// The chosen skin of each hero and of the flag; a value copy, so a change is assigned back to
    /// the profile as a whole.
    /// </summary>
    [Serializable]
    public struct Skins
    {
        public SkinType robin;
        public SkinType john;
        public SkinType will;
        public SkinType tuck;
        public SkinType mary;
        public SkinType ivanhoe;
        public SkinType whitey;
        public SkinType flag;
    }
}
