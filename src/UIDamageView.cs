using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// effect "screen damage" on player hit
/// </summary>
public class UIDamageView : MonoBehaviour
{
    [SerializeField] private CanvasGroup m_screenDamage;
    [SerializeField] private float m_fadeOutSpeed = 1f;
    [SerializeField] private float m_fadeOutStart = 1f;
    [SerializeField] private bool m_vibrate = true;

    /// <summary>
    /// Target slightly below zero so the Lerp actually crosses zero and the Update check can end
    /// the effect. Lerp toward 0 itself would never get there.
    /// </summary>
    private float m_fadeOutLow = -0.1f;
    private bool m_isTakingHit = false;

    /// <summary>
    /// screen damage show on hit
    /// </summary>
    public void TakeDamage()
    {
        if (m_screenDamage != null)
        {
            m_screenDamage.gameObject.SetActive(true);
            m_screenDamage.alpha = m_fadeOutStart;
            m_isTakingHit = true;
            if (m_vibrate)
            {
                Handheld.Vibrate();
            }
        }
    }

    private void Update()
    {
        if (m_isTakingHit)
        {
            // CanvasGroup.alpha is clamped to 0..1, so the fade ends when it reaches zero.
            if (m_screenDamage.alpha <= 0f)
            {
                m_screenDamage.gameObject.SetActive(false);
                m_isTakingHit = false;
            }
            else
            {
                m_screenDamage.alpha = Mathf.Lerp(m_screenDamage.alpha, m_fadeOutLow, m_fadeOutSpeed * Time.deltaTime);
            }
        }
    }
}
