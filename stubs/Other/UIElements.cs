// Stand-in for Unity's UIElements namespace (UnityEngine.UIElements): only so `using UnityEngine.UIElements;` compiles.
namespace UnityEngine.UIElements
{
    public class VisualElement { }
}
