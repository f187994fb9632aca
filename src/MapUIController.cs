/*
 * Slides the map buttons in with staggered OutBack tweens and rope sounds, then binds the sound
 * toggle to the persisted "audio" preference.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class MapUIController : MonoBehaviour
{
    public Toggle btnSound;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;

    public void Init ()
    {
    }

    public IEnumerator ShowUI ()
    {
        yield return new WaitForSeconds(0.1f);
        //ShowPage
        btnHome.DOAnchorPosY(-60f,0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOAnchorPosY(-170f,0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        (btnSound.transform as RectTransform).DOAnchorPosY(-50f,0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.2f);
        btnStore.DOAnchorPosX(-80f,0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.4f);

        // "audio" holds 1 for sound on and 0 for muted, with 1 as the default; the toggle is on
        // when muted. The listener is added only after isOn is set, so this initial assignment
        // does not run OnAudioChange.
        int audio = PlayerPrefs.GetInt("audio", 1);
        btnSound.isOn = audio == 0;
        btnSound.onValueChanged.AddListener(OnAudioChange);
    }

    private void OnAudioChange (bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.isOn = flag;
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        // Muting goes through the global AudioListener.volume, and the choice is saved to disk
        // right away.
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }
}
