/*
 * Runs the menu screens as a singleton. Awake registers the instance, creates missing audio and
 * avatar managers from prefabs and starts the menu music. Start creates the network objects,
 * subscribes to their events, hides every page and picks the first page from the global login and
 * table flags. SwitchPage always exits and hides the old page before it shows and enters the new
 * one. While enabled, the manager handles kick-out, currency and disconnect messages itself, then
 * passes network messages and the Escape key to the current page. Disable and Enable stop and
 * resume all of this.
 */
using UnityEngine;

/// <summary>
/// 菜单管理类
/// </summary>
public class MenuManager : MonoBehaviour {

    /// <summary>
    /// 菜单页
    /// </summary>
    public MenuPage[] Pages;

    /// <summary>
    /// 默认菜单页
    /// </summary>
    public string DefaultPage;

    /// <summary>
    /// 音效管理器预设
    /// </summary>
    public GameObject AudioManagerPrefab;

    /// <summary>
    /// 头像管理器预设
    /// </summary>
    public GameObject AvatarManagerPrefab;

    /// <summary>
    /// 提示窗
    /// </summary>
    public MessageBox MessageBox;

    /// <summary>
    /// 单例句柄
    /// </summary>
	private static MenuManager sInstance;

    /// <summary>
    /// 是否启用菜单
    /// </summary>
    private bool mEnabled = true;

    /// <summary>
    /// 当前菜单页
    /// </summary>
    private MenuPage mCurrentPage;

    /// <summary>
    /// 菜单管理器实例
    /// </summary>
    public static MenuManager Instance
    {
        get 
        { 
            // Holds the object whose Awake ran last, and is null before any Awake has run.
            return sInstance;
        }
    }

    /// <summary>
    /// 当前菜单页
    /// </summary>
    public string CurrentPage
    {
        get
        {
            // Reading this needs a page to have been switched to, because mCurrentPage starts as
            // null.
            return mCurrentPage.PageName;
        }
    }
	
    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake ()
    {
        // Assigned before anything else, because Start and Enable reach this object through
        // MenuManager.Instance.
        sInstance = this;

        if (AudioManager.Instance == null)
        {
            GameObject.Instantiate(AudioManagerPrefab);
        }

        if (AvatarManager.Instance == null)
        {
            GameObject.Instantiate(AvatarManagerPrefab);
        }

        // AudioManager.Instance is read straight after the possible Instantiate, so the prefab
        // must register its instance while it is being instantiated.
        AudioManager.Instance.PlayMenuMusic();
        // Stops the device screen from dimming while the menus are shown.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        if (NetworkManager.Instance == null)
        {
            NetworkManager.CreateInstance();
        }

        //侧听网络消息
        NetworkManager.Instance.OnReceivedMessage += On_ReceivedMessage;
        // OnDestroy removes both handlers, but only if the network manager still exists then.
        NetworkManager.Instance.OnDisconnected += On_Disconnected;

        if (NetService.Instance == null)
        {
            NetService.Initialize();
        }

        MessageBox.Reset();

        //将所有菜单页隐藏
        for (int i = 0; i < Pages.Length; i++)
        {
            // Every page starts hidden, so the page chosen below is the only one visible.
            Pages[i].Hide();
        }

        if(true == GlobalData.Instance.ChangeTable)
		{ 
            // The flag is cleared before the switch, so it affects only this one entry into the
            // menus.
            GlobalData.Instance.ChangeTable = false;//用于登录界面的标记审核感叹号
			MenuManager.Instance.SwitchPage ("TablePage");
		}
        else if (GlobalData.Instance.PlayerInfo.IsLoggedIn)
        {
            //是否已经登录，如是，则显示主界面
            SwitchPage("MainPage");
        }
        else
        {
            //如果没有登录，则显示默认界面
            SwitchPage(DefaultPage);
        }
		
		// Gameplay stays disabled while the menus are active.
		GamePlay.Instance.Disable ();

        //播放开场动画
        FadeScreen.Instance.FadeIn(1.0f, FadeScreen.Instance.Hide);
    }

    /// <summary>
    /// 转换菜单页
    /// </summary>
    /// <param name="pageName"></param>
    public void SwitchPage(string pageName)
    {
        // Looks up pages by exact, case-sensitive name. If no page matches, nothing happens and
        // the current page stays. If two pages share a name, each is switched to in turn, so the
        // last one ends up current. Switching to the page that is already current exits it and
        // enters it again.
        for (int i = 0; i < Pages.Length; i++)
        {
            if (string.Compare(Pages[i].PageName, pageName) == 0)
            {
                if (mCurrentPage != null)
                {
                    // The old page gets Exit before Hide, and the new page gets Show before Enter.
                    mCurrentPage.Exit();
                    mCurrentPage.Hide();
                }

                mCurrentPage = Pages[i];
                mCurrentPage.Show();
                mCurrentPage.Enter();
            }
        }
    }

    /// <summary>
    /// Returns the first page with a matching name, or null. The current page is not changed.
    /// </summary>
    public MenuPage FindeMenuPage(string pageName)
    {
        foreach (MenuPage x in Pages)
        {
            if (string.Compare(x.PageName, pageName) == 0)
            {
                return x;
            }
        }
        return null;
    }

    public void Disable()
    {
        // A second call does nothing. While disabled, network messages, disconnects and Escape are
        // all ignored.
        if (mEnabled)
        {
            if (mCurrentPage != null)
            {
                mCurrentPage.Exit();
                mCurrentPage.Hide();
                // The page has been left, so Enable's switch does not run its Exit again.
                mCurrentPage = null;
            }

            for (int i = 0; i < Pages.Length; i++)
            {
                Pages[i].Hide();
            }

            mEnabled = false;
        }
    }

    public void Enable()
    {
        if (!mEnabled)
        {
            // Chooses the page the same way Start does, then restarts the menu music.
            if (GlobalData.Instance.ChangeTable)
            {
                GlobalData.Instance.ChangeTable = false;//用于登录界面的标记审核感叹号
                MenuManager.Instance.SwitchPage("TablePage");
            }
            else if (GlobalData.Instance.PlayerInfo.IsLoggedIn)
            {
                //是否已经登录，如是，则显示主界面
                SwitchPage("MainPage");
            }
            else
            {
                //如果没有登录，则显示默认界面
                SwitchPage(DefaultPage);
            }
            mEnabled = true;
            AudioManager.Instance.PlayMenuMusic();
        }
    }

    void OnApplicationQuit()
    {
        if (NetworkManager.Instance != null)
        {
            // Destroys the network manager when the application quits.
            NetworkManager.DestroyInstance();
        }
    }

    void OnDestroy()
    {
        if (NetworkManager.Instance != null)
        {
            NetworkManager.Instance.OnReceivedMessage -= On_ReceivedMessage;
            NetworkManager.Instance.OnDisconnected -= On_Disconnected;
        }
    }

    /// <summary>
    /// 网络消息回调
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="message"></param>
	private void On_ReceivedMessage(object sender, NetMessage message)
    {
        if (mEnabled)
        {
            // On a kick-out the manager sets the flag, disconnects and shows a box. Its callback
            // then goes to LoginPage.
            if (message.Command == NetMsgType.ID_TAckMsgLogoutGame)
            {
                GlobalData.Instance.IsKickedOut = true;
                NetworkManager.Instance.Disconnect();
                MessageBox.Show("您的帐号在其它地方已登录，如果不是您本人操作，请联系我们！", DisconnectedMessageBox_Callback);
            }
            else if (message.Command == NetMsgType.ID_TAckMsgGetUserCurrency)
            {
                // The `as` cast gives null for a message of another type, so the fields are only
                // copied when the cast succeeds.
                TAckMsgGetUserCurrency msg = message as TAckMsgGetUserCurrency;
                if (msg != null)
                {
                    GlobalData.Instance.PlayerInfo.SetGold(msg.Gold); //改变了金币值，通过GetGold()方法获取真实玩家金币
                    GlobalData.Instance.PlayerInfo.Money = msg.Money;
                    GlobalData.Instance.PlayerInfo.Reward = msg.Reward;
                }
            }

            // The current page gets the message after the global handling, so it already sees the
            // updated currency.
            if (mCurrentPage != null)
            {
                mCurrentPage.ProcessMessage(message);
            }
        }
    }

    /// <summary>
    /// 角色断开回调
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void On_Disconnected(object sender, System.EventArgs args)
    {
        if (mEnabled)
        {
            MessageBox.Show("服务器连接已断开！", DisconnectedMessageBox_Callback);
        }
    }

    /// <summary>
    /// 断开连接提示窗口回调
    /// </summary>
    /// <param name="result"></param>
    private void DisconnectedMessageBox_Callback(MessageBox.Result result)
    {
        // The button result is ignored, so every way of closing the box leads to LoginPage.
        SwitchPage("LoginPage");
    }

    void Update()
    {
        if (mEnabled && Input.GetKeyDown(KeyCode.Escape))
        {
            if (mCurrentPage != null)
            {
                mCurrentPage.ProcessEscapeKey();
            }
        }
    }
}
