// Stand-in for TextMeshPro (not the real package): texts that keep what is set.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        public virtual string text
        {
            get => _text;
            set => _text = value;
        }

        public float alpha
        {
            get => color.a;
            set => color = new Color(color.r, color.g, color.b, value);
        }

        public void SetText(string sourceText, bool syncTextInputBox = true) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>The 3D text (drawn by a renderer in the engine); here the same text data.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
