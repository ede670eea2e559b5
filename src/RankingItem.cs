/*
 * Shows one leaderboard row with its rank, nickname, value and type label. SetRankingInfo stores
 * the user id. The details button uses that id to ask for the player's info and passes a
 * successful result to the registered handlers.
 */
using UnityEngine;

public class RankingItem : MonoBehaviour
{
    public UILabel RankingLabel, AccountLabel, LevelLabel, TypeLabel;

    public UISprite IconSprite;
    public uint userId;
    private string mAccount,mPassword;
    private System.Action<PlayerInfo> onGetPlayerInfo;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    public void registerEvent(System.Action<PlayerInfo> onGetPlayerInfoHandle)
    {
        // Uses `+=`, so registering the same handler twice calls it twice. unregisterEvent removes
        // every handler at once.
        onGetPlayerInfo += onGetPlayerInfoHandle;
    }
    public void unregisterEvent()
    {
        onGetPlayerInfo = null;
    }
    #region OnCallback

    void On_DetailsButtonClicked()
    {
        NetService.Instance.GetUserInfo(userId, GetUserInfo_Callback);
    }

    void GetUserInfo_Callback(string result, PlayerInfo playerInfo)
    {
        // An empty result string means the request succeeded. Failures and a missing player are
        // dropped silently.
        if (string.IsNullOrEmpty(result) && playerInfo != null &&onGetPlayerInfo!=null)
        {
            onGetPlayerInfo(playerInfo);
        }
    }

    #endregion


    public void SetRankingInfo(string typeText, int index, string uid, string nickName, string data)
    {
        TypeLabel.text = typeText;

        RankingLabel.text = index.ToString();

        AccountLabel.text = nickName;

        LevelLabel.text = data;

        // uint.Parse throws if uid is not a non-negative integer.
        userId = uint.Parse(uid);
    }
}
