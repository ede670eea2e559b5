/*
 * Binds two scroll bars to music and sound-effect volume and restores their positions from
 * PlayerPrefs in Awake, where a missing key reads as 0.
 */
using UnityEngine;

public class SettingsPage : MenuPage
{
    public UIScrollBar MusicVolume;
    public UIScrollBar SfxVolume;

    void Awake()
    {
        MusicVolume.onChange += OnMusicVolume_Changed;
        SfxVolume.onChange += SfxVolume_Changed;

        MusicVolume.scrollValue = PlayerPrefs.GetFloat("musicvolume");
        SfxVolume.scrollValue = PlayerPrefs.GetFloat("Sound");
    }

    private void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("MainPage");
    }

    /// <summary>
    /// Music volume is applied and also saved, under the same key that Awake reads.
    /// </summary>
    private void OnMusicVolume_Changed(UIScrollBar sb)
    {
        AudioManager.Instance.MusicVolume = MusicVolume.scrollValue;
        PlayerPrefs.SetFloat("musicvolume", MusicVolume.scrollValue);
    }

    /// <summary>
    /// Effects volume goes both to NGUI's UI sounds and to AudioManager; this handler writes no
    /// PlayerPrefs key.
    /// </summary>
    private void SfxVolume_Changed(UIScrollBar sb)
    {
        NGUITools.soundVolume = sb.scrollValue;
        AudioManager.Instance.SfxVolume = sb.scrollValue;
    }

    public override void Enter()
    {
    }
}
