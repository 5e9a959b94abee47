/*
 * Full-screen touch area. It passes each pointer-down event to touch listeners, and every frame it
 * sends the latest drag delta, or (0, 0) when not dragging, to action listeners through Notify,
 * which drops repeats. OnDrag stores the event, and ending the drag or losing application focus
 * clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Raft
{
    public class UITouchpad : UIControlBase, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        private PointerEventData m_eventData = null;

        private event System.Action<PointerEventData> m_onTouch;

        public void ListenTouchAction(System.Action<PointerEventData> onTouchListener)
        {
            m_onTouch += onTouchListener;
        }


        public void UnlistenTouchAction(System.Action<PointerEventData> onTouchListener)
        {
            m_onTouch -= onTouchListener;
        }

        private void LateUpdate()
        {
            if (m_eventData != null)
            {
                // The delta comes from the most recent drag event kept by OnDrag.
                Notify(m_eventData.delta.x, m_eventData.delta.y);
            }
            else
            {
                Notify(0f, 0f);
            }
        }

        private void StopMove()
        {
            m_eventData = null;
            Notify(0f, 0f);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (m_onTouch != null)
            {
                m_onTouch(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            m_eventData = eventData;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_eventData = null;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
            {
                // Losing focus can skip the end-drag callback, so the stored event is cleared and
                // a stop is sent here.
                StopMove();
            }
        }
    }
}
