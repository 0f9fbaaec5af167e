// Stand-in for the Unity engine: built-in components (audio, animator, camera, canvas, renderers,
// particles). They keep what is set on them; nothing is played, animated or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float m_Volume = 1;
        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0, 1); } }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1;
        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        /// <summary>
        /// Play ignores its arguments, and triggers stay set, where Unity's transitions consume
        /// them.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { triggers.Clear(); }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
    }

    public sealed class Camera : Behaviour
    {
        // Plain mapping: one world unit per pixel, screen centre at the camera's x/y.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + position.x - Screen.width / 2f, c.y + position.y - Screen.height / 2f, c.z + position.z);
        }
    }

    public sealed class Canvas : Behaviour { }

    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        public Material material
        {
            get { if (m_Material == null) m_Material = (Material)Engine.BlankAsset(typeof(Material), "Sprites-Default (Instance)"); return m_Material; }
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipY { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
        /// <summary>
        /// Any index is stored, where Unity rejects one outside positionCount.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public sealed class ParticleSystem : Component
    {
        public uint randomSeed { get; set; }
    }
}
