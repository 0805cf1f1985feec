// Stand-in for Unity's built-in components that src/ uses: renderers, camera, canvas, Animator,
// ParticleSystem, AudioSource (no sound device: it records what it plays), Rigidbody2D and the 2D
// colliders (plain box geometry, no physics engine). Their state can be read back by tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        internal bool Sees(Renderer r)
        {
            // Unity uses the renderer's bounds, but here a box the size of the object's world
            // scale counts. So a size-5 camera on a 16:9 screen (half width 8.9) still sees a
            // 2-wide sprite at x = 9.8.
            Vector3 c = transform.position, p = r.transform.position, s = r.transform.lossyScale;
            float halfH = orthographicSize, halfW = orthographicSize * Screen.width / Screen.height;
            return Math.Abs(p.x - c.x) <= halfW + Math.Abs(s.x) / 2 && Math.Abs(p.y - c.y) <= halfH + Math.Abs(s.y) / 2;
        }
    }

    public class Canvas : Behaviour { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Length of each state in seconds (1 s unless set), as its clip would give it.</summary>
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        public float speed = 1f;
        [NonSerialized] string state = "";
        [NonSerialized] double startedAt;
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            startedAt = Time.timeExact - normalizedTime * Length(stateName);
        }
        float Length(string s) { float l; return stateLengths.TryGetValue(s, out l) ? l : 1f; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = Length(state);
            return new AnimatorStateInfo { state = state, normalizedTime = (float)((Time.timeExact - startedAt) * speed / length) };
        }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        [NonSerialized] double playedAt = -1;
        /// <summary>
        /// In Unity a looping system keeps playing, and particles outlive Stop. Here both are true
        /// only for duration seconds after Play and false at once after Stop, and withChildren is
        /// ignored.
        /// </summary>
        public bool isPlaying { get { return playedAt >= 0 && Time.timeExact - playedAt < duration; } }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }
        public void Play() { playedAt = Time.timeExact; }
        public void Stop() { playedAt = -1; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        /// <summary>What was played, in order (there is no sound device).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// Unlike Unity, this stays true after Play until Stop, whatever the clip's length, and
        /// PlayOneShot never sets it.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { if (clip != null) played.Add(clip); isPlaying = true; }
        public void PlayOneShot(AudioClip c) { played.Add(c); }
        public void Stop() { isPlaying = false; }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        /// <summary>
        /// Mass is ignored here, unlike Unity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal bool Simulated()
        {
            Rigidbody2D rb = GetComponentInParent<Rigidbody2D>();
            return rb == null || rb.simulated;
        }
        internal virtual Vector2 HalfExtents() { return new Vector2(0.5f, 0.5f); }
        internal bool Overlaps(Collider2D other)
        {
            Vector3 s1 = transform.lossyScale, s2 = other.transform.lossyScale;
            Vector2 h1 = HalfExtents(), h2 = other.HalfExtents();
            Vector3 c1 = transform.position, c2 = other.transform.position;
            return Math.Abs(c1.x - c2.x) <= Math.Abs(h1.x * s1.x) + Math.Abs(h2.x * s2.x)
                && Math.Abs(c1.y - c2.y) <= Math.Abs(h1.y * s1.y) + Math.Abs(h2.y * s2.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfExtents() { return size / 2; }
    }

}
