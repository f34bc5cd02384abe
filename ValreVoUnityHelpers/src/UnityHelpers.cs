/*
 * Static extensions for transforms, game objects, renderers, numbers, vectors, meshes, UnityEvents
 * and layer masks. Most helpers stand alone, but the MeshFilter overload of ClosestVertex converts
 * to local space and calls the Mesh overload, and ContainsLayer delegates to BitmaskContainsValue.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

namespace ValreVo.UnityHelpers
{
   public static class UnityHelpers
   {
      /// <summary>
      /// Returns direct children only, in sibling order.
      /// </summary>
      public static Transform[] GetAllChildren(this Transform transform)
      {
         Transform[] children = new Transform[transform.childCount];

         for (int i = 0; i < transform.childCount; i++)
         {
            children[i] = transform.GetChild(i);
         }

         return children;
      }

      /// <summary>
      /// Walks up the parent links and then reverses the list, so index 0 is the root and the last
      /// entry is the immediate parent. A root transform gives an empty array, and the walk stops
      /// with an error after 100 parents.
      /// </summary>
      public static Transform[] GetParentsToRoot(this Transform transform)
      {
         var parents = new List<Transform>();

         int depth = 0;
         Transform parentTransform = transform.parent;

         while (parentTransform != null)
         {
            parents.Add(parentTransform);
            parentTransform = parentTransform.parent;

            depth++;

            if (depth == 100)
            {
               Debug.LogError("Search depth == 100, breaking loop");

               break;
            }
         }

         parents.Reverse();

         return parents.ToArray();
      }

      /// <summary>
      /// Toggles activeSelf twice, which leaves it as it was; for an active object this runs the
      /// components' OnDisable and then OnEnable.
      /// </summary>
      public static void FlipFlopEnabled(this GameObject gameObject)
      {
         gameObject.SetActive(!gameObject.activeSelf);
         gameObject.SetActive(!gameObject.activeSelf);
      }

      /// <summary>
      /// Copies the shared material and assigns the copy, so later edits affect only this renderer
      /// and not others that share the original.
      /// </summary>
      public static Material ReinstantiateSharedMaterial(this MeshRenderer renderer)
      {
         Material material = UnityEngine.Object.Instantiate(renderer.sharedMaterial);
         renderer.sharedMaterial = material;

         return material;
      }

      public static double Clamp(this double value, double min, double max)
      {
         if (value < min)
         {
            value = min;
         }
         else if (value > max)
         {
            value = max;
         }

         return value;
      }
      
      public static bool InBoundsInc(this float value, float left, float right)
      {
          if (value >= left && value <= right)
          {
              return true;
          }

          return false;
      }

      public static bool InBoundsExc(this float value, float left, float right)
      {
          if (value > left && value < right)
          {
              return true;
          }

          return false;
      }

      public static float Sign(this float value)
      {
          return Mathf.Sign(value);
      }

      /// <summary>
      /// For 3.14159 with 2 digits, the multiplier is 100, 314.159 rounds to 314, and the result is
      /// 3.14. Negative digits round to tens and above, so -1 turns 1234 into 1230. Mathf.Round
      /// sends halves to the even integer.
      /// </summary>
      public static float RoundToDigits(this float value, int digits)
      {
          float multiplier = Mathf.Pow(10, digits);

          return Mathf.Round(value * multiplier) / multiplier;
      }

      public static float SignedAngle(Vector3 a, Vector3 b, Vector3 normal)
      {
          var perp = Vector3.Cross(normal, a).normalized;
          var dot = Vector3.Dot(b.normalized, perp);

          // Acos gives 0 to 180 degrees; the sign says which side of a b lies, relative to normal.
          // Zero dot returns a positive angle because Mathf.Sign(0) is 1. The cosine is clamped,
          // since rounding can carry it just past 1 for parallel vectors.
          return Mathf.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f)) * Mathf.Rad2Deg * Mathf.Sign(dot);
      }

      /// <summary>
      /// Clamps each axis to [-h, h]. The vector is passed as a copy, so the caller's value changes
      /// only if it takes the result.
      /// </summary>
      public static Vector3 ClampByHalfRange(this Vector3 value, Vector3 halfRange)
      {
         value.x = Mathf.Clamp(value.x, -halfRange.x, halfRange.x);
         value.y = Mathf.Clamp(value.y, -halfRange.y, halfRange.y);
         value.z = Mathf.Clamp(value.z, -halfRange.z, halfRange.z);

         return value;
      }

      public static Vector3 RandomByHalfRange(Vector3 halfRange)
      {
         return new Vector3(
             UnityEngine.Random.Range(-halfRange.x, halfRange.x),
             UnityEngine.Random.Range(-halfRange.y, halfRange.y),
             UnityEngine.Random.Range(-halfRange.z, halfRange.z));
      }

      /// <summary>
      /// Mesh vertices are in local space, so the world point is converted first; Unity's mesh
      /// property gives this filter its own mesh instance.
      /// </summary>
      public static int ClosestVertex(this MeshFilter meshFilter, Vector3 worldPosition)
      {
         Vector3 localPosition = meshFilter.transform.InverseTransformPoint(worldPosition);

         return ClosestVertex(meshFilter.mesh, localPosition);
      }

      /// <summary>
      /// Compares squared distances, which rank the same as true distances but need no square root.
      /// Ties keep the lower index, and an empty mesh returns 0.
      /// </summary>
      public static int ClosestVertex(this Mesh mesh, Vector3 localPosition)
      {
         int closestIndex = 0;
         float closestDistance = float.MaxValue;

         Vector3[] vertices = mesh.vertices;

         for (int i = 0; i < vertices.Length; i++)
         {
            float sqrMagnitude = (localPosition - vertices[i]).sqrMagnitude;

            if (sqrMagnitude < closestDistance)
            {
               closestDistance = sqrMagnitude;
               closestIndex = i;
            }
         }

         return closestIndex;
      }

      /// <summary>
      /// The returned wrapper is the delegate that was actually added, so it is the one
      /// RemoveListener needs to unsubscribe.
      /// </summary>
      public static UnityAction Subscribe(this UnityEvent unityEvent, Action action)
      {
         UnityAction unityAction = new UnityAction(action);

         unityEvent.AddListener(unityAction);

         return unityAction;
      }

      public static UnityAction<T> Subscribe<T>(this UnityEvent<T> unityEvent, Action<T> action)
      {
         UnityAction<T> unityAction = new UnityAction<T>(action);

         unityEvent.AddListener(unityAction);

         return unityAction;
      }

      public static bool ContainsLayer(this LayerMask layerMask, int layer)
      {
         return BitmaskContainsValue(layerMask, layer);
      }

      /// <summary>
      /// True when the bit at position value is set. With mask 5 (binary 101), value 2 ORs in 4 and
      /// leaves 5, so true; value 1 ORs in 2 and gives 7, so false.
      /// </summary>
      public static bool BitmaskContainsValue(int mask, int value)
      {
         return mask == (mask | (1 << value));
      }
   }
}
