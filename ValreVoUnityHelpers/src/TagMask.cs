/*
 * A serializable tag filter. A mask of ~0 accepts every tag, 0 accepts none, and any other value
 * defers to the tags array. The constructor, IsEqual and Contains all branch on these three cases,
 * and a default-initialized struct has mask 0, so it matches nothing.
 */
using UnityEngine;

namespace ValreVo.UnityHelpers
{
    [System.Serializable]
    public struct TagMask
    {
        [SerializeField]
        private int mask;

        [SerializeField]
        private string[] tags;

        public static TagMask Everything => new TagMask() { mask = ~0, tags = new string[] { "Everything" } };
        public static TagMask Nothing => new TagMask() { mask = 0, tags = new string[] { "Nothing" } };

        public int Mask => mask;

        public string[] Tags => tags;

        /// <summary>
        /// "Everything" wins over "Nothing" when both are given; with no arguments the result has
        /// an empty list and accepts no tag.
        /// </summary>
        public TagMask(params string[] tags)
        {
            if (tags.Contains("Everything"))
            {
                mask = ~0;
                this.tags = new string[] { "Everything" };
            }
            else if (tags.Contains("Nothing"))
            {
                mask = 0;
                this.tags = new string[] { "Nothing" };
            }
            else
            {
                mask = 1;
                this.tags = tags;
            }
        }

        public static TagMask GetMask(params string[] tags)
        {
            return new TagMask(tags);
        }

        /// <summary>
        /// Returns the raw mask, which is -1 for Everything.
        /// </summary>
        public static implicit operator int(TagMask tagMask)
        {
            return tagMask.mask;
        }

        public static bool operator ==(TagMask a, TagMask b)
        {
            return TagMask.IsEqual(a, b);
        }

        public static bool operator !=(TagMask a, TagMask b)
        {
            return !TagMask.IsEqual(a, b);
        }

        /// <summary>
        /// Two Everything masks, or two Nothing masks, are equal whatever their tags. Otherwise the
        /// lists must match in order, so ("A","B") differs from ("B","A").
        /// </summary>
        public static bool IsEqual(TagMask a, TagMask b)
        {
            if ((a.mask == ~0 && b.mask == ~0) || (a.mask == 0 && b.mask == 0))
            {
                return true;
            }
            else if (a.mask == b.mask && a.tags.Length == b.tags.Length)
            {
                for (int i = 0; i < a.tags.Length; i++)
                {
                    if (a.tags[i] != b.tags[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public bool Contains(string tag)
        {
            if (mask == ~0)
            {
                return true;
            }
            else if (mask == 0)
            {
                return false;
            }

            return tags.Contains(tag);
        }
    }
}
