using System;

using UnityEngine;

/// <summary>
/// 游戏版本信息
/// </summary>
public class GameVersion
{
    #region GameVersion - 公开属性区
	private uint mMajor = 1;
    public uint Major
    {
    	get {
    		return mMajor;
    	}
    }

    private uint mMinor;
    public uint Minor
    {
    	get {
    		return mMinor;
    	}
    }

	private uint mBuild;
    public uint Build
    {
    	get {
    		return mBuild;
    	}
    }
    
    public string Version
    {
    	get {
    		return string.Format("{0}.{1}.{2}", mMajor, mMinor, mBuild);
    	}
    }
    
    private string mUpdateDescription = string.Empty;
    public string Description
    {
    	get { return mUpdateDescription; }
    }
    
    private string mDownloadUrl = string.Empty;
    public string DownloadUrl
    {
    	get { return mDownloadUrl; }
    }
    
    private bool mForceUpdate;
    public bool ForceUpdate
    {
    	get { return mForceUpdate; }
    }
    #endregion

    #region GameVersion - 构造函数区
    public GameVersion(uint major, uint minor, uint build, string description, string url, bool forceUpdate)
    {
    	mMajor = major;
        mMinor = minor;
        mBuild = build;
		mUpdateDescription = description;
		mDownloadUrl = url;
		mForceUpdate = forceUpdate;
    }
    #endregion

    #region GameVersion - 静态方法区
    private static string[] VERSION_SPLITTER = { "." };

    public static GameVersion GetDefaultVersion()
    {
    	GameVersion version = null;
        TextAsset xml = Resources.Load("Version") as TextAsset;
        if (xml != null)
        {
        	version = LoadVersionFromXml(xml.text);
        }
        else // if not exists, just use default version
        {
        	version = new GameVersion(1, 0, 0, string.Empty, string.Empty, false);
        }
        return version;
    }

	public static GameVersion LoadVersionFromXml(string content)
	{
		GameVersion version = null;
		try
		{
            JSONObject json = new JSONObject(content);
            string platform = "PC";
			#if UNITY_IPHONE
			platform = "IOS";
			#elif UNITY_ANDROID
			platform = "Android";
			#endif
			
			uint major = 0, minor = 0, build = 0;
			if (json != null && json.list != null)
			{
				json = json["Version"];
				for (int i = 0; i < json.list.Count; i++)
				{
					JSONObject item = json.list[i];
					if (item == null)
						continue;
				
					JSONObject platformItem = item["platform"];
					if (platformItem != null && (string.Compare(platformItem.str, platform) == 0))
					{
						// Parse object
						string ver = item["version"].str;// 匹配版本号
						GetVersionFromString(ver, out major, out minor, out build);
						// Parse URL
						string url = item["url"].str;
						// Parse Description
						JSONObject descriptionItem = null;
						string description = string.Empty;
						descriptionItem = item["description"];
						//很多服务器不支持传输如下字符 ！~*'()
						if (descriptionItem != null)
						{
							//Unescape
							description = WWW.UnEscapeURL(descriptionItem.str);
						}
						// Parse Upgrade Force
						JSONObject forceItem = item["force"];
						bool force = false;
						if (forceItem != null)
						{
							force = forceItem.b;
						}
						version = new GameVersion(major, minor, build, description, url, force);
						break;
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
		return version;
	}

    public static bool GetVersionFromString(string version, out uint major, out uint minor, out uint build)
    {
    	major = 1;
    	minor = 0;
    	build = 0;
    	bool success = false;
    	
    	if (!string.IsNullOrEmpty(version))
    	{
	    	string[] versionNumbers = version.Split(VERSION_SPLITTER, StringSplitOptions.RemoveEmptyEntries);
	    		
	    	if (versionNumbers.Length == 3)
	    	{
		    	success = uint.TryParse(versionNumbers[0], out major);
		    	success = success && uint.TryParse(versionNumbers[1], out minor);
		    	success = success && uint.TryParse(versionNumbers[2], out build);
	    	}
    	}
    	
    	if (!success)
    	{
    		major = 1;
    		minor = 0;
    		build = 0;
    	}
    	
    	return success;
    }

    #endregion

    #region GameVersion - 运算符
    public static bool operator <(GameVersion a, GameVersion b)
    {
    	if (a != null && b != null)
    		return (a.mMajor < b.mMajor
    			 || (a.mMajor == b.mMajor && a.mMinor < b.mMinor)
    			 || (a.mMajor == b.mMajor && a.mMinor == b.mMinor && a.mBuild < b.mBuild));
    	
    	return false;
    }
    
    public static bool operator >(GameVersion a, GameVersion b)
    {
    	if (a != null && b != null)
    		return (a.mMajor > b.mMajor
    			 || (a.mMajor == b.mMajor && a.mMinor > b.mMinor)
    			 || (a.mMajor == b.mMajor && a.mMinor == b.mMinor && a.mBuild > b.mBuild));
    	
    	return false;
    }
    #endregion
}
