/*
 * Lets the player pick a male or female avatar. Enter takes the starting choice from the stored
 * avatar number. The two handlers switch the choice and its highlight border, and the commit sends
 * a change request. A successful reply copies the new avatar and sex into both player records and
 * returns to UserDataPage. A failed reply shows an error box.
 */
using UnityEngine;

public class ModifyHeadIconPage : MenuPage {

    public UISprite[] HeadIcons;

    public MessageBox Message_Box;

    bool isMale;

    public GameObject BorderDisPlay1;

    public GameObject BorderDisPlay2;

    public override void Enter()
    {
        base.Enter();
        Message_Box.Reset();

        // An odd avatar number means female. For example, avatar 3 gives 3 % 2 == 1, so isMale is
        // false and BorderDisPlay2 is hidden. An even number such as 0 means male and hides
        // BorderDisPlay1.
        if (GlobalData.Instance.PlayerInfo.Avatar % 2 == 1)
        {
            isMale = false;
     
            BorderDisPlay2.SetActiveRecursively(false);
        }
        else
        {
            isMale = true;
        
            BorderDisPlay1.SetActiveRecursively(false);
        }

    }

    void OnSetWithFemale()
    {
        isMale = false;
        BorderDisPlay1.SetActiveRecursively(true);
        BorderDisPlay2.SetActiveRecursively(false);
    }

    void OnSetWithMale()
    {
        isMale = true;
        BorderDisPlay2.SetActiveRecursively(true);
        BorderDisPlay1.SetActiveRecursively(false);
    }

    void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("UserDataPage");
    }

    void OnCommitThisSetting()
    {
        TReqMsgChangeAvatar ReqMsg = new TReqMsgChangeAvatar();
        if (isMale)
        {
            // Male sends avatar 0 and sex 0, and female sends avatar 1 and sex 1. The stored
            // values change only when the server's reply arrives.
            ReqMsg.uAvatar = 0;
            ReqMsg.uSex = 0;
        }
        else
        {
            ReqMsg.uAvatar = 1;
            ReqMsg.uSex = 1;
        }

        NetworkManager.Instance.SendMessage(ReqMsg);
    }

    #region inherited callbacks

    /// <summary>
    /// Processes the message.
    /// </summary>
    /// <param name="message">Message.</param>
    public override void ProcessMessage( NetMessage message )
    {
		if (message.Command == NetMsgType.ID_TAckMsgChangeAvatar)
        {
            Debug.Log(message.ToString());
            if (message.IsSuccess)
            {
				TAckMsgChangeAvatar msg = message as TAckMsgChangeAvatar;
				GlobalData.Instance.PlayerInfo.Avatar = msg.uAvatar;
				GlobalData.Instance.PlayerInfo.Sex = msg.uSex;
				GlobalData.Instance.Self.Avatar = msg.uAvatar;
				GlobalData.Instance.Self.Sex = msg.uSex;
				
				MenuManager.Instance.SwitchPage("UserDataPage");
            }
            else
            {
                Message_Box.Show("修改失败，请重试");
            }
        }
	}
	
	
	/// <summary>
	/// Processes the escape key.
	/// </summary>
	public override void ProcessEscapeKey()
    {
        // Escape leaves the page only when the error box is not showing.
        if (!Message_Box.gameObject.activeSelf)
        {
            CloseButton_Clicked();
        }
    }
    #endregion inherited callbacks
}
