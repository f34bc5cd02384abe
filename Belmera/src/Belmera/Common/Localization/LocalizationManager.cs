using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Localization
{
    /// <summary>
    /// Texts by key from the game's strings table, a JSON object {"key": "text", ...} in
    /// strings.json beside the game's assemblies. An unknown key gives "".
    /// </summary>
    public class LocalizationManager : ApplicationSingleton<LocalizationManager>
    {
        private static Dictionary<string, string> _strings;

        public string GetString(string key)
        {
            return GetStringInEditor(key);
        }

        /// <summary>
        /// Reads the same table without a manager in the scene.
        /// </summary>
        public static string GetStringInEditor(string key)
        {
            _strings ??= LoadStrings();
            return key != null && _strings.TryGetValue(key, out var text) ? text : "";
        }

        private static Dictionary<string, string> LoadStrings()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "strings.json");
            if (!File.Exists(path))
            {
                Debug.LogError("The strings table is missing: " + path);
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }
}
