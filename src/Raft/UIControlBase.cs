/*
 * Base for on-screen controls that report a pair of values to subscribers. Listeners are added and
 * removed through the virtual methods, and Notify raises the event only when a listener exists and
 * the pair differs from the last one sent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Raft
{
    public class UIControlBase : MonoBehaviour
    {
        private float lastSentX;
        private float lastSentY;

        protected event System.Action<float, float> m_userActionEvent;

        public virtual void ListenAction(System.Action<float, float> onUserActionListener)
        {
            m_userActionEvent += onUserActionListener;
        }

        public virtual void UnlistenAction(System.Action<float, float> onUserActionListener)
        {
            m_userActionEvent -= onUserActionListener;
        }

        protected virtual void Notify(float x, float y)
        {
            // Both stored values start at 0, so an initial (0, 0) is not sent; with no listener
            // the stored pair is not updated.
            bool needSend = x != lastSentX || y != lastSentY;

            if (m_userActionEvent != null && needSend)
            {
                m_userActionEvent(x, y);
                lastSentX = x;
                lastSentY = y;
            }
        }
    }
}
