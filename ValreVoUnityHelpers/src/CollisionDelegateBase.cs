/*
 * Holds the fire mode and the layer and tag filters shared by the collision and trigger delegates;
 * subclasses call ShouldProceed before raising their events.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValreVo.UnityHelpers
{
   public class CollisionDelegateBase : MonoBehaviour
   {
      [SerializeField]
      protected DelegateFireMode mode = DelegateFireMode.OnEnter;
      [SerializeField]
      protected LayerMask layerMask = ~0;
      [SerializeField]
      protected TagMask tagMask = TagMask.Everything;

      public DelegateFireMode Mode
      {
         get => mode;
         set => mode = value;
      }

      public LayerMask LayerMask
      {
         get => layerMask;
         set => layerMask = value;
      }

      public TagMask TagMask
      {
         get => tagMask;
         set => tagMask = value;
      }

      /// <summary>
      /// Unity calls Reset when the component is added or reset in the editor, which restores both
      /// masks to match everything.
      /// </summary>
      protected virtual void Reset()
      {
         InitializeMasks();
      }

      protected void InitializeMasks()
      {
         layerMask = ~0;
         tagMask = TagMask.Everything;
      }

      /// <summary>
      /// Both the collider's layer and its tag must pass. A collider on layer 3 is rejected when
      /// bit 3 of layerMask is clear, whatever its tag.
      /// </summary>
      protected bool ShouldProceed(Collider other)
      {
         if (!layerMask.ContainsLayer(other.gameObject.layer))
         {
            return false;
         }

         if (!tagMask.Contains(other.gameObject.tag))
         {
            return false;
         }

         return true;
      }
   }
}
