using UnityEngine;

/// <summary>
/// Story hook for the classroom; Init does nothing yet.
/// </summary>
public class ClassRoomStoryController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {

    }
}
