using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// The loading screen: made from the prefab "Loading", it outlives the scene it loads and is
// removed when the new page has preloaded (a scene without a page removes it at once).
public class Loading : MonoBehaviour
{
    public static Loading current;
    public static string prevSceneName;

    public static Loading Create(string scene, float delay = 0)
    {
        Loading loading = Instantiate(Resources.Load<GameObject>("Loading")).GetComponent<Loading>();
        DontDestroyOnLoad(loading.gameObject);
        current = loading;
        loading.StartCoroutine(loading.LoadScene(scene, delay));
        return loading;
    }

    IEnumerator LoadScene(string scene, float delay)
    {
        yield return new WaitForSeconds(delay);
        prevSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(scene);
        yield return null;
        if (GamePageManager.gamePageInstance == null)
        {
            Remove();
        }
    }

    public void Remove()
    {
        if (current == this)
        {
            current = null;
        }
        Destroy(gameObject);
    }
}
