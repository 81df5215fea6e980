// Stand-in for the Unity engine: the built-in components, time, input, physics and the rest that the
// scripts call. Renderers and audio keep their state so the host can show it: nothing is drawn or sounded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Host.deltaTime;
        public static float time => (float)Host.time;
    }

    public enum KeyCode { Return, Escape, Space, Tab, Alpha1, Alpha2, F }

    public static class Input
    {
        /// <summary>
        /// Settable here so the host can place the pointer; in Unity mousePosition is read-only and
        /// follows the real mouse.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
        public static bool GetMouseButtonDown(int button) => Host.buttonsDown.Contains(button);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, where Unity gives the current window or screen size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static bool fullScreen { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>The save folder; the host sets it.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");

        /// <summary>
        /// Prints the URL instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open " + url);

        public static void Quit()
        {
            Host.Broadcast("OnApplicationQuit");
            Host.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>Logged as Unity logs an exception that a script throws, and kept for the host.</summary>
        public static void LogException(Exception e)
        {
            Host.errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    /// <summary>Editor drawing; does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal int frameYielded;
        internal double resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class PropertyAttribute : Attribute { }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : PropertyAttribute { }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : PropertyAttribute { }
    public class ContextMenu : Attribute { public ContextMenu(string name) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        /// <summary>
        /// Treats the camera as orthographic with no rotation, whereas Unity's conversion uses the
        /// camera's full transform and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public class Canvas : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Gradient colorGradient = new Gradient();

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];

        public void SetPositions(Vector3[] newPositions)
        {
            positions = new Vector3[Math.Max(positions.Length, newPositions.Length)];
            newPositions.CopyTo(positions, 0);
        }

        internal override Component Copy()
        {
            var copy = (LineRenderer)base.Copy();
            copy.positions = (Vector3[])positions.Clone();
            return copy;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool isPlaying { get; private set; }
        bool paused;

        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = false; paused = false; }
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { if (paused) isPlaying = true; paused = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// Only CircleCollider2D overrides these, so any other collider is never hit, unlike Unity,
        /// where every 2D collider shape tests its own area.
        /// </summary>
        internal virtual bool OverlapPoint(Vector2 point) => false;
        internal virtual bool Overlaps(Collider2D other) => false;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        Vector3 Scale => transform.lossyScale;
        internal Vector2 Centre => (Vector2)transform.position + new Vector2(offset.x * Scale.x, offset.y * Scale.y);
        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(Scale.x), Mathf.Abs(Scale.y));

        internal override bool OverlapPoint(Vector2 point) => Vector2.Distance(point, Centre) <= WorldRadius;

        internal override bool Overlaps(Collider2D other)
            => other is CircleCollider2D c && Vector2.Distance(Centre, c.Centre) < WorldRadius + c.WorldRadius;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> At(Vector2 point, int layerMask)
            => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(point));

        /// <summary>
        /// The default mask ~0 also takes the Ignore Raycast layer, which Unity's default,
        /// Physics2D.DefaultRaycastLayers, leaves out.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = ~0) => At(point, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = ~0) => At(point, layerMask).ToArray();
    }
}
