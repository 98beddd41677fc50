// Stand-in for Unity's runtime services that the game's scripts call: the console log, PlayerPrefs (a file), the
// network state, frame time, yield instructions, colours, and blank art and sound (no renderer, no sound is made:
// an AudioSource prints what starts and stops).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    }

    public static class PlayerPrefs
    {
        // the file the prefs are kept in; the host or a test may point it elsewhere
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "playerprefs.json");
        static string loadedPath;
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs()
        {
            if (loadedPath != path)
            {
                prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                loadedPath = path;
            }
            return prefs;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Prefs().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Prefs()[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            // Each SetString writes the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability
        {
            // Any available network interface counts as a local area network here, and the carrier
            // value is never returned, unlike Unity on mobile.
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    // holds the bytes it was made from; nothing is decoded
    public class Texture2D : Object
    {
        readonly byte[] raw;
        internal Texture2D(byte[] raw) { this.raw = raw; }
        public byte[] GetRawTextureData() { return raw; }
    }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("[audio] " + gameObject.name + " plays " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log("[audio] " + gameObject.name + " stops");
        }
    }
}
