// Stand-in for the Unity engine: assets (textures, audio, text, bundles) and components that hold their state (camera, animator, audio, particles, light, renderer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public byte[] bytes { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Keeps the bytes and reads the size from a PNG (IHDR) or JPEG (SOF0/SOF2) header.
        public bool LoadImage(byte[] data)
        {
            bytes = data;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = Int(data, 16, 4); height = Int(data, 20, 4);
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) { i++; continue; }
                byte marker = data[i + 1];
                if (marker == 0xC0 || marker == 0xC2)
                {
                    height = Int(data, i + 5, 2); width = Int(data, i + 7, 2);
                    return true;
                }
                i += 2 + Int(data, i + 2, 2);
            }
            return false;
        }
        static int Int(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    public class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        internal AudioClip(string name) { objName = name; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream,
            PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback) =>
            new AudioClip(name) { samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The bytes are ignored and the bundle always starts empty, so LoadAsset gives null for
        /// every name in this stub; Unity reads the bundle's assets from the binary.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) => new AssetBundle();
        public Object LoadAsset(string name) => assets.TryGetValue(name, out var o) ? o : null;
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    public class Camera : Behaviour
    {
        float? size;
        public bool orthographic { get; set; } = true;
        /// <summary>
        /// With no size set, the half height equals half the screen height, so Unit below is 2 ×
        /// (h/2) / h = 1 and one world unit is one pixel; Unity's default orthographic size is 5.
        /// </summary>
        public float orthographicSize { get => size ?? Screen.height / 2f; set => size = value; }

        public static Camera main
        {
            get
            {
                var cams = EngineLoop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.go.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        float Unit => 2f * orthographicSize / Screen.height;
        /// <summary>
        /// Always maps as an orthographic camera, whatever orthographic holds; for a perspective
        /// camera Unity projects through the view frustum and uses p.z as the distance from the
        /// camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), Vector3.forward);
    }

    public struct AnimatorStateInfo
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        // The states of the scene's controller that a trigger enters: the clip switches child objects on and off,
        // and after its length its end event is sent to the object (an animation event).
        readonly Dictionary<string, (float length, string endEvent, string[] on, string[] off)> clips = new Dictionary<string, (float, string, string[], string[])>();
        public void AddClip(string trigger, float length, string endEvent, string[] on, string[] off) => clips[trigger] = (length, endEvent, on, off);
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            if (!clips.TryGetValue(name, out var c) || !isActiveAndEnabled) return;
            parameters[name] = false;
            state = name;
            foreach (var child in c.on) transform.Find(child).gameObject.SetActive(true);
            foreach (var child in c.off) transform.Find(child).gameObject.SetActive(false);
            var runner = GetComponent<MonoBehaviour>();
            if (c.endEvent != null && runner != null) runner.StartCoroutine(End(name, c.length, c.endEvent));
        }
        System.Collections.IEnumerator End(string clip, float length, string endEvent)
        {
            yield return new WaitForSeconds(length);
            if (state == clip) gameObject.SendMessage(endEvent, SendMessageOptions.DontRequireReceiver);
        }
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even after a non-looping clip's length has passed; in
        /// Unity it turns false when playback ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip) => isPlaying |= clip != null;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        bool playing, playOnAwake = true;
        Color color = Color.white;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public MainModule main => new MainModule(this);
        public void Play() => playing = true;
        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
        }
        public void Stop() => playing = false;
        /// <summary>
        /// Does nothing in this stub, so the particles' state is not advanced, unlike Unity.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxGradient startColor { get => new MinMaxGradient(ps.color); set => ps.color = value.color; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
        }
    }

    public class Light : Behaviour
    {
        public float range { get; set; } = 10f;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }
}
