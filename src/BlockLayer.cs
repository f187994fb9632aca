using UnityEngine;

// A full-screen layer that eats input while it is up. Show and Remove are not counted: one
// Remove takes down the layer however often it was shown.
public class BlockLayer : MonoBehaviour
{
    static BlockLayer s_Current;

    // A removed layer blocks until its delayed destroy happens.
    public static bool IsShowing
    {
        get { return FindObjectsOfType<BlockLayer>().Length > 0; }
    }

    public static void Show(string prefab)
    {
        if (s_Current == null)
        {
            s_Current = Instantiate(Resources.Load<GameObject>(prefab)).GetComponent<BlockLayer>();
        }
    }

    public static void Remove(float delay = 0)
    {
        if (s_Current != null)
        {
            Destroy(s_Current.gameObject, delay);
            s_Current = null;
        }
    }
}
