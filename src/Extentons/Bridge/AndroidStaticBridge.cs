using UnityEngine;

namespace Extentons.Bridge
{
    /// <summary>
    /// Calls the static methods of a Java class on the phone's side, by class name.
    /// </summary>
    public class AndroidStaticBridge : INativeBridge
    {
        private readonly AndroidJavaClass _class;

        public AndroidStaticBridge(string className)
        {
            _class = new AndroidJavaClass(className);
        }

        public void Invoke(string method, params object[] args)
        {
            _class.CallStatic(method, args);
        }

        public T Invoke<T>(string method, params object[] args)
        {
            return _class.CallStatic<T>(method, args);
        }
    }
}
