// Stand-in for Unity's built-in components and assets that the game's scripts use: colliders and the
// raycast, the camera, lights and render settings, animation, materials, audio and gizmos. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        /// <summary>The nearest enabled, non-trigger sphere in front of the ray, within the distance and layer mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Only enabled, non-trigger SphereColliders are tested here, unlike Unity, which tests
            // every collider type. queryTriggerInteraction is ignored, so triggers are never hit,
            // whereas Unity hits them under the default UseGlobal setting.
            hitInfo = default(RaycastHit);
            var found = false;
            var spheres = StandIn.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
                .SelectMany(o => o.GetComponents<SphereCollider>()).Where(s => s.enabled && !s.isTrigger);
            foreach (var sphere in spheres)
            {
                var offset = ray.origin - sphere.transform.position;
                float b = Vector3.Dot(offset, ray.direction), c = offset.sqrMagnitude - sphere.radius * sphere.radius;
                if (c <= 0f || b * b < c) continue;
                var distance = -b - (float)Math.Sqrt(b * b - c);
                if (distance < 0f || distance > maxDistance) continue;
                maxDistance = distance;
                found = true;
                hitInfo = new RaycastHit { collider = sphere, distance = distance, point = ray.origin + ray.direction * distance };
            }
            return found;
        }
    }

    public static class LayerMask
    {
        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(n => Array.IndexOf(StandIn.Layers, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        /// <summary>
        /// These are fixed at 800 by 480 and writable here, unlike Unity, where the pixel size is
        /// read-only and follows the screen or render target.
        /// </summary>
        public int pixelWidth = 800;
        public int pixelHeight = 480;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return StandIn.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            var direction = new Vector3((position.x / pixelWidth * 2f - 1f) * tan * pixelWidth / pixelHeight, (position.y / pixelHeight * 2f - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static Color ambientSkyColor;
        public static Material skybox;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }
        public float GetFloat(string propertyName) { return _floats.TryGetValue(propertyName, out var v) ? v : 0f; }
    }

    public class AudioSource : Behaviour { }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluated linearly between keys, held flat outside them.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            var i = Array.FindIndex(keys, k => k.time >= time);
            if (i <= 0) return i == 0 ? keys[0].value : keys[keys.Length - 1].value;
            Keyframe a = keys[i - 1], b = keys[i];
            // Keys are joined by straight lines here, unlike Unity, which blends between keys
            // using their tangents, so in-between values can differ.
            return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public class Gradient
    {
        /// <summary>
        /// This is null until assigned here, so Evaluate throws on a new Gradient, while a new
        /// Unity Gradient starts with white keys. Alpha keys are not kept.
        /// </summary>
        public GradientColorKey[] colorKeys;

        public Color Evaluate(float time)
        {
            var i = Array.FindIndex(colorKeys, k => k.time >= time);
            if (i <= 0) return i == 0 ? colorKeys[0].color : colorKeys[colorKeys.Length - 1].color;
            GradientColorKey a = colorKeys[i - 1], b = colorKeys[i];
            return Color.Lerp(a.color, b.color, (time - a.time) / (b.time - a.time));
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
    }

    /// <summary>Plays one clip at a time; it is playing until the clip's length has passed.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();
        private string _playing;
        private float _endsAt = -1f;

        public bool isPlaying { get { return Time.time < _endsAt; } }

        public bool IsPlaying(string name) { return isPlaying && _playing == name; }

        public void AddClip(AnimationClip clip, string newName) { _states.Add(new AnimationState { name = newName, clip = clip }); }

        public bool Play(string animation)
        {
            var state = _states.FirstOrDefault(s => s.name == animation);
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            _playing = animation;
            _endsAt = Time.time + state.clip.length;
            return true;
        }

        public IEnumerator GetEnumerator() { return _states.GetEnumerator(); }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo
    {
        public float speed;
    }

    /// <summary>Its current clip and speed are set on it, as the controller asset would.</summary>
    public class Animator : Behaviour
    {
        public AnimationClip clip;
        public float speed = 1f;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { speed = speed }; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[vibrate]"); }
    }

    /// <summary>Draws nothing: there is no renderer.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
