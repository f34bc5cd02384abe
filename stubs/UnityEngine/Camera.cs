// Stand-in for UnityEngine (not the real engine): an orthographic camera looking along its forward axis; screen points map through it.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.FindObjects<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        private float Width => targetTexture != null ? targetTexture.width : Screen.width;
        private float Height => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = orthographicSize;
            var local = new Vector3((position.x / Width - 0.5f) * 2 * half * Width / Height, (position.y / Height - 0.5f) * 2 * half, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = orthographicSize;
            return new Vector3((local.x / (2 * half * Width / Height) + 0.5f) * Width, (local.y / (2 * half) + 0.5f) * Height, local.z);
        }
    }
}
