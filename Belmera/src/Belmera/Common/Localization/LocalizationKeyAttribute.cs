using UnityEngine;

namespace Belmera.Common.Localization
{
    /// <summary>
    /// Marks a string field that holds a key of the strings table.
    /// </summary>
    public class LocalizationKeyAttribute : PropertyAttribute
    {
    }
}
