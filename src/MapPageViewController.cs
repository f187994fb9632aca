/*
 * Runs the level map, where road child i stands for level i+1. Awake hides every node, enables the
 * unlocked ones and places the sign over the current level. Init grays a node handed over in
 * sharedData as "UnlockedMap" until ShowAnim pops the nodes in and reveals it. A tap on a node
 * builds a path in m_PathNodes, Move walks the sign along it one node at a time, and LoadNextLv
 * then saves the level and loads its scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MapPageViewController : MonoBehaviour
{
    public Transform container;

    public Transform roadLvs;

    public Sprite mapStatusGray;
    public Sprite mapStatusUnlocked;
    public Sprite mapStatusCurrent;
    public Sprite mapStatusClick;
    public Transform sign;
    public Transform Langan;
    public Transform Corner;

    private bool m_HaveUnlockMap;

    private int m_CurrentUnlockMap;
    private int m_CurrentLv;
    private int m_NextLv;
    private List<Transform> m_PathNodes = new List<Transform>();
    /// <summary>
    /// All nodes start at zero scale so ShowAnim can grow them. GetChild throws if the unlocked
    /// level count exceeds roadLvs.childCount or if currentLv is below 1.
    /// </summary>
    void Awake ()
    {
        for(int i = 0; i < roadLvs.childCount; i ++)
        {
            Transform child = roadLvs.GetChild(i);
            child.localScale = Vector3.zero;
        }
        int unlockedMapLv = UnlockManager.instance.GetUnlockMapLevel();
        for(int i = 0; i < unlockedMapLv; i ++)
        {
            Transform child = roadLvs.GetChild(i);
            child.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            child.GetComponent<Collider2D>().enabled = true;
        }
        sign.localScale = Vector3.zero;
        m_CurrentLv = UnlockManager.currentLv;
        sign.position = roadLvs.GetChild(m_CurrentLv - 1).position + new Vector3(0.1f,0.3f,0);
    }

    public void Init ()
    {
        roadLvs.GetChild(UnlockManager.currentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusCurrent;
        if(BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            m_CurrentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            // Removing the key makes the unlock reveal play only once for each hand-off.
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
            Transform child = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            child.GetComponent<SpriteRenderer>().sprite = mapStatusGray;
            // The node's collider stays off, so it cannot be tapped until ShowAnim re-enables it.
            child.GetComponent<Collider2D>().enabled = false;
        }
    }

    /// <summary>
    /// Each node grows to 0.5 over 0.5s, and each one starts 0.1s after the previous one, so with 6
    /// nodes the last starts 0.5s after the first; the reveal and the sign follow.
    /// </summary>
    public IEnumerator ShowAnim ()
    {
        for(int i = 0; i < roadLvs.childCount; i ++)
        {
            Transform child = roadLvs.GetChild(i);
            child.DOScale(0.5f,0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }
        if(m_HaveUnlockMap)
        {
            Transform child = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            child.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            child.GetComponent<Collider2D>().enabled = true;
            MapPageManager.Instance.togetherParticle.transform.position = child.GetChild(0).position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
        AudioManager.Instance.PlaySoundEffect("UI/show");
        sign.DOScale(0.5f,0.4f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Taps on "Shop" and "Cloud" are matched on pressObject. Any other tap counts as a level node,
    /// and its level is read from pointerOnObject's name after the first character: a name like
    /// "x4" gives 4, and int.Parse throws if the rest is not a number.
    /// </summary>
    void OnClick (SpriteLayerInputManager.TouchEvent evt)
    {
        if(evt.pressObject.name.Equals("Shop"))
        {
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            BasePopUp.Show<IapPopUp>("IapPopUp");
            evt.pressObject.transform.DOShakeScale(1,0.2f,10,90,true);
            return;
        }

        if(evt.pressObject.name.Equals("Cloud"))
        {
            evt.pressObject.GetComponent<MoveObjInScreen>().Tile();
            return;
        }

        // Nothing in this class removes this block layer, so later taps stay blocked while the
        // sign moves and the level loads.
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_itemplus");
        m_NextLv = int.Parse(evt.pointerOnObject.name.Substring(1));
        MapPageManager.Instance.togetherParticle.transform.position = evt.pointerOnObject.transform.GetChild(0).position;
        MapPageManager.Instance.togetherParticle.Play();
        Sequence seq = DOTween.Sequence();
        Vector3 baseScale = new Vector3(0.5f,0.5f,1);
        float squash = 0.13f;
        float duration = 0.5f;
        // The squash goes to 0.63×0.37, then to 0.37×0.63, then back to 0.5, over 0.125s, 0.125s
        // and about 0.167s.
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(baseScale.x+squash,baseScale.y-squash,1),duration/4));
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(baseScale.x-squash,baseScale.y+squash,1),duration/4));
        seq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(baseScale.x,baseScale.y,1),duration/3));
        seq.Play();

        if(m_NextLv == m_CurrentLv)
        {
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
        else
        {
            m_PathNodes.Clear();
            // Corner sits between levels 1 and 2, so it comes first whenever the sign leaves level
            // 1 for a higher level.
            if(m_CurrentLv == 1 && m_NextLv > 1)
            {
                m_PathNodes.Add(Corner);
            }
            if(m_CurrentLv < m_NextLv)
            {
                // For example, moving from 2 to 5 queues the nodes for levels 3, 4 and 5, which
                // are children 2, 3 and 4.
                for(int i = m_CurrentLv + 1; i <= m_NextLv; i ++)
                {
                    Transform node = roadLvs.GetChild(i - 1);
                    m_PathNodes.Add(node);
                }
            }
            else
            {
                // For example, moving from 4 to 1 queues levels 3 and 2, then Corner, then 1, so
                // the gate is passed just before the last node.
                for(int i = m_CurrentLv - 1; i >= m_NextLv; i --)
                {
                    if(i == 1 && m_NextLv == 1 && m_CurrentLv != 1)
                    {
                        m_PathNodes.Add(Corner);
                    }
                    Transform node = roadLvs.GetChild(i - 1);
                    m_PathNodes.Add(node);
                }
            }

            // The departing node drops back to the unlocked sprite before the sign leaves it.
            roadLvs.GetChild(m_CurrentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            StartCoroutine(Move());
        }
    }

    /// <summary>
    /// Takes the front node, kills any running sign tween, turns Langan for 1s if the node is
    /// Corner, and then moves the sign linearly over 0.5s to 0.2 above the node. Each step starts a
    /// fresh coroutine for the next node. An empty list ends the walk.
    /// </summary>
    IEnumerator Move ()
    {
        if(m_PathNodes.Count > 0)
        {
            Transform node = m_PathNodes[0];
            m_PathNodes.RemoveAt(0);
            sign.DOKill();
            if(node == Corner)
            {
                AudioManager.Instance.PlaySoundEffect("Home/metal2");
                Langan.DOLocalRotate(new Vector3(0,0,-100), 1);
                yield return new WaitForSeconds(1);
            }
            yield return sign.DOMove(node.position + new Vector3(0,0.2f,0),0.5f).SetEase(Ease.Linear).WaitForCompletion();
            StartCoroutine(Move());
        }
        else
        {
            // m_CurrentLv is committed only on arrival, which is also when the clicked sprite is
            // applied.
            m_CurrentLv = m_NextLv;
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
    }

    /// <summary>
    /// Levels 2–6 map to their own scene names, and any other value, 1 included, falls back to
    /// "Level1". The level is saved before the container zooms to 1.3 over 3s and loading starts.
    /// </summary>
    private void LoadNextLv()
    {
        string levelScene = "Level1";
        if (m_NextLv == 2)
        {
            levelScene = "Level2";
        }
        else if (m_NextLv == 3)
        {
            levelScene = "Level3";
        }
        else if (m_NextLv == 4)
        {
            levelScene = "Level4";
        }
        else if (m_NextLv == 5)
        {
            levelScene = "Level5";
        }
        else if (m_NextLv == 6)
        {
            levelScene = "Level6";
        }
        UnlockManager.currentLv = m_NextLv;
        UnlockManager.instance.SaveCurrentlv();
        container.DOScale(1.3f, 3f);
        Loading.Create(levelScene, 1);
    }
}
