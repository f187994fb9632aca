using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A view whose art is loaded before use: the listed paths are loaded one a frame into
// loadedSprite and loadedTexture2D, then PreLoadComplete runs and OnPreloaded is raised.
public class BaseView : MonoBehaviour
{
    public string[] preloadSpritePaths = new string[0];
    public string[] preloadTexturePaths = new string[0];

    protected Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    protected Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    public event Action OnPreloaded;

    public bool IsPreloaded { get; private set; }

    // With nothing to load it completes at once, inside this call.
    public void StartPreLoad()
    {
        StartCoroutine(PreLoad());
    }

    IEnumerator PreLoad()
    {
        foreach (string path in preloadSpritePaths)
        {
            loadedSprite[path] = Resources.Load<Sprite>(path);
            yield return null;
        }
        foreach (string path in preloadTexturePaths)
        {
            loadedTexture2D[path] = Resources.Load<Texture2D>(path);
            yield return null;
        }
        IsPreloaded = true;
        PreLoadComplete();
        if (OnPreloaded != null)
        {
            OnPreloaded();
        }
    }

    protected virtual void PreLoadComplete()
    {
    }

    // Loads the sprite on the next frame unless it is already loaded, then puts it on target.
    protected IEnumerator LoadSpriteAndReplace(string path, SpriteRenderer target)
    {
        Sprite sprite;
        if (!loadedSprite.TryGetValue(path, out sprite))
        {
            yield return null;
            sprite = Resources.Load<Sprite>(path);
            loadedSprite[path] = sprite;
        }
        target.sprite = sprite;
    }
}
