/*
 * Lazily creates one hidden GameObject carrying MonobehaviourClass so that plain classes such as
 * Downloader can start coroutines on it.
 */
using Extensions.DataSystem.TorvavikGameServer;
using UnityEngine;

namespace Extensions.DataSystem
{
    public class DataSystemUtility
    {
        private static MonobehaviourClass downloader;

        public static MonobehaviourClass GetMonoClass()
        {
            // Unity's null check treats a destroyed component as null, so a host lost with its
            // scene is rebuilt here.
            if (downloader == null)
            {
                var o = new GameObject("MonoCoroutine");
                o.hideFlags = HideFlags.HideInHierarchy;

                downloader = o.AddComponent<MonobehaviourClass>();
            }

            return downloader;
        }
    }
}
