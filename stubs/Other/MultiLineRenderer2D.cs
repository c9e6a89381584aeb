// Stand-in for the MultiLineRenderer2D line component (Game.Core.Rendering): keeps its points; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Game.Core.Rendering
{
    public class MultiLineRenderer2D : MonoBehaviour
    {
        public List<Vector2> Points = new List<Vector2> { Vector2.zero, Vector2.zero };
        public Camera CurrentCamera;
        public void ApplyPointPositionChanges() { }
    }
}
