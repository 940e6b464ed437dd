// Stand-in for the rest of the Unity engine that the scripts call: time, logging, the application's
// folders and scene loading, PlayerPrefs, Resources, JsonUtility, WWW for the Android StreamingAssets
// address, audio play state, animator bools, materials, sprites and a camera with a fixed projection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault());
        }
    }

    public static class Application
    {
        static string persistent = Path.GetFullPath("save");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(persistent); return persistent; }
            // Unlike Unity, where persistentDataPath is read-only, this stub lets it be set, and
            // reading it creates the folder.
            set { persistent = Path.GetFullPath(value); }
        }
        public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string identifier = "com.example.arenashooter";
        public static void LoadLevel(string name) { UnityPlayer.LoadLevel(name); }
    }

    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        /// <summary>
        /// Each SetInt rewrites the file at once in this stub, whereas Unity keeps changes in
        /// memory until PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Application.dataPath, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            // Only TextAsset can come back in this stub; for any other type the as-cast gives
            // null, where Unity would load that asset type.
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // System.Text.Json fills only public members here, while Unity's JsonUtility also
            // fills private [SerializeField] fields.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    // Reads "jar:file://DATAPATH!/assets/NAME" from DATAPATH/StreamingAssets/NAME, as an Android
    // player reads its package; a plain file:// address reads the file.
    public class WWW
    {
        public bool isDone { get; private set; }
        public byte[] bytes { get; private set; }

        public WWW(string url)
        {
            string path = url.StartsWith("jar:file://") ? url.Substring(11).Replace("!/assets/", "/StreamingAssets/") : url.Replace("file://", "");
            // The file is read at once and isDone is already true in this stub, unlike Unity's
            // WWW, which loads in the background.
            bytes = File.ReadAllBytes(path);
            isDone = true;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        float startTime;

        public bool isPlaying
        {
            get { return playing && (loop || clip == null || Time.realtimeSinceStartup - startTime < clip.length); }
        }
        public void Play()
        {
            playing = true;
            startTime = Time.realtimeSinceStartup;
        }
        public void Stop() { playing = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class AnimationClip : Object { }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool Play(string animation) { return clip != null && clip.name == animation; }
    }

    public class Texture : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetColor(string name, Color value) { colors[name] = value; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return UnityPlayer.objects.Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        // A fixed top-down projection: 20 pixels a unit, the world origin at the centre of a
        // 1080 x 1920 screen, depth from the height.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(540f + position.x * 20f, 960f + position.z * 20f, position.y);
        }
    }
}
