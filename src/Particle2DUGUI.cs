using UnityEngine;

// A particle effect on a UI object.
public class Particle2DUGUI : MonoBehaviour
{
    public void Play()
    {
        GetComponentInChildren<ParticleSystem>(true).Play();
    }
}
