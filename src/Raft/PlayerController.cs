using UnityEngine;

namespace Raft
{
    public class PlayerController : MonoBehaviour, IDamageable
    {
        [SerializeField] private float m_healthMax = 100f;
        [SerializeField] private UIDamageView m_damageView;
        [SerializeField] private GameOverWindow m_gameOverWindow;

        private float m_health;

        private void Awake()
        {
            m_health = m_healthMax;
        }

        public float GetHealthMax()
        {
            return m_healthMax;
        }

        public float GetCurrentHealth()
        {
            return m_health;
        }

        /// <summary>
        /// heal by a percentage of the max health, up to the max
        /// </summary>
        public void HealPercent(int percent)
        {
            m_health = Mathf.Min(m_healthMax, m_health + m_healthMax * percent / 100f);
        }

        /// <summary>
        /// screen damage on hit, the game-over window at no health
        /// </summary>
        public void takeDamage(int damage)
        {
            m_health = Mathf.Max(0f, m_health - damage);
            if (m_damageView != null)
            {
                m_damageView.TakeDamage();
            }

            if (m_health <= 0f && m_gameOverWindow != null)
            {
                m_gameOverWindow.gameObject.SetActive(true);
            }
        }
    }
}
