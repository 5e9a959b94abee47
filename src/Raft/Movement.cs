/*
 * Walks the object by the latest stick vector and turns it about the vertical axis by the latest
 * horizontal touchpad value. The callbacks only store values, and Update applies them each frame
 * scaled by Time.deltaTime. Listening starts in OnEnable, so the stick and touchpad must be
 * assigned before the object is enabled. SlowDown and SetNormalSpeed switch between the two
 * speeds.
 */
using UnityEngine;

namespace Raft
{
    /// <summary>
    /// walks the player by the stick and turns it by the touchpad's horizontal drag
    /// </summary>
    public class Movement : MonoBehaviour
    {
        [SerializeField] private UIStick m_stick;
        [SerializeField] private UITouchpad m_touchpad;
        [SerializeField] private float m_normalSpeed = 4f;
        [SerializeField] private float m_slowSpeed = 1f;
        /// <summary>
        /// degrees per second for each pixel of drag
        /// </summary>
        [SerializeField] private float m_turnSpeed = 2f;

        private float m_speed;
        private Vector2 m_move;
        private float m_turn;

        private void Awake()
        {
            m_speed = m_normalSpeed;
        }

        private void OnEnable()
        {
            if (m_stick)
            {
                m_stick.ListenAction(OnMove);
            }

            if (m_touchpad)
            {
                m_touchpad.ListenAction(OnTurn);
            }
        }

        private void OnDisable()
        {
            if (m_stick)
            {
                m_stick.UnlistenAction(OnMove);
            }

            if (m_touchpad)
            {
                m_touchpad.UnlistenAction(OnTurn);
            }
        }

        private void OnMove(float x, float y)
        {
            m_move = new Vector2(x, y);
        }

        private void OnTurn(float x, float y)
        {
            m_turn = x;
        }

        private void Update()
        {
            // Stick (1, 0) at speed 4 and a frame of 1/30 s moves 0.133 units along the object's
            // right.
            transform.position += (transform.right * m_move.x + transform.forward * m_move.y) * (m_speed * Time.deltaTime);
            // A drag x of 10 at turn speed 2 turns 20 degrees a second, 0.67 in a frame of 1/30 s;
            // the value persists until the touchpad reports another.
            transform.eulerAngles += new Vector3(0f, m_turn * m_turnSpeed * Time.deltaTime, 0f);
        }

        /// <summary>
        /// slow walk while attacking
        /// </summary>
        public void SlowDown()
        {
            m_speed = m_slowSpeed;
        }

        public void SetNormalSpeed()
        {
            m_speed = m_normalSpeed;
        }
    }
}
