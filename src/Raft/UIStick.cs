/*
 * Virtual joystick. A pointer down starts a drag, and each drag event turns the pointer position
 * into the touch object's local space. The knob is held within m_radius, and the offset divided by
 * the radius is stored as a vector of length at most 1. LateUpdate passes that vector to Notify
 * every frame while dragging, which drops repeats; pointer up re-centres the knob and sends (0,
 * 0).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Raft
{
    public class UIStick : UIControlBase, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private CanvasGroup m_touchObject;
        [SerializeField] private Transform m_stick;
        [SerializeField] private float m_radius = 80f;

        private RectTransform m_touchTransform;
        private bool m_drag = false;
        private Vector3 m_min;
        private Vector3 m_max;

        private Vector2 m_touchPosition;
        private Vector2 m_move;



        private void Awake()
        {
            m_touchTransform = (RectTransform)m_touchObject.transform;

            m_min.Set(-m_radius, -m_radius, 0f);
            m_max.Set(m_radius, m_radius, 0f);

            m_stick.localPosition = Vector3.zero;
        }

        private void LateUpdate()
        {
            if (m_drag)
            {
                Notify(m_move.x, m_move.y);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_stick.localPosition = Vector3.zero;
            m_drag = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 touchPosition = m_touchTransform.InverseTransformPoint(eventData.position);

            if (touchPosition.magnitude < m_radius)
            {
                m_stick.localPosition = touchPosition;
                // Example with radius 80: a touch at (40, 0) gives a move of (0.5, 0).
                m_move = touchPosition / m_radius;
            }
            else
            {
                // Example: a touch at (120, 160) has length 200, so it is scaled to (48, 64) and
                // gives a move of (0.6, 0.8).
                Vector3 position = (touchPosition / touchPosition.magnitude) * m_radius;
                m_stick.localPosition = position;
                m_move = position / m_radius;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        private void StopMove()
        {
            m_drag = false;
            m_move = Vector2.zero;
            m_stick.localPosition = Vector3.zero;
            // Sending (0, 0) right away lets listeners stop before the next LateUpdate, which
            // would not send while not dragging.
            Notify(0f, 0f);
        }
    }
}
