using UnityEngine;

namespace Extensions.DataSystem.TorvavikGameServer
{
    /// <summary>
    /// Runs the Downloader's coroutines.
    /// </summary>
    public class MonobehaviourClass : MonoBehaviour
    {
    }
}
