/*
 * Reports the pointer entering and leaving a UI element as CursorButtonEvent dispatches through
 * the scene EventManager. It names itself as the target, so listeners such as CursorManager can
 * switch the cursor.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine.EventSystems;

namespace GameCursor
{
    public class CursorButton : UnityEngine.MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public void OnPointerEnter(PointerEventData eventData)
        {    
            SceneSingleton<EventManager>.Instance.DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOver, this));
        }

        public  void OnPointerExit(PointerEventData eventData)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOut, this));
        }
    }
}
