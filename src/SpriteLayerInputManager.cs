using UnityEngine;

// Turns the mouse into touches on sprites: the topmost collider under the mouse is pressed, and
// OnDown, OnUp and OnClick (released over the pressed object) go to the receivers.
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
        public Vector3 position;
    }

    public GameObject[] receivers = new GameObject[0];

    TouchEvent m_Touch;

    void Update()
    {
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Collider2D hit = Physics2D.OverlapPoint(position);
        GameObject on = hit ? hit.gameObject : null;
        if (Input.GetMouseButtonDown(0))
        {
            m_Touch = new TouchEvent { pressObject = on, pointerOnObject = on, position = position };
            Send("OnDown");
        }
        else if (m_Touch != null)
        {
            m_Touch.pointerOnObject = on;
            m_Touch.position = position;
            if (Input.GetMouseButtonUp(0))
            {
                Send("OnUp");
                if (on != null && on == m_Touch.pressObject)
                {
                    Send("OnClick");
                }
                m_Touch = null;
            }
        }
    }

    void Send(string message)
    {
        foreach (GameObject receiver in receivers)
        {
            receiver.SendMessage(message, m_Touch, SendMessageOptions.DontRequireReceiver);
        }
    }
}
