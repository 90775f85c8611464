// Stand-in for the Unity engine (a host program that is not here): particles, animation,
// renderers, materials, sprites, cameras, screen, input and colliders. Nothing is drawn; each keeps
// the state the game gives it, for a run to read.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A particle effect: playing or not; a non-looping one is alive for duration seconds after Play.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        private bool m_Playing;
        private double m_PlayTime;
        public bool isPlaying => IsAlive(false);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = true;
                ps.m_PlayTime = EngineHost.s_Time;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.m_Playing = false;
            }
        }

        /// <summary>Removes the particles: the system is no longer alive.</summary>
        public void Clear(bool withChildren = true) => Stop(withChildren);

        /// <summary>Playing on an active object and, unless looping, within duration of Play.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.m_Playing && ps.m_GameObject.activeInHierarchy && (ps.loop || EngineHost.s_Time - ps.m_PlayTime < ps.duration - 1e-5))
                {
                    return true;
                }
            }
            return false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        /// <summary>Plays whenever its object becomes active.</summary>
        internal override void OnActivated()
        {
            Play(false);
        }
    }

    /// <summary>Animation state machine: keeps its floats and the last trigger.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public string LastTrigger { get; private set; }

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetTrigger(string name) => LastTrigger = name;

        /// <summary>The state last faded to.</summary>
        public string State { get; private set; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => State = stateName;

        internal override void OnCloned()
        {
            base.OnCloned();
            m_Floats = new Dictionary<string, float>(m_Floats);
        }
    }

    public class Renderer : Component
    {
        public Material[] materials { get; } = { new Material() };
    }

    /// <summary>Keeps texture offsets by texture name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) => m_Offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => m_Offsets[name];
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Placeholder art: a name and nothing else.</summary>
    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
    }

    /// <summary>Screen size in pixels.</summary>
    public static class Screen
    {
        public static int width { get; } = 1920;

        public static int height { get; } = 1080;
    }

    /// <summary>Pointer position in screen pixels; the host sets it, as a finger would move it.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { set { } }
    }
}
