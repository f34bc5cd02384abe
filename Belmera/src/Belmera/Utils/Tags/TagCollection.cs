using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Utils.Tags
{
    /// <summary>
    /// The tags of a level object or a tutorial step.
    /// </summary>
    [Serializable]
    public class TagCollection : IEnumerable<string>
    {
        [SerializeField] private List<string> _tags = new List<string>();

        public TagCollection()
        {
        }

        public TagCollection(params string[] tags)
        {
            _tags = tags.ToList();
        }

        /// <summary>
        /// True when every one of the given tags is in this collection.
        /// </summary>
        public bool Contains(IEnumerable<string> tags)
        {
            return tags.All(_tags.Contains);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _tags.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
