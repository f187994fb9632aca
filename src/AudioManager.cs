/*
 * Keeps one lazily made audio object that survives scene loads and caches one AudioSource per clip
 * path, plus a separate source for background music. Effects and music share the path cache, so
 * either kind can be stopped by StopMusicByPath, while the background source is reached only
 * through PlayBgMusic.
 */
using System.Collections.Generic;
using UnityEngine;

// Plays sounds and music by their Resources path, one AudioSource a path, on an object that
// outlives the scenes.
public class AudioManager : MonoBehaviour
{
    static AudioManager m_Instance;

    public static AudioManager Instance
    {
        get
        {
            // The first access makes the object and marks it DontDestroyOnLoad, so later scenes
            // reuse the same sources.
            if (m_Instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<AudioManager>();
            }
            return m_Instance;
        }
    }

    AudioSource m_BgSource;
    Dictionary<string, AudioSource> m_Sources = new Dictionary<string, AudioSource>();

    void Play(string path, float volume, bool loop, float delay)
    {
        AudioSource source;
        // A path's clip is loaded once; playing the same path again reuses and restarts that
        // source with the new volume, loop and delay rather than overlapping it.
        if (!m_Sources.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(path);
            m_Sources[path] = source;
        }
        source.volume = volume;
        source.loop = loop;
        source.PlayDelayed(delay);
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        Play(path, volume, false, delay);
    }

    public void PlayMusic(string path, float volume, bool loop)
    {
        Play(path, volume, loop, 0);
    }

    // Stops music and sound effects alike.
    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_Sources.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    public void PlayBgMusic(AudioClip clip, bool loop, float volume = 1)
    {
        if (m_BgSource == null)
        {
            m_BgSource = gameObject.AddComponent<AudioSource>();
        }
        m_BgSource.clip = clip;
        m_BgSource.loop = loop;
        m_BgSource.volume = volume;
        m_BgSource.Play();
    }
}
