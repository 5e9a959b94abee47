/*
 * Points a static instance at the newest controller on each Awake, exposes its player controller,
 * and creates the static analytics object only on the first Awake.
 */
using Analytics;
using UnityEngine;

namespace Raft
{
    public class GameController : MonoBehaviour
    {
        public static GameController Instance;

        /// <summary>
        /// made once a launch: it counts the launches for the conversion
        /// </summary>
        private static AnalyticsController s_analytics;

        [SerializeField] private PlayerController m_playerController;

        public PlayerController PlayerController
        {
            get { return m_playerController; }
        }

        private void Awake()
        {
            Instance = this;
            // Later scene loads find it already set and keep the same object.
            if (s_analytics == null)
            {
                s_analytics = new AnalyticsController();
            }
        }
    }
}
