using UnityEngine;

namespace Extentons.Bridge
{
    /// <summary>
    /// Calls the methods of one Java object on the phone's side.
    /// </summary>
    public class AndroidBridge : INativeBridge
    {
        private readonly AndroidJavaObject _object;

        public AndroidBridge(AndroidJavaObject javaObject)
        {
            _object = javaObject;
        }

        public void Invoke(string method, params object[] args)
        {
            _object.Call(method, args);
        }

        public T Invoke<T>(string method, params object[] args)
        {
            return _object.Call<T>(method, args);
        }
    }
}
