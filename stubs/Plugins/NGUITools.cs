// Stand-in for NGUI 2.x NGUITools, for this project's callers.
using UnityEngine;

public static class NGUITools
{
    private static bool sLoaded;
    private static float sVolume = 1f;

    // Volume of NGUI's own UI sounds, 0..1; kept in PlayerPrefs under "Sound" (default 1), as NGUI does.
    public static float soundVolume
    {
        get
        {
            if (!sLoaded)
            {
                sLoaded = true;
                sVolume = PlayerPrefs.GetFloat("Sound", 1f);
            }
            return sVolume;
        }
        set
        {
            if (sVolume != value || !sLoaded)
            {
                sLoaded = true;
                sVolume = value;
                PlayerPrefs.SetFloat("Sound", value);
            }
        }
    }
}
