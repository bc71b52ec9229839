// Stand-in for Unity's engine components and assets. Nothing is drawn or heard: each keeps the state the
// game sets and reads (playing, parameters, positions, colours). Sprites, clips, textures and materials are
// blank placeholders; a Texture2D holds real pixels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { public float length = 1; }
    public class Material : Object { }

    public class Texture2D : Object
    {
        public readonly int width, height;
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
        /// <summary>
        /// Unity's Apply uploads the pixels to the GPU, but here it does nothing, since GetPixel
        /// and SetPixel already work on the array.
        /// </summary>
        public void Apply() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
        public bool loop;
        /// <summary>
        /// Stays true until Stop is called, whereas Unity clears it when a clip that does not loop
        /// reaches its end.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; time = 0; }
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Keeps its parameters; the current state's normalized time runs with speed and restarts on a change.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public readonly List<string> triggers = new List<string>();
        public float speed = 1;
        float stateTime;

        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetInteger(string name, int value)
        {
            if (GetInteger(name) != value) stateTime = 0;
            ints[name] = value;
        }
        /// <summary>
        /// Triggers only pile up in this list and are never consumed, whereas Unity's transitions
        /// use them up.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); stateTime = 0; }
        /// <summary>
        /// The layer is ignored, and normalizedTime is the time summed by Advance rather than a
        /// fraction of the clip's length as in Unity.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { normalizedTime = stateTime };
        internal void Advance(float dt) => stateTime += dt * speed;
    }

    public class Animation : Behaviour
    {
        public string playing;
        public bool Play() { playing = "default"; return true; }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve { constant = f };
        }

        public class EmissionModule
        {
            public MinMaxCurve rateOverTime, rateOverDistance;
        }

        readonly EmissionModule emissionModule = new EmissionModule();
        public EmissionModule emission => emissionModule;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1, 1);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public bool useWorldSpace = true;
        public Vector3 GetPosition(int i) => positions[i];
        public void SetPosition(int i, Vector3 p) => positions[i] = p;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main => Scene.Walk(false).FirstOrDefault(g => g.tag == "MainCamera" && g.GetComponent<Camera>() != null)?.GetComponent<Camera>();
        public float orthographicSize = 5;

        /// <summary>
        /// Assumes an orthographic, unrotated camera, and the result's z is p.z itself, whereas
        /// Unity places the point p.z in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z - transform.position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 d = p - transform.position;
            return new Vector3(d.x / unit + Screen.width / 2f, d.y / unit + Screen.height / 2f, d.z);
        }
    }

    public struct RefreshRate
    {
        public uint numerator, denominator;
        public override string ToString() => (numerator / (double)Math.Max(denominator, 1u)).ToString();
    }

    public struct Resolution
    {
        public int width, height;
        public RefreshRate refreshRateRatio;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        /// <summary>
        /// A fixed list of three 60 Hz modes, where Unity reports the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } },
            new Resolution { width = 1600, height = 900, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } },
            new Resolution { width = 1920, height = 1080, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } },
        };

        /// <summary>
        /// Takes effect at once, whereas Unity applies a new resolution when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Application
    {
        public static bool isEditor = false;
        public static int targetFrameRate = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
    }
}
