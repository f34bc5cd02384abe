// Stand-in for UnityEngine (not the real engine): sprite and skinned mesh renderers and the UI canvas as plain data.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>The UI root; plain data here (it lives in UnityEngine, not UnityEngine.UI, as in the engine).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }
}
