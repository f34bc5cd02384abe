// Stand-in for UnityEngine.UI (not the real engine): UI graphics as plain data.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public virtual Color color
        {
            get => _color;
            // Only stores the value; Unity's Graphic also marks its vertices dirty when the color
            // changes.
            set => _color = value;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        public virtual string text
        {
            get => _text;
            set => _text = value;
        }
    }
}
