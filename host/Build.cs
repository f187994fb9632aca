using System;
using Spine.Unity;
using UGUIDraging;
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

    public static RectTransform Rt(GameObject go)
    {
        return (RectTransform)go.transform;
    }

    public static BoxCollider2D Box(GameObject go, float w, float h)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        return box;
    }

    // A UI tool moved by its UGUIDrag.
    public static T Tool<T>(GameObject go) where T : BaseTool
    {
        var drag = go.AddComponent<UGUIDrag>();
        T tool = go.AddComponent<T>();
        tool.drager = drag;
        return tool;
    }

    // A UI tool tested against the colliders; onTrigger -> the handler.
    public static CollisionTriggerTool Tool(GameObject go, UnityAction<CollisionTriggerTool> onTrigger, params Collider2D[] colliders)
    {
        var tool = Tool<CollisionTriggerTool>(go);
        tool.colliders = colliders;
        tool.onTrigger.AddListener(onTrigger);
        return tool;
    }

    // Prefab wiring is copied by Instantiate only for delegates bound to an object, so handlers
    // that need an argument are static methods bound to it.
    public static UnityAction Bind<T>(UnityAction<T> handler, T arg) where T : UnityEngine.Object
    {
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), arg, handler.Method);
    }

    // A bar of icons named prefix + index, each raising handler with its object; with icon, an
    // "Icon" child shows the sprite icon + index.
    public static RectTransform IconBar(string name, Transform parent, string prefix, int first, int count, UnityAction<GameObject> handler, float x = 0, string icon = null)
    {
        RectTransform bar = Panel(name, parent, x);
        bar.sizeDelta = new Vector2(100, count * 110);
        for (int i = 0; i < count; i++)
        {
            GameObject go = Ui(prefix + (first + i), bar, 0, (count - 1) * 55 - i * 110);
            go.AddComponent<ToolIconButton>().onClick.AddListener(handler);
            if (icon != null)
            {
                Ui("Icon", go.transform).GetComponent<Image>().sprite = Art(icon + (first + i));
            }
        }
        return bar;
    }

    // The second bar's ScrollBar/Viewport/Content, where the UI controllers show a bar of icons.
    public static RectTransform SecondBarContent(Transform secondBar)
    {
        return Panel("Content", Panel("Viewport", Panel("ScrollBar", secondBar)));
    }

    public static SkeletonAnimation Skeleton(string name, Transform parent, bool hidden, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        if (hidden)
        {
            go.transform.localScale = Vector3.zero;
        }
        return go.AddComponent<SkeletonAnimation>();
    }

    // A story's talk UI: the two bubbles at scale zero and the next button hidden until the
    // story shows them.
    public static TalkUIController Talk(Transform parent)
    {
        var talk = Obj("TalkUI", parent).AddComponent<TalkUIController>();
        talk.left = Rt(Ui("Left", talk.transform, -300, 200));
        talk.right = Rt(Ui("Right", talk.transform, 300, 200));
        talk.left.localScale = talk.right.localScale = Vector3.zero;
        talk.nextBtn = Rt(Btn("Next", talk.transform, talk.OnClickNext, 500, -250).gameObject);
        talk.nextBtn.gameObject.SetActive(false);
        talk.gameObject.SetActive(false);
        return talk;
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
