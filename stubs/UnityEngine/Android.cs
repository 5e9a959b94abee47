// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass) and the Unity Analytics
// service: the phone's side is not here. Each Java call is logged as "[java] object.member(args)"; one
// that answers an AndroidJavaObject gets a new stand-in object named after the member, any other gets
// its type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _name;

        public AndroidJavaObject(string className, params object[] args) { _name = className; }

        public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T Get<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }
        public void Dispose() { }

        private T Answer<T>(string member, object[] args)
        {
            Debug.Log("[java] " + _name + "." + member + "(" + string.Join(", ", args) + ")");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Logs each event as "[analytics] name value".</summary>
    public static class AnalyticsEvent
    {
        public static void GameOver(string levelName) { Log("GameOver", levelName); }
        public static void LevelStart(string levelName) { Log("LevelStart", levelName); }
        public static void LevelFail(string levelName) { Log("LevelFail", levelName); }
        public static void AdStart(bool rewarded, string advertisingNetwork) { Log("AdStart", advertisingNetwork); }
        private static void Log(string name, string value) { Debug.Log("[analytics] " + name + " " + value); }
    }
}
