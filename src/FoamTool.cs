using UnityEngine;
using UnityEngine.Events;

// While dragged with its trigger point over one of colliders, adds a foam under foamAddContainer
// every addInterval seconds, up to completeCount; reaching it fires onComplete once.
public class FoamTool : BaseTool
{
    public Collider2D[] colliders = new Collider2D[0];
    public Transform foamAddContainer;
    public GameObject foamPrefab;
    public float addInterval = 0.1f;
    public int completeCount = 10;
    public UnityEvent<FoamTool> onComplete = new UnityEvent<FoamTool>();

    float m_Time;
    bool m_Completed;

    void Update()
    {
        if (drager == null || !drager.isDragging || foamAddContainer.childCount >= completeCount || !IsOver(drager.triggerPos.position))
        {
            return;
        }
        m_Time += Time.deltaTime;
        if (m_Time < addInterval)
        {
            return;
        }
        m_Time = 0;
        GameObject foam = Instantiate(foamPrefab);
        foam.transform.SetParent(foamAddContainer);
        foam.transform.position = drager.triggerPos.position;
        if (!m_Completed && foamAddContainer.childCount >= completeCount)
        {
            m_Completed = true;
            onComplete.Invoke(this);
        }
    }

    internal bool IsOver(Vector3 point)
    {
        foreach (Collider2D c in colliders)
        {
            if (CollisionTriggerTool.Contains(c, point))
            {
                return true;
            }
        }
        return false;
    }
}
