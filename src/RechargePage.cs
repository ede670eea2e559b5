using UnityEngine;

/// <summary>
/// Shows the recharge store. Enter resets both message boxes, lifts the mask, shows the hotline
/// when one is set, and initializes the store plugin. The plugin's callbacks report each step.
/// While products are checked, the mask stays up and the item buttons are disabled. After a
/// purchase, a user-info request follows, and ProcessMessage stores the gold value from the reply.
/// </summary>
public class RechargePage : MenuPage
{
    public MKStorePlugin plugin;
	public UIPanel Mask;
	public UILabel Message;
    public UIImageButton[] ButtonItems;
	public MessageBox Message_Box;
    public MessageBox Message_Box2;
    public UILabel CustomerServiceHotline;

    void Start()
    {}

    // Update is called once per frame
    void Update()
    { }

    public override void Enter()
    {
        base.Enter();
		
		Message_Box.Reset();
        Message_Box2.Reset();
		SetMaskStatus (false);
        if (!string.IsNullOrEmpty(GlobalData.Instance.CustomerServiceHotline))
        {
            CustomerServiceHotline.text = GlobalData.Instance.CustomerServiceHotline;
        }
		
		// An existing plugin is reused, but InitStorePlugin runs on every Enter.
		if(plugin == null) plugin = new MKStorePlugin ();
		plugin.InitStorePlugin ();
    }
	
	public override void Exit()
    {
        base.Exit();
		
    }
	
	void SetMaskStatus (bool bShow)
    {
		// Showing the mask disables every item button, and hiding it enables them again.
		Mask.gameObject.SetActiveRecursively (bShow);
        foreach (UIImageButton btn in ButtonItems)
        {
            btn.enabled = !bShow;
        }
	}
	
    void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("MainPage");
    }
	
	void RechargeItem0()
	{

	}

    void RechargeItem1()
	{

	}

    void RechargeItem2()
	{

	}

    void RechargeItem3()
	{

	}

    void RechargeItem4()
	{

	}

    void RechargeItem5()
	{

	}
	
	void onBuyComplete (string i)
    {
		Message_Box.Show("交易成功，按'确认'键返回！");
        TReqMsgGetUserInfo ReqMsg = new TReqMsgGetUserInfo();
        // Asks for the player's own info so that ProcessMessage can apply the new gold value.
        ReqMsg.AddUser(GlobalData.Instance.PlayerInfo.UserId);
        NetworkManager.Instance.SendMessage(ReqMsg);

	}
	
	void onBuyCancel (string i)
    {
        // With the third-party flag set, the failure box gets a callback through Message_Box2.
        // Otherwise it is a plain notice.
        if (GlobalData.Instance.UsingThirdParty)
        {
            Message_Box2.Show("交易失败，\n您是否选择其它支付方式？", Message_Box2_Callback);
        }
        else
        {
            Message_Box.Show("交易失败,按'确认'键返回!");
        }
	}

    void Message_Box2_Callback(MessageBox.Result result)
    {
        if (result == MessageBox.Result.OK)
        {
        }
    }

    void onFinishInitilization (string result)
    {
		SetMaskStatus (false);
		// Only "NO" shows an error. Any other result just removes the mask.
		if (result=="YES")
		{
		}
		else if (result=="NO")
		{
			Message_Box.Show("系统错误：建议检查您的网络及重启游戏");
		}
	}
	
	void  onRequsetProductData (string fromCode)
    {     
        Debug.Log("onRequestProductData");
		// The mask stays up until onFinishInitilization hides it.
		SetMaskStatus(true);
		Message.text = "道具列表验证中，请稍候";
	}

    public override void ProcessMessage(NetMessage message)
    {
        if (message.Command == NetMsgType.ID_TAckMsgGetUserInfo)
        {
			TAckMsgGetUserInfo msg = message as TAckMsgGetUserInfo;
			GlobalData.Instance.PlayerInfo.SetGold(msg.Gold); //改变了金币值，通过GetGold()方法获取真实玩家金币
        }
    }
}
