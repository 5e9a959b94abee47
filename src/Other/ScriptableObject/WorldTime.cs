/*
 * Asset created from the Survival/Time menu that exposes a start hour and a minutes-in-day value
 * as read-only properties, plus a public time speed anyone can write.
 */
using UnityEngine;

namespace Other.ScriptableObject
{
   
    [CreateAssetMenu(menuName = "Survival/Time", fileName = "WorldTime")]
    public class WorldTime : UnityEngine.ScriptableObject
    {
        [SerializeField]
        private int _startHour = 7;
        [SerializeField]
        private int _minutesInDay = 7;

        public float TimeSpeed = 1f;

        public int StartHour
        {
            get { return _startHour; }
        }

        public int MinutesInDay
        {
            get { return _minutesInDay; }
        }
    }
}
