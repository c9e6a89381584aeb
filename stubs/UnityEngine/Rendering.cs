// Stand-in for the Unity engine's rendering components (UnityEngine): Camera, SpriteRenderer, Sprite, Animator, ParticleSystem; plain state, no drawing.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        float Unit => 2f * orthographicSize / Screen.height;
        /// <summary>
        /// Always maps as an orthographic camera, even when orthographic is false, unlike Unity,
        /// which uses a perspective projection then.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / Unit + Screen.width / 2f, (w.y - c.y) / Unit + Screen.height / 2f, w.z - c.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public float pixelsPerUnit = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        /// <summary>
        /// The texture and pivot are ignored, so bounds stay centred on the origin, unlike Unity,
        /// which offsets them by the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class Renderer : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public SpriteDrawMode drawMode;
        Vector2 _size = Vector2.one;
        public Vector2 size { get => _size; set => _size = value; }
        public override Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, drawMode != SpriteDrawMode.Simple || sprite == null ? (Vector3)_size : sprite.bounds.size);
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
            }
        }
    }

    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        /// <summary>
        /// Both setters are empty, so no animator parameter or state changes, unlike Unity.
        /// </summary>
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class ParticleSystem : Component
    {
        bool playing = true;
        public float startSpeed = 5f;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
