using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// progress bar
/// </summary>
public class UICircleProgressBar : MonoBehaviour
{
    [SerializeField] private Image m_imageBar;
    [SerializeField] private float m_max = 1f;

    /// <summary>
    /// set max value for progress
    /// </summary>
    /// <param name="maxValue"></param>
    public void SetMax(float maxValue)
    {
        m_max = maxValue;
    }

    /// <summary>
    /// set current value
    /// </summary>
    /// <param name="progress"></param>
    public void SetProgress(float progress)
    {
        if (m_imageBar == null)
        {
            return;
        }

        float radius = 0.5f;
        // radius*2 equals 1, so fill is simply progress/max. A max of zero gives infinity or NaN.
        float angle = (progress / m_max) * radius * 2f;
        m_imageBar.fillAmount = angle;
    }

    /// <summary>
    /// get current progress value
    /// </summary>
    /// <returns></returns>
    public int GetProgress()
    {
        if (m_imageBar != null)
        {
            // Returns fill as a whole percent, truncated. A fill of 0.999 gives 99.
            return (int)(m_imageBar.fillAmount * 100);
        }

        return 0;
    }
}
