/*
 * Calls a named method on the phone's side, without a result or with a typed one.
 */
namespace Extentons.Bridge
{
    public interface INativeBridge
    {
        void Invoke(string method, params object[] args);
        T Invoke<T>(string method, params object[] args);
    }
}
