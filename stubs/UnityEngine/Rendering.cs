// Stand-in for Unity's audio mixer, render-pipeline volume overrides, sprite shapes and video namespace:
// each keeps the values the game sets (a sprite shape's collider follows its spline); nothing is heard or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject { }

    public class VolumeParameter<T>
    {
        public T value;
        public bool overrideState;
        public void Override(T x) { overrideState = true; value = x; }
    }

    public class ClampedFloatParameter : VolumeParameter<float> { }
    public class Vector4Parameter : VolumeParameter<Vector4> { }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent, new()
        {
            var c = new T();
            components.Add(c);
            return c;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.Find(c => c is T) as T;
            return component != null;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class LiftGammaGain : VolumeComponent { public Vector4Parameter lift = new Vector4Parameter(); }
    public class ColorAdjustments : VolumeComponent { public ClampedFloatParameter saturation = new ClampedFloatParameter(); }
}

namespace UnityEngine.U2D
{
    public class Spline
    {
        List<Vector3> points = new List<Vector3>();
        public int GetPointCount() => points.Count;
        public Vector3 GetPosition(int i) => points[i];
        public void SetPosition(int i, Vector3 p)
        {
            // Copied on write, so an instantiated shape never shares its points with the prefab.
            points = new List<Vector3>(points);
            while (points.Count <= i) points.Add(Vector3.zero);
            points[i] = p;
        }
    }

    public class SpriteShapeController : MonoBehaviour
    {
        public Spline spline = new Spline();

        // As in Unity, the shape's polygon collider follows its spline, in the shape's local space.
        void LateUpdate()
        {
            var poly = GetComponent<PolygonCollider2D>();
            if (poly != null) poly.points = Enumerable.Range(0, spline.GetPointCount()).Select(i => (Vector2)spline.GetPosition(i)).ToArray();
        }
    }

    public class SpriteShapeRenderer : Renderer { }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
