using UnityEngine;
using UnityEngine.UI;

// Shows progress (0..1) as the fill of its fill image.
public class ProgressBar : MonoBehaviour
{
    public Image fillImage;

    float m_Progress;

    public float progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = Mathf.Clamp01(value);
            if (fillImage != null)
            {
                fillImage.fillAmount = m_Progress;
            }
        }
    }
}
