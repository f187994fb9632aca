using UnityEngine;

// Counts the share of its RectTransform's area that the brush has passed over.
public class PaintCompleteChecker : MonoBehaviour
{
    public int gridSize = 32;
    // Brush radius in world units.
    public float brushSize = 0.3f;

    bool[] m_Cells;
    int m_Count;

    public float Progress
    {
        get { return (float)m_Count / m_Cells.Length; }
    }

    public void Drawing(Vector2 screenPos)
    {
        if (m_Cells == null)
        {
            m_Cells = new bool[gridSize * gridSize];
        }
        Vector3[] corners = new Vector3[4];
        ((RectTransform)transform).GetWorldCorners(corners);
        float cw = (corners[2].x - corners[0].x) / gridSize;
        float ch = (corners[2].y - corners[0].y) / gridSize;
        for (int y = 0; y < gridSize; y++)
        {
            for (int x = 0; x < gridSize; x++)
            {
                float dx = corners[0].x + (x + 0.5f) * cw - screenPos.x;
                float dy = corners[0].y + (y + 0.5f) * ch - screenPos.y;
                if (!m_Cells[y * gridSize + x] && dx * dx + dy * dy <= brushSize * brushSize)
                {
                    m_Cells[y * gridSize + x] = true;
                    m_Count++;
                }
            }
        }
    }
}
