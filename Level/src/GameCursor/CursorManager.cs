/*
 * Chooses the mouse cursor texture for the whole application from two serialized textures, unless
 * the active player profile asks for the system cursor. Init applies the profile setting once and
 * subscribes to level-object mouse events and UI cursor-button events. Both handlers funnel into
 * ShowCursor, which repeats the profile check, so a system-cursor profile is never overridden by a
 * hover. UpdateSystemCursor re-applies the profile choice whenever it is called.
 */
using Main;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace GameCursor
{
    public class CursorManager : ApplicationSingleton<CursorManager>
    {
        [SerializeField] private Texture2D _normalCursor;
        [SerializeField] private Texture2D _activeCursor;

        protected override void Init()
        {
            UpdateSystemCursor();
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<CursorButtonEvent>(OnCursorButtonEvent);
        }

        /// <summary>
        /// The null-conditional skips removal when no scene EventManager instance is available at
        /// teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<CursorButtonEvent>(OnCursorButtonEvent);
        }

        private void OnCursorButtonEvent(CursorButtonEvent cursorButtonEvent)
        {
            // Only MouseOut restores the normal texture; any other subtype, which here can only be
            // MouseOver, shows the active one.
            ShowCursor(cursorButtonEvent.EventSubtype == CursorButtonEventType.MouseOut  ? _normalCursor : _activeCursor);
        }
        

        /// <summary>
        /// Leaving always restores the normal cursor. Any other event shows the active cursor only
        /// for objects whose current state has tasks.
        /// </summary>
        private void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            LevelObject levelObject = levelMouseEvent.Target as LevelObject;
            // Events whose target is not a LevelObject are ignored, and the cursor is left as it
            // was.
            if (levelObject == null)
            {
                return;
            }

            if (levelMouseEvent.EventSubtype == LevelMouseEventType.HoverExitLevelObject)
            {
                ShowCursor(_normalCursor);
                return;
            }

            // An object with no current state, a null task list or an empty one keeps whatever
            // cursor is already showing; it does not switch back to normal.
            if (levelObject.CurrentState?.Tasks == null || levelObject.CurrentState.Tasks.Count == 0)
            {
                return;
            }

            ShowCursor(_activeCursor);
        }

        public void UpdateSystemCursor()
        {
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SystemCursor)
            {
                // A null texture makes Unity fall back to the operating system's default cursor.
                Cursor.SetCursor(null, Vector2.zero, UnityEngine.CursorMode.Auto);
                return;
            }

            // The hotspot (2, 2) puts the click point two pixels in from the texture's top-left
            // corner. ShowCursor uses the same hotspot, so swapping textures never shifts the
            // click point.
            Cursor.SetCursor(_normalCursor, new Vector2(2, 2), UnityEngine.CursorMode.Auto);
        }

        private void ShowCursor(Texture2D cursorTexture)
        {
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SystemCursor)
            {
                return;
            }

            Cursor.SetCursor(cursorTexture, new Vector2(2, 2), UnityEngine.CursorMode.Auto);
        }
    }
}
