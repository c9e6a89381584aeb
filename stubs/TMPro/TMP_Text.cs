// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (TMPro): plain text state, nothing is drawn.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] string m_text = "";
        public string text { get => m_text; set => m_text = value; }
        public float fontSize = 36;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
