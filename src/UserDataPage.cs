/*
 * Profile screen that refreshes its labels from GlobalData.Instance.PlayerInfo on each Enter, so
 * values changed elsewhere show up on the next visit. Its buttons switch to other menu pages by
 * name. Phone binding first asks NetService for the binding status and opens the bind page only
 * when that call reports no message.
 */
using UnityEngine;

public class UserDataPage : MenuPage
{
    public UILabel NicknameLabel;

    public UILabel AccountLabel;

    public UILabel LevelLabel;

    public UILabel GoldLabel;

    public UILabel RewardLabel;

    public UILabel WinLabel;

    public UILabel MaxWinLabel;

    public UISprite UserHeadIcon;

    private void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("MainPage");
    }

    private void BindPhoneButton_Clicked()
    {
        NetService.Instance.CheckBindPhoneStatus(GlobalData.Instance.PlayerInfo.UserId, GlobalData.Instance.PlayerInfo.Account, CheckBindPhoneStatus_Callback);
    }

    private void OnModifyHeadIcon_Clicked()
    {
        MenuManager.Instance.SwitchPage("ModifyHeadIconPage");
    }

    private void CheckBindPhoneStatus_Callback(string result)
    {
        // A null or empty result opens the bind page; any other text is only logged.
        if (string.IsNullOrEmpty(result))
        {
            MenuManager.Instance.SwitchPage("BindPhonepage");
        }
        else
        {
            Debug.Log(result);
        }
    }

    private void ModifyPwdButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("ChangePasswordPage");
    }

    public override void Enter()
    {
        base.Enter();
        NicknameLabel.text = GlobalData.Instance.PlayerInfo.Nickname;

        AccountLabel.text = GlobalData.Instance.PlayerInfo.Account;
        LevelLabel.text = GlobalData.Instance.PlayerInfo.Level.ToString();
        GoldLabel.text = GlobalData.Instance.PlayerInfo.Gold.ToString();
        RewardLabel.text = GlobalData.Instance.PlayerInfo.Reward.ToString();
        // Wins, losses and ties are shown in that order, with a character after each count.
        WinLabel.text = string.Format("{0}胜{1}负{2}平", GlobalData.Instance.PlayerInfo.WinCount, 
            GlobalData.Instance.PlayerInfo.LostCount, GlobalData.Instance.PlayerInfo.TierCount);
        MaxWinLabel.text = GlobalData.Instance.PlayerInfo.WinOnce.ToString();
        // The avatar id is folded to 0 or 1 before lookup, the same as on the table tiles.
        UserHeadIcon.spriteName = AvatarManager.Instance.GetBigAvatarById((byte)(GlobalData.Instance.PlayerInfo.Avatar % 2));
    }

    public override void ProcessEscapeKey()
    {
        CloseButton_Clicked();
    }
}
