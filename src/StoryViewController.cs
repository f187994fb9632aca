using System;
using UnityEngine;

// A story played at a level's end. Its art preloads when it starts, so the view must be
// active when the scene loads; StoryComplete hands control back to the page.
public class StoryViewController : BaseView
{
    Action m_OnComplete;

    void Start()
    {
        StartPreLoad();
    }

    public virtual void StartStory(Action onComplete)
    {
        m_OnComplete = onComplete;
    }

    protected void StoryComplete()
    {
        m_OnComplete();
    }
}
