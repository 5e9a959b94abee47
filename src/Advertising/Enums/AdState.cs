/*
 * Ad provider states: idle, loading, ready or not ready.
 */
namespace Advertising.Enums
{
    public enum AdState
    {
        Idle,
        Loading,
        Ready,
        NotReady
    }
}
