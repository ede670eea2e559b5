/*
 * One table tile in TablePage. Reset shows the tile with every name hidden and a default icon,
 * SetUser fills a seat, and SetTableInfo copies the table's data from a table-list reply into
 * TableInfoData. HasAnEmptyChair reads that copy, so it only reflects a table after SetTableInfo
 * has run. A click asks Parent to enter the table by its id.
 */
using UnityEngine;

public class TableItem : MonoBehaviour {

    public UILabel[] PlayerNameLabels;

    public UISprite[] PlayerIconSprites;

    public UILabel TitleLabel;

    /// <summary>
    /// Must be set before the tile is clicked; TablePage assigns it when it appends the tile.
    /// </summary>
    public TablePage Parent;

    public class TableInfo
    {
        public ushort uTableId;
        public ushort uTableUserCount;
        public TableUserInfo[] UserInfo;
    }

    public class TableUserInfo
    {
        public uint uUserId;
        public ushort uChairId;
        public byte uAvatarId;
        public byte uVip;
        public string NickName = string.Empty;
    }

    public TableInfo TableInfoData = new TableInfo();

    public void Reset()
    {
        gameObject.SetActiveRecursively(true);
        for (int i = 0; i < PlayerNameLabels.Length; i ++)
        {
            PlayerNameLabels[i].gameObject.SetActiveRecursively(false);
        }

        for (int i = 0; i < PlayerIconSprites.Length; i ++)
        {
            // Icons keep a default avatar until SetUser replaces it; names stay hidden.
            PlayerIconSprites[i].spriteName = AvatarManager.Instance.GetSmallAvatarById(2);
        }
    }

    public void SetTitle(string title)
    {
        TitleLabel.text = title;
    }

    /// <summary>
    /// Index is used as the seat slot; out-of-range values are ignored silently. PlayerIconSprites
    /// must be at least as long as PlayerNameLabels.
    /// </summary>
    public void SetUser(int index, string userName, byte avatar)
    {
        if (index >= 0 && index < PlayerNameLabels.Length)
        {
            PlayerNameLabels[index].text = userName;
            PlayerNameLabels[index].gameObject.SetActiveRecursively(true);
            PlayerIconSprites[index].gameObject.SetActiveRecursively(true);
            // avatar % 2 folds any avatar id to 0 or 1, so 5 maps to 1; an empty name keeps the
            // current sprite.
            string avatarName =  AvatarManager.Instance.GetSmallAvatarById( (byte)(avatar % 2));
            if(!string.IsNullOrEmpty(avatarName))
            {
                PlayerIconSprites[index].spriteName = avatarName;
            }
        }
    }

    public void SetTableInfo(TAckMsgGetTableList message,int indexInTableList)
    {
        TableInfoData.uTableId = message.Tables[indexInTableList].uTableId;
        TableInfoData.uTableUserCount = message.Tables[indexInTableList].uTableUserCount;
        // A fresh array is built on each call, sized by the user count, so Users in the message
        // must have at least that many entries.
        TableInfoData.UserInfo = new TableUserInfo[TableInfoData.uTableUserCount];
        for (int i = 0; i < TableInfoData.uTableUserCount; i ++)
        {
            TableInfoData.UserInfo[i] = new TableUserInfo();
            TableInfoData.UserInfo[i].uUserId = message.Tables[indexInTableList].Users[i].uUserId;
            TableInfoData.UserInfo[i].uChairId = message.Tables[indexInTableList].Users[i].uChairId;
            TableInfoData.UserInfo[i].uAvatarId = message.Tables[indexInTableList].Users[i].uAvatarId;
            TableInfoData.UserInfo[i].uVip = message.Tables[indexInTableList].Users[i].uVip;
            TableInfoData.UserInfo[i].NickName = message.Tables[indexInTableList].Users[i].NickName;
        }
    }

    public bool HasAnEmptyChair()
    {
        bool hasAnEmptyChair = false;

        // True when fewer than MAX_USER_PER_TABLE users are recorded.
        if (TableInfoData.uTableUserCount < GameConstants.MAX_USER_PER_TABLE)
        {
            hasAnEmptyChair = true;
        }

        return hasAnEmptyChair;
    }

    private void On_ItemClicked()
    {
        Parent.EnterTable(TableInfoData.uTableId);
    }
}
