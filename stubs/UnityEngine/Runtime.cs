// Stand-in for Unity's runtime services: Time, Debug and the log callback, Application (platform and
// reachability are settable, since no device is here), PlayerPrefs kept in a file, JsonUtility over
// Newtonsoft.Json, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace); }

        private static void Write(object message, LogType type, string stackTrace = "")
        {
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
            Application.Raise(Convert.ToString(message), stackTrace, type);
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Android unless the host says otherwise.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
        }
    }

    /// <summary>Kept in the file StandIn.PrefsPath, so values last from one launch to the next.</summary>
    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
        }

        /// <summary>
        /// Writes the file on every call, whereas Unity holds changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(StandIn.PrefsPath, prefs.Select(p => p.Key + "=" + p.Value));
        }

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(StandIn.PrefsPath)) return new Dictionary<string, string>();
            return File.ReadAllLines(StandIn.PrefsPath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft fills properties as well as public fields here; Unity's JsonUtility reads
        /// only serializable fields, never properties.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }
}
