using System.Collections.Generic;
using UnityEngine;

namespace Level
{
    /// <summary>
    /// A hero that hides in invisible zones: while hidden it keeps the zone's forbidden directions
    /// and its sprites are faded.
    /// </summary>
    public class HeroInvisibility : MonoBehaviour
    {
        [SerializeField, Range(0, 1)] private float _hiddenAlpha = 0.5f;

        /// <summary>
        /// Null while the hero is visible.
        /// </summary>
        public List<Vector2> ForbiddenDirections { get; private set; }

        public void SetInvisible(List<Vector2> forbiddenDirections)
        {
            ForbiddenDirections = forbiddenDirections;
            SetAlpha(_hiddenAlpha);
        }

        public void SetVisible()
        {
            ForbiddenDirections = null;
            SetAlpha(1f);
        }

        private void SetAlpha(float alpha)
        {
            foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
            {
                var color = spriteRenderer.color;
                color.a = alpha;
                spriteRenderer.color = color;
            }
        }
    }
}
