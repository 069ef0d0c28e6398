// Stands in for UnityEngine.UI.Graphic, Text, Image and Canvas: state holders that keep what the
// game sets (text, sprite, colour, fill) so the host can show it.
namespace UnityEngine.UI
{
    public class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        Material _material;
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => GetComponent<RectTransform>();
        /// <summary>A material of this graphic's own, made on first use (so mainTexture can be set).</summary>
        public virtual Material material { get => _material ??= new Material((Shader)null) { name = name }; set => _material = value; }
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        float _fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine
{
    /// <summary>Stands in for UnityEngine.Canvas: marks the root of a screen-space UI.</summary>
    public class Canvas : Behaviour { }
}
