using UnityEngine;

// Tile() sends its object drifting right for moveTime seconds; past rightX it comes back in at
// leftX (the edges of the screen, in world x).
public class MoveObjInScreen : MonoBehaviour
{
    public float speed = 2f;
    public float moveTime = 1f;
    public float leftX = -8f;
    public float rightX = 8f;

    float m_TimeLeft;

    public void Tile()
    {
        m_TimeLeft = moveTime;
    }

    void Update()
    {
        if (m_TimeLeft <= 0)
        {
            return;
        }
        m_TimeLeft -= Time.deltaTime;
        Vector3 p = transform.position;
        p.x += speed * Time.deltaTime;
        if (p.x > rightX)
        {
            p.x = leftX + (p.x - rightX);
        }
        transform.position = p;
    }
}
