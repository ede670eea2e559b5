/*
 * Loads and saves login preferences through PlayerPrefs. Remember password defaults to on and
 * auto-login defaults to off.
 */
using UnityEngine;

public class PlayerSettings
{
    public static void LoadSettings()
    {
        RememberPassword = PlayerPrefs.GetInt("rp", 1) == 1;
        AutoLogin = PlayerPrefs.GetInt("al", 0) == 1;
        PlayerAccount = PlayerPrefs.GetString("a");
        Password = PlayerPrefs.GetString("p");
    }

    public static void SaveSettings()
    {
        PlayerPrefs.SetInt("rp", RememberPassword ? 1 : 0);
        PlayerPrefs.SetInt("al", AutoLogin ? 1 : 0);
        // Account and password are written only when remembering is on. Otherwise only the stored
        // password is cleared, and the account that was saved before stays.
        if (RememberPassword)
        {
            PlayerPrefs.SetString("a", PlayerAccount);
            PlayerPrefs.SetString("p", Password);
        }
        else
        {
            // A password saved earlier is not kept once remembering is turned off.
            PlayerPrefs.SetString("p", string.Empty);
        }
        // Writes the preferences to disk right away.
        PlayerPrefs.Save();
    }

    public static bool RememberPassword
    {
        set;
        get;
    }

    public static bool AutoLogin
    {
        set;
        get;
    }

    public static string PlayerAccount
    {
        set;
        get;
    }

    public static string Password
    {
        set;
        get;
    }
}
