// Stand-in for the Unity engine's device-facing components (UnityEngine: RenderSettings, AudioSource, AudioClip, AudioListener, Renderer, Material, Texture, Camera, Collider, BoxCollider, ParticleSystem, TextAsset): they keep state and render or play nothing, for this project's callers.
using System;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public sealed class AudioClip : Object
    {
        public float length;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        [NonSerialized] bool mPlaying;

        public bool isPlaying { get { return mPlaying; } }
        public void Play() { mPlaying = clip != null; }
        public void Stop() { mPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        public Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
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
        public bool isTrigger;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool mPlaying;
        public bool isPlaying { get { return mPlaying; } }
        public void Play() { mPlaying = true; }
        public void Play(bool withChildren) { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        public void Stop(bool withChildren) { mPlaying = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public sealed class TextAsset : Object
    {
        public string text = "";
    }
}
