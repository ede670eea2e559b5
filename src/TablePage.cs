/*
 * Lists a room's tables as pooled TableItem tiles laid out left to right. RefreshTableList clears
 * the tiles and sends a table-list request. ProcessMessage builds tiles from the reply, and it
 * also handles the table-login reply by filling GlobalData and entering the game. Enter sets the
 * room header and requests the list, Exit returns every tile to the pool, and a horizontal drag
 * with momentum triggers another request. mItemList holds the tiles on screen, in the same order
 * as their positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class TablePage : MenuPage {

    public GameObject ItemTemplate;

    public UIDraggablePanel ScrollView;

    public Transform TableItemRoot;

    public UISprite RoomTypeSprite;

    public string[] RoomTypeSprites;

    public UILabel RoomDescription;

    public Vector2 StartPosition;

    /// <summary>
    /// Tiles currently shown; each was taken from mItemPool and goes back there in ClearTableItems.
    /// </summary>
    private List<TableItem> mItemList = new List<TableItem>();

    private ObjectPool<TableItem> mItemPool;

    /// <summary>
    /// Horizontal spacing between tiles in local units.
    /// </summary>
    public int ItemInterval = 221;

    void Awake()
    {
        // The pool must exist before Enter can append tiles, so it is built in Awake.
        mItemPool = new ObjectPool<TableItem>(TableItemCreator);
    }

	void Start () 
    {
        ScrollView.onDragFinished += DragDone;
	}

    private void DragDone()
    {
        // Only a drag ending with horizontal momentum above 0.005 in either direction reloads; a
        // slow release leaves the list as it is.
        if (ScrollView.currentMomentum .x > 0.005f || ScrollView.currentMomentum .x < -0.005f)
        {
            ScrollView.ResetPosition();
            RefreshTableList();
        }
    }

    /// <summary>
    /// Pool factory: instantiates the template under TableItemRoot with unit scale. If the object
    /// lacks a TableItem it is destroyed and null is returned.
    /// </summary>
    private TableItem TableItemCreator()
    {
        GameObject item = (GameObject)GameObject.Instantiate(ItemTemplate);
        if (item != null)
        {
            item.transform.parent = TableItemRoot;
            item.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        TableItem table = item.GetComponent<TableItem>();
        if (table == null)
        {
            GameObject.DestroyObject(item);
        }
        else
        {
            table.Reset();
        }

        return table;
    }

    private TableItem AppendNewItem()
    {
        TableItem item = mItemPool.Allocate();
        if (item == null)
        {
            GameObject.DestroyObject(item.gameObject);
        }
        else
        {
            item.Reset();
            // Position depends on the count before the add, so with two tiles present the new one
            // sits at StartPosition.x + 442.
            item.gameObject.transform.localPosition = new Vector3(StartPosition.x + ItemInterval * mItemList.Count, StartPosition.y, 0f);
            item.Parent = this;
            mItemList.Add(item);
        }

        return item;
    }

    public override void Enter()
    {
        base.Enter();
        SetRoomType(GlobalData.Instance.Room.Type);
        RefreshTableList();
    }

    public override void Exit()
    {
        base.Exit();
        ClearTableItems();
    }

    private void RefreshTableList()
    {
        // Old tiles are removed before the request so stale tables are not shown while waiting.
        ClearTableItems();
        TReqMsgGetTableList message = new TReqMsgGetTableList();
        message.uRoomId       = GlobalData.Instance.Room.RoomId;
        message.uTableCount   = GameConstants.REQUEST_TABLE_COUNT;    //桌子个数
        NetworkManager.Instance.SendMessage(message);
    }

    private void ClearTableItems()
    {
        // Tiles are deactivated before being freed, then the list is emptied so positions restart
        // from StartPosition.
        for (int i = 0; i < mItemList.Count; i ++)
        {
            mItemList[i].gameObject.SetActiveRecursively(false);
            mItemPool.Free(mItemList[i]);
        }
        mItemList.Clear();

    }

    public override void ProcessMessage(NetMessage message)
    {
        if (message.Command == NetMsgType.ID_TAckMsgGetTableList)
        {
            Debug.Log(message.ToString());    //调试信息
            if(message.IsSuccess)
            {
                TAckMsgGetTableList tableInfoMessage = message as TAckMsgGetTableList;
                // A reply with zero tables leaves the current tiles; otherwise they are cleared
                // again before rebuilding.
                if (tableInfoMessage.uTableCount > 0)
                {
                    ClearTableItems();
                }
                for (int tableIndex = 0; tableIndex < tableInfoMessage.uTableCount; tableIndex ++)
                {
                    TableItem item = AppendNewItem();
                    int tableId = tableInfoMessage.Tables[tableIndex].uTableId;
                    int tableUserCount = tableInfoMessage.Tables[tableIndex].uTableUserCount;
                    // D02 pads the id to two digits, so table 7 shows 07.
                    item.SetTitle(string.Format("{0:D02}桌", tableId));
                    for (int i = 0; i < tableUserCount; i ++)
                    {
                        int chairID = tableInfoMessage.Tables[tableIndex].Users[i].uChairId;
                        string nickName =  tableInfoMessage.Tables[tableIndex].Users[i].NickName;
                        byte avatarId = tableInfoMessage.Tables[tableIndex].Users[i].uAvatarId;
                        // The chair id picks the seat slot on the tile.
                        item.SetUser(chairID, nickName, avatarId);
                    }
                    
                    item.SetTableInfo(tableInfoMessage, tableIndex);
                }
            }
            else
            {
                Debug.Log(string.Format("Errno:{0}", message.Errno));
            }
        }
        else if (message.Command == NetMsgType.ID_TAckMsgLoginTable)
        {
            if (message.IsSuccess)
            {
                TAckMsgLoginTable loginTableMessage = message as TAckMsgLoginTable;
                // Timeout is divided by 1000 as a float, so 15000 becomes 15.
                GlobalData.Instance .StartGame(loginTableMessage.uTimeOut/1000f);
                GlobalData.Instance.IsOfflineMode = false;
                GlobalData.Instance.TableInfo.RoomId = loginTableMessage.uRoomId;
                GlobalData.Instance.TableInfo.TableId = loginTableMessage.uTableId;
                GlobalData.Instance.TableInfo.Type = GlobalData.Instance.Room.Type;
                GlobalData.Instance.Self.ChairId = loginTableMessage.uChairId;
                GlobalData.Instance.EnterGame();
            }
            else
            {
                // On failure the table info is reset and StartGame gets zero.
                GlobalData.Instance.TableInfo.Reset(false);
                GlobalData.Instance.StartGame (0f);
            }
        }
    }

    public void SetRoomType(RoomType roomType)
    {
        // RoomType values map to sprites starting at 1, so type 1 uses element 0; the array needs
        // an entry for each type used.
        RoomTypeSprite.spriteName = RoomTypeSprites[(int)roomType - 1];
        RoomInfo info = GlobalData.Instance.GetRoomInfo(roomType);
        if (info.MaxGold == uint.MaxValue)
        {
            RoomDescription.text = string.Format("最小押注:{0} 最大押注:{1} 房间倍率：{2}", info.MinPay, info.MaxPay, info.Rate);
        }
        else
        {
            RoomDescription.text = string.Format("最小押注:{0} 最大押注:{1} 房间倍率：{2}", info.MinPay,info.MaxPay, info.Rate);
        }
    }

    /// <summary>
    /// Above 1000 the value is truncated to thousands with a k suffix, so 2500 gives 2k; 1000 stays
    /// 1000.
    /// </summary>
    public string GetGoldString(uint gold)
    {
        if (gold > 1000)
        {
            return string.Format("{0}k", gold /1000);
        }
        else
        {
            return string.Format("{0}", gold);
        }
    }

    private void On_CloseButtonClicked()
    {
        // The page switch happens first, then a room logout is sent.
        MenuManager.Instance.SwitchPage("MainPage");
        TReqMsgLogoutRoom logoutMessage = new TReqMsgLogoutRoom();
        NetworkManager.Instance.SendMessage(logoutMessage);
    }

    private void On_QuickJoinButtonClicked()
    {
        // Joins the first tile in list order with a free seat; if none has one, nothing happens.
        for (int i = 0; i < mItemList.Count; i ++)
        {
            if (mItemList[i].HasAnEmptyChair())
            {
                EnterTable(mItemList[i].TableInfoData.uTableId);
                break;
            }
        }
    }

    private void On_RefreshButtonClicked()
    {
        RefreshTableList();
    }

    public void EnterTable(ushort tableId)
    {
        // Resets table info, records the chosen id and online mode, then enters the game through
        // GlobalData.
        GlobalData.Instance.TableInfo.Reset(false);
        GlobalData.Instance.TableInfo.TableId = tableId;
        GlobalData.Instance.IsOfflineMode = false;
        GlobalData.Instance.EnterGame();
    }

    public override void ProcessEscapeKey()
    {
        On_CloseButtonClicked();
    }
}
