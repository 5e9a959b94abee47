using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// text info on hit for player
/// </summary>
public class FloatingDamageText : MonoBehaviour
{
    [SerializeField] private Animator m_animator;
    [SerializeField] private Text m_damageText;

    private readonly int BASE_LAYER_INDEX = 0;

    /// <summary>
    /// destroy the object after a while
    /// </summary>
    private void Start()
    {
        if (m_animator == null)
        {
            return;
        }

        var clips = m_animator.GetCurrentAnimatorClipInfo(BASE_LAYER_INDEX);
        var state = m_animator.GetCurrentAnimatorStateInfo(BASE_LAYER_INDEX);

        var currentClipLength = 0.0f;
        // Zero speed would make the length infinite, so it falls back to 1. A negative speed gives
        // a negative delay.
        var currentClipSpeed = state.speed == 0 ? 1 : state.speed;
        if (clips.Length > 0)
        {
            // Length is scaled by playback speed: a 2s clip at speed 2 is destroyed after 1s. With
            // no clip, the object is destroyed at once.
            currentClipLength = clips[0].clip.length / currentClipSpeed;
        }

        Destroy(gameObject, currentClipLength);
    }

    /// <summary>
    /// set message
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        if (m_damageText != null)
        {
            m_damageText.text = text;
        }
    }
}
