using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The pieces every scene and prefab builder is made of.
public static partial class Builders
{
    // A plain object at a local position.
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A UI object: a RectTransform of the given size with an Image.
    public static GameObject Ui(string name, Transform parent = null, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        go.AddComponent<Image>();
        return go;
    }

    // A UI object with no graphic.
    public static RectTransform Panel(string name, Transform parent = null, float x = 0, float y = 0)
    {
        return Obj(name, parent, x, y).AddComponent<RectTransform>();
    }

    // A UI button that calls the handler when clicked.
    public static Button Btn(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
    {
        Button button = Ui(name, parent, x, y).AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static Text Label(string name, Transform parent, float x = 0, float y = 0)
    {
        return Panel(name, parent, x, y).gameObject.AddComponent<Text>();
    }

    // A sprite in the world with a box collider of its size.
    public static SpriteRenderer Spr(string name, Transform parent = null, float x = 0, float y = 0, float w = 100, float h = 100, bool collider = true)
    {
        SpriteRenderer renderer = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        if (collider)
        {
            renderer.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        }
        return renderer;
    }

    public static ParticleSystem Particle(string name, Transform parent = null)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    // An Animation holding clips of the given names (the first is the default), each a second long.
    public static Animation Anim(GameObject go, params string[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (string name in clips)
        {
            animation.AddClip(new AnimationClip { name = name, length = 1f }, name);
        }
        if (clips.Length > 0)
        {
            animation.clip = animation.GetClip(clips[0]);
        }
        return animation;
    }

    public static Sprite Art(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    // The four particles every page plays.
    public static void Particles(GamePageManager page)
    {
        page.quanpingParticle = Particle("quanpingParticle", page.transform);
        page.quanpingsmallParticle = Particle("quanpingsmallParticle", page.transform);
        page.togetherParticle = Particle("togetherParticle", page.transform);
        page.levelfinishParticle = Particle("levelfinishParticle", page.transform);
    }

    public static Camera MainCamera()
    {
        return Obj("Main Camera").AddComponent<Camera>();
    }

    // A popup prefab: the root with its controller, a full-screen mask and the container.
    public static T Popup<T>(string name) where T : BasePopUp
    {
        GameObject root = Panel(name).gameObject;
        T popup = root.AddComponent<T>();
        popup.mask = Ui("Mask", root.transform, 0, 0, 1280, 720).GetComponent<Image>();
        popup.container = Panel("Container", root.transform);
        return popup;
    }

    public static void Prefab(string path, Func<GameObject> build)
    {
        Resources.Register(path, build);
    }
}
