using UnityEngine;

// Shakes its object around where it stood until StopShake.
public class CameraShake : MonoBehaviour
{
    public float strength = 0.1f;

    bool m_Shaking;
    Vector3 m_Origin;

    public void Shake()
    {
        if (!m_Shaking)
        {
            m_Origin = transform.localPosition;
            m_Shaking = true;
        }
    }

    public void StopShake()
    {
        if (m_Shaking)
        {
            m_Shaking = false;
            transform.localPosition = m_Origin;
        }
    }

    void Update()
    {
        if (m_Shaking)
        {
            transform.localPosition = m_Origin + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
        }
    }
}
