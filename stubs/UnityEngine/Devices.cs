// Stand-in for the Unity engine's device-facing components (UnityEngine: RenderSettings, AudioSource, AudioClip, Renderer, Material, Texture, Camera, Collider, BoxCollider, ParticleSystem, TextAsset): they keep state and render or play nothing, for this project's callers.
using System;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        [NonSerialized] bool mPlaying;

        /// <summary>
        /// isPlaying stays true after Play until Stop is called, since no clip length is tracked.
        /// In Unity it turns false when a non-looping clip ends. PlayOneShot changes no state here.
        /// </summary>
        public bool isPlaying { get { return mPlaying; } }
        public void Play() { mPlaying = clip != null; }
        public void Stop() { mPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material mInstance;

        // As in Unity, the first access gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (ReferenceEquals(mInstance, null) || !ReferenceEquals(sharedMaterial, mInstance))
                {
                    mInstance = ReferenceEquals(sharedMaterial, null) ? new Material() : new Material(sharedMaterial);
                    sharedMaterial = mInstance;
                }
                return mInstance;
            }
            set { sharedMaterial = value; mInstance = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public sealed class Camera : Behaviour { }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool mPlaying;
        public bool isPlaying { get { return mPlaying; } }
        public void Play() { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        public void Clear() { }
    }

    public sealed class TextAsset : Object
    {
        public string text = "";
    }
}
