// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the scripts touch
// (Camera, Renderer, Material, Shader, Mesh, MeshFilter, Collider, audio, animation, particles).
// They hold their values and do nothing else, but for box colliders, which rays hit. Not the
// engine's code; written from what the game calls.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (var o in Engine.FindLive(typeof(Camera), int.MaxValue))
                    if (((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }

        /// <summary>A ray from the screen point at the camera's depth, looking along +z.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
        }
    }

    public class Renderer : Component
    {
        private Material materialValue;
        private Material[] materialsValue;

        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.zero);

        public Material material
        {
            get { if (materialValue == null) materialValue = new Material(); return materialValue; }
        }

        public Material[] materials
        {
            get { if (materialsValue == null) materialsValue = new[] { material }; return materialsValue; }
        }

        public Material[] sharedMaterials { get { return materials; } }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { objectName = name }; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collider : Component
    {
        /// <summary>The distance along the ray to where it enters the collider; false when it misses.</summary>
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0f; return false; }
    }

    /// <summary>A box of size around center (both local, scaled with the object), axis-aligned in the world.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Raycast(Ray ray, out float distance)
        {
            var box = new Bounds(transform.PointToWorld(center), Vector3.Scale(size, transform.lossyScale));
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { box.min.x, box.min.y, box.min.z }, hi = { box.max.x, box.max.y, box.max.z };
            float enter = 0f, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float a = Math.Min(lo[axis], hi[axis]), b = Math.Max(lo[axis], hi[axis]);
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < a || origin[axis] > b) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (a - origin[axis]) / direction[axis], t2 = (b - origin[axis]) / direction[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            distance = enter;
            return enter <= exit;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
    }
}
