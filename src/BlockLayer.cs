using System.Collections.Generic;
using UnityEngine;

// A full-screen layer that eats input while it is up. Show and Remove are not counted: one
// Remove takes down the layer however often it was shown.
public class BlockLayer : MonoBehaviour
{
    static BlockLayer s_Current;
    static List<BlockLayer> s_Layers = new List<BlockLayer>();

    // A removed layer blocks until its delayed destroy happens.
    public static bool IsShowing
    {
        get
        {
            s_Layers.RemoveAll(layer => layer == null);
            return s_Layers.Count > 0;
        }
    }

    public static void Show(string prefab)
    {
        if (s_Current == null)
        {
            s_Current = Instantiate(Resources.Load<GameObject>(prefab)).GetComponent<BlockLayer>();
            s_Layers.Add(s_Current);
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
