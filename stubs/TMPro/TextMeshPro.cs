// Stands in for TextMesh Pro's TMP_Text and TextMeshProUGUI: UI text that keeps its text, colour and size.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        public float fontSize { get; set; } = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
