using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// A level's opening picture with its line and voice; it closes after its time or on a tap.
public class StoryBoardPopup : BasePopUp
{
    public Image picture;
    public Text info;

    string m_Image;
    string m_Text;
    string m_Sound;
    float m_Time;

    public static StoryBoardPopup ShowStoryBoard(string img, string text, string sound, float time = 5, Transform from = null, float delay = 0)
    {
        StoryBoardPopup popup = Show<StoryBoardPopup>("StoryBoardPopup", from);
        popup.preloadSpritePaths = new string[] { img };
        popup.m_Image = img;
        popup.m_Text = text;
        popup.m_Sound = sound;
        popup.m_Time = time;
        return popup;
    }

    protected override void OnStart()
    {
        base.OnStart();
        picture.sprite = loadedSprite[m_Image];
        info.text = m_Text;
    }

    protected override void OnShow()
    {
        base.OnShow();
        AudioManager.Instance.PlaySoundEffect(m_Sound);
        StartCoroutine(CloseLater());
    }

    IEnumerator CloseLater()
    {
        yield return new WaitForSeconds(m_Time);
        Close();
    }

    // A tap closes it early and stops the voice.
    public override void Close()
    {
        AudioManager.Instance.StopMusicByPath(m_Sound);
        base.Close();
    }
}
