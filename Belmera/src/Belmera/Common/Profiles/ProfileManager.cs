using System.IO;
using System.Text.Json;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Profiles
{
    /// <summary>
    /// Keeps the active profile; profiles are JSON files named after the player under
    /// Application.persistentDataPath.
    /// </summary>
    public class ProfileManager : ApplicationSingleton<ProfileManager>
    {
        private const string DefaultPlayerName = "Player";

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        private PlayerProfile _activeProfile;

        /// <summary>
        /// With no active profile yet, the default player's profile is made active.
        /// </summary>
        public T GetActiveProfile<T>() where T : PlayerProfile, new()
        {
            if (_activeProfile == null)
            {
                SetActiveProfile<T>(DefaultPlayerName);
            }
            return (T)_activeProfile;
        }

        /// <summary>
        /// Saves the active profile, then makes the named one active: the same object when it is
        /// the active one, else loaded from its file, or new when it has none.
        /// </summary>
        public void SetActiveProfile<T>(string playerName) where T : PlayerProfile, new()
        {
            if (_activeProfile != null)
            {
                File.WriteAllText(GetPath(_activeProfile.PlayerName), JsonSerializer.Serialize(_activeProfile, _activeProfile.GetType(), JsonOptions));
                if (_activeProfile.PlayerName == playerName)
                {
                    return;
                }
            }
            var path = GetPath(playerName);
            if (File.Exists(path))
            {
                _activeProfile = JsonSerializer.Deserialize<T>(File.ReadAllText(path), JsonOptions);
                return;
            }
            _activeProfile = new T { PlayerName = playerName };
            _activeProfile.OnCreated();
        }

        private static string GetPath(string playerName)
        {
            return Path.Combine(Application.persistentDataPath, playerName + ".json");
        }
    }
}
