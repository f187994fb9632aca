using UnityEngine;
using UnityEngine.Events;

// While dragged over the colliders of its foam tools, hides the foam nearest its trigger point
// every cleanInterval seconds; when every foam tool has made all its foam and none is left, it
// fires onComplete once.
public class FoamCleanTool : BaseTool
{
    public FoamTool[] foamTools = new FoamTool[0];
    public float cleanInterval = 0.1f;
    public UnityEvent<FoamCleanTool> onComplete = new UnityEvent<FoamCleanTool>();

    float m_Time;
    bool m_Completed;

    void Update()
    {
        if (m_Completed || drager == null || !drager.isDragging)
        {
            return;
        }
        Vector3 point = drager.triggerPos.position;
        bool over = false;
        bool made = true;
        int left = 0;
        Transform nearest = null;
        foreach (FoamTool tool in foamTools)
        {
            over |= tool.IsOver(point);
            made &= tool.foamAddContainer.childCount >= tool.completeCount;
            for (int i = 0; i < tool.foamAddContainer.childCount; i++)
            {
                Transform foam = tool.foamAddContainer.GetChild(i);
                if (!foam.gameObject.activeSelf)
                {
                    continue;
                }
                left++;
                if (nearest == null || (foam.position - point).sqrMagnitude < (nearest.position - point).sqrMagnitude)
                {
                    nearest = foam;
                }
            }
        }
        if (!over || nearest == null)
        {
            return;
        }
        m_Time += Time.deltaTime;
        if (m_Time < cleanInterval)
        {
            return;
        }
        m_Time = 0;
        nearest.gameObject.SetActive(false);
        if (left == 1 && made)
        {
            m_Completed = true;
            onComplete.Invoke(this);
        }
    }
}
