// Stand-in for Unity's rendering, audio and UI components: they hold the state the scripts set and
// draw nothing (ENGINE.md, item 11). Camera projects plainly. Not Unity's code.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's orthographicSize starts at 5, and its pixelWidth and pixelHeight are read-only
        /// and follow the screen; here they are fixed values that the scene may set.
        /// </summary>
        public float orthographicSize = 27.5f;
        public int pixelWidth = 1080, pixelHeight = 1920;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.roots.Select(t => t.gameObject).Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>An orthographic view: pixels from the bottom left, z the depth.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Every camera projects orthographically here; a perspective camera in Unity would
            // also scale points by their depth.
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float half = orthographicSize;
            return new Vector3(pixelWidth / 2f + v.x / (half * pixelWidth / pixelHeight) * pixelWidth / 2f,
                pixelHeight / 2f + v.y / half * pixelHeight / 2f, v.z);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "sprite", texture = texture };
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
        public Vector2 size;
    }

    public class Animator : Behaviour
    {
        public string state = "";
        public int status;
        public void Play(string stateName) => state = stateName;
        public void SetInteger(string name, int value) { status = value; state = name + "=" + value; }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true once set, since nothing advances playback; in Unity it turns false
        /// when the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
    }

    /// <summary>Editor-only drawing; nothing to draw here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        /// <summary>
        /// Nothing is copied, so the texture stays blank; Unity reads the pixels from the active
        /// render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Object
    {
        public int width = 256, height = 256;
        public static RenderTexture active;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour { }

    public class Slider : Behaviour
    {
        public float value;
    }

    /// <summary>Lays its active children out in rows of constraintCount; minWidth is the width they take.</summary>
    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 1;
        public float minWidth
        {
            get
            {
                int n = transform.children.Count(c => c.gameObject.activeSelf);
                int columns = (n + constraintCount - 1) / constraintCount;
                return columns == 0 ? 0 : columns * cellSize.x + (columns - 1) * spacing.x;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
