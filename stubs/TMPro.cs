// Stand-in for TextMesh Pro's UI text: keeps the text instead of drawing it.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}
