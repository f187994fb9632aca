using UnityEngine;

// A particle effect on a UI object.
public class Particle2DUGUI : MonoBehaviour
{
    public void Play()
    {
        ParticleSystem particle = GetComponentInChildren<ParticleSystem>(true);
        if (particle != null)
        {
            particle.Play();
        }
        else
        {
            Engine.Print("[particle] " + name);
        }
    }
}
