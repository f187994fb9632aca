using UnityEngine;
using UnityEngine.UI;

// Shows progress (0..1) as the fill of its fill image.
public class ProgressBar : MonoBehaviour
{
    public Image fillImage;

    public float progress
    {
        get { return fillImage.fillAmount; }
        set { fillImage.fillAmount = value; }
    }
}
