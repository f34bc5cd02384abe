using System;
using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// A scene picked in the inspector, used as its name.
    /// </summary>
    [Serializable]
    public class SceneField
    {
        [SerializeField] private string _sceneName = "";

        public static implicit operator string(SceneField sceneField)
        {
            return sceneField?._sceneName;
        }
    }
}
