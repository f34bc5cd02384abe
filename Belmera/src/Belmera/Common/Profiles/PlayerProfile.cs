namespace Belmera.Common.Profiles
{
    /// <summary>
    /// Base of a game's profile. The ProfileManager saves the public fields and properties of the
    /// derived class as JSON, and non-public ones marked [JsonInclude].
    /// </summary>
    public abstract class PlayerProfile
    {
        public string PlayerName { get; set; }

        /// <summary>
        /// Called once when a profile is made new rather than loaded, to set its starting values.
        /// </summary>
        protected internal virtual void OnCreated()
        {
        }
    }
}
