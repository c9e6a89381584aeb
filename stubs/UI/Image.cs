// Stand-in for Unity UI's Graphic and Image (UnityEngine.UI): plain state, nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public virtual float flexibleWidth => -1;
        public virtual float flexibleHeight => -1;
    }
}
