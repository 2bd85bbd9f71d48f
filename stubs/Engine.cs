// Stand-in for the Unity engine: time, input, saved settings and the plain asset and media classes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => Host.FixedStep * timeScale;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { LeftControl }

    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        internal static readonly HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>Called at the start of a frame: Down for what was pressed since the last frame, Up for what was let go.</summary>
        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            down.UnionWith(pressed);
            up.UnionWith(released);
            pressed.Clear();
            released.Clear();
        }

        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    /// <summary>Values live in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        /// <summary>Sends OnApplicationQuit to every behaviour; the host then stops.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Host.behaviours.ToArray())
                if (!b.destroyed) Host.Send(b, "OnApplicationQuit");
            Host.HasQuit = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.resources.TryGetValue(path, out Object o) ? o : null;
    }

    /// <summary>Drawing only; nothing here.</summary>
    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Drawing only; nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class Canvas : Behaviour { }

    public class Texture : Object { }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Mesh : Object
    {
        private Vector3[] points = new Vector3[0];

        public Vector3[] vertices { get => (Vector3[])points.Clone(); set => points = (Vector3[])value.Clone(); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class TerrainLayer : Object
    {
        public Texture diffuseTexture { get; set; }
    }

    public class TerrainData : Object
    {
        private float[,,] alphamaps = new float[0, 0, 0];

        public Vector3 size { get; set; }
        public TerrainLayer[] terrainLayers { get; set; } = new TerrainLayer[0];
        public int alphamapWidth => alphamaps.GetLength(1);
        public int alphamapHeight => alphamaps.GetLength(0);

        /// <summary>The map is indexed [y, x, layer]; the stored map grows to hold it.</summary>
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int h = System.Math.Max(alphamapHeight, y + map.GetLength(0)), w = System.Math.Max(alphamapWidth, x + map.GetLength(1));
            int layers = System.Math.Max(alphamaps.GetLength(2), map.GetLength(2));
            var grown = new float[h, w, layers];
            for (int i = 0; i < alphamaps.GetLength(0); i++)
                for (int j = 0; j < alphamaps.GetLength(1); j++)
                    for (int l = 0; l < alphamaps.GetLength(2); l++)
                        grown[i, j, l] = alphamaps[i, j, l];
            for (int i = 0; i < map.GetLength(0); i++)
                for (int j = 0; j < map.GetLength(1); j++)
                    for (int l = 0; l < map.GetLength(2); l++)
                        grown[y + i, x + j, l] = map[i, j, l];
            alphamaps = grown;
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var map = new float[height, width, alphamaps.GetLength(2)];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    for (int l = 0; l < map.GetLength(2); l++)
                        map[i, j, l] = alphamaps[y + i, x + j, l];
            return map;
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set, in order.</summary>
        public List<string> triggers { get; } = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }
}
