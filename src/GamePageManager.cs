using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The page life cycle: Init, the preload (PreLoadComplete), the loading screen removed, then
// OnLoadingRemoved, where each page starts.
public class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    public bool STEP_1;
    public bool STEP_2;
    public bool STEP_3;
    public bool STEP_4;
    public bool STEP_5;

    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem levelfinishParticle;

    public AudioClip bgMusic;

    string[] m_Sounds = new string[0];
    List<string> m_SoundsLeft = new List<string>();

    // The game starts: saved progress and the sound setting, before the first scene wakes.
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void StartGame()
    {
        UnlockManager.instance.Init();
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
    }

    IEnumerator Start()
    {
        gamePageInstance = this;
        Init();
        RefreshUnlocks();
        StartPreLoad();
        while (!IsPreloaded)
        {
            yield return null;
        }
        if (Loading.current)
        {
            Loading.current.Remove();
        }
        OnLoadingRemoved();
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnLoadingRemoved()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    // Tells this page, and the open popups, of what has been bought.
    public void RefreshUnlocks()
    {
        if (UnlockManager.instance.GetUnlockAllContent())
        {
            OnUnlockContents();
            BasePopUp.UnlockContentsOfOpenPopups();
        }
        if (UnlockManager.instance.GetUnlockAllLevel())
        {
            OnUnlockLevels();
        }
    }

    // Runs onUnlocked when the scene is open; else the store is the lock, with a video offer for
    // this scene. It runs onUnlocked when it closes opened, and goes back to the map when it
    // closes still locked.
    public void ShowSceneLock(string id, Action onUnlocked)
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id))
        {
            onUnlocked();
            return;
        }
        IapPopUp store = BasePopUp.Show<IapPopUp>("IapPopUp");
        store.lockedScene = id;
        store.onCloseEvent.AddListener(() =>
        {
            if (UnlockManager.instance.GetMapSceneUnlockStatus(id))
            {
                onUnlocked();
            }
            else
            {
                Loading.Create("MapPage");
            }
        });
    }

    public void SetSounds(params string[] sounds)
    {
        if (!sounds.SequenceEqual(m_Sounds))
        {
            m_Sounds = sounds;
            m_SoundsLeft.Clear();
        }
    }

    // A random sound of the set, none twice until all have played.
    public void PlayRandomSound()
    {
        if (m_SoundsLeft.Count == 0)
        {
            m_SoundsLeft.AddRange(m_Sounds);
        }
        int index = UnityEngine.Random.Range(0, m_SoundsLeft.Count);
        AudioManager.Instance.PlaySoundEffect(m_SoundsLeft[index]);
        m_SoundsLeft.RemoveAt(index);
    }

    public void ResetSoundRandCount()
    {
        m_SoundsLeft.Clear();
    }
}
