// Part of the engine stand-in: math structs, assets, application, logging, attributes, Timeline and UI Extensions' ColorPicker.
using System;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        /// <summary>Approximately equal, as in Unity.</summary>
        public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }

        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }

        public override int GetHashCode() { return (x, y, z).GetHashCode(); }

        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        /// <summary>Rotation by z, then x, then y degrees, as in Unity.</summary>
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion Euler(float x, float y, float z)
        {
            return axis(0, 1, 0, y) * axis(1, 0, 0, x) * axis(0, 0, 1, z);
        }

        private static Quaternion axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float xMin { get { return x; } }

        public float yMin { get { return y; } }

        public float xMax { get { return x + width; } }

        public float yMax { get { return y + height; } }
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }

        /// <summary>Rounds halves to even, as Unity does.</summary>
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Debug
    {
        /// <summary>
        /// Log writes to standard output, and the warning, error and exception calls write to
        /// standard error with a text prefix; Unity sends all of them to its console and log file
        /// instead, and none of these calls takes Unity's context object.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Application
    {
        private static string persistentFolder = Path.Combine(Path.GetTempPath(), "EditorPersistentData");

        /// <summary>Settable by the host (tests point it at a temporary folder); the folder exists once read.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentFolder);
                return persistentFolder;
            }
            set { persistentFolder = value; }
        }

        /// <summary>
        /// Always true in this stub, while Unity reports false outside play mode, such as in
        /// scripts running in the editor.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static string streamingAssetsPath { get { return AppContext.BaseDirectory + "/StreamingAssets"; } }
    }

    /// <summary>Blank placeholder.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>Blank placeholder.</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// A bundle over a folder on disk: its assets are the folder's files, named by their path
    /// under the folder, lower case, with '/' separators. Loaded assets are blank placeholders.
    /// </summary>
    public class AssetBundle : Object
    {
        private string folder;

        /// <summary>path is a folder.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return Directory.Exists(path) ? new AssetBundle { folder = path, name = Path.GetFileName(path) } : null;
        }

        public string[] GetAllAssetNames()
        {
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/').ToLowerInvariant()).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>By full asset name or by file name, with or without extension, ignoring case; null if absent.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            string wanted = (name ?? "").Replace('\\', '/').ToLowerInvariant();
            string found = GetAllAssetNames().FirstOrDefault(n => n == wanted || Path.GetFileName(n) == wanted || Path.GetFileNameWithoutExtension(n) == wanted);
            if (found == null) return null;
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(found);
            return asset;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    /// <summary>
    /// Takes no arguments in this stub; Unity's SpaceAttribute also has a constructor taking the
    /// height of the gap.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Timeline
{
    /// <summary>Blank placeholder.</summary>
    public class TimelineAsset : Object
    {
    }
}

namespace UnityEngine.UI.Extensions.ColorPicker
{
    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color>
    {
    }

    /// <summary>Holds the current colour; setting a different one fires onValueChanged.</summary>
    public class ColorPickerControl : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        public ColorChangedEvent onValueChanged = new ColorChangedEvent();

        public Color CurrentColor
        {
            get { return _color; }
            set
            {
                if (_color.Equals(value)) return;
                _color = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
