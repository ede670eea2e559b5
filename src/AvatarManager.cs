/*
 * Keeps small and big avatar atlases and sprite-name tables in a singleton that survives scene
 * loads; each lookup maps a byte id to a sprite name by array index.
 */
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
    public UIAtlas SmallAtlas;
    public UIAtlas BigAtlas;
    public string[] SmallAvatars;
    public string[] BigAvatars;

    private static AvatarManager sInstance;

    /// <summary>
    /// 外部访问此类实例的属性。
    /// </summary>
    public static AvatarManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    void Awake()
    {
        sInstance = this;

        DontDestroyOnLoad(gameObject);
    }

    public string GetBigAvatarById(byte id)
    {
        string ret = string.Empty;
        // A byte is never negative, so only the upper bound matters; id 5 in a four-entry table
        // gives an empty string.
        if (id >= 0 && id < BigAvatars.Length)
        {
            ret = BigAvatars[id];
        }
        return ret;
    }
    
    public string GetSmallAvatarById(byte id)
    {
        string ret = string.Empty;
        if (id >= 0 && id < SmallAvatars.Length)
        {
            ret = SmallAvatars[id];
        }
        return ret;
    }
}
