/*
 * Shows a leaderboard with gold, level and reward tabs. Row objects come from a pool. Each refresh
 * returns the shown rows to the pool, tags a new request with a fresh id and asks the server for
 * the list. The callback drops stale replies, chooses the label, reads the JSON array stored under
 * the tab's key and adds one row per entry, numbering them from 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingPage : MenuPage
{
    public UIDraggablePanel ScrollView;

    public UICheckbox GoldCheckBox;

    public GameObject ItemTemplate;

    public Transform ItemRoot;

    /// <summary>
    /// Vertical gap between rows. Row n is placed at StartPosition.y - 221 * n, so the third row (n
    /// = 2) sits 442 below the start.
    /// </summary>
    public int ItemInterval = 221;

    public PlayerInfoPanel playerInfoUI;

    public Vector2 StartPosition;

    ObjectPool<RankingItem> mItemPool;

    List<RankingItem> mItemList = new List<RankingItem>();

    private int mRequestId;      // 请求排行榜列表Id,用来过滤返回的结果

    /// <summary>
    /// PageKey and TypeName are indexed by RankingMode, so their order has to match the enum (GOLD
    /// = 0, LEVEL = 1, REWARD = 2).
    /// </summary>
    string[] PageKey = new string[]{"golds", "grade", "coupons"};

    string[] TypeName = new string[]{"金币：", "等级：", "奖券："};

    string currentPageKey = string.Empty;
    
    enum RankingMode
    {
        GOLD,
        LEVEL,
        REWARD
    }

    void Awake()
    {
        // The pool is created in Awake, so it exists before Enter first refreshes.
        mItemPool = new ObjectPool<RankingItem>(RankingItemCreator);
    }

    /// <summary>
    /// 创建一个新的排行榜预设
    /// </summary>
    /// <returns>排行榜条目</returns>
    RankingItem RankingItemCreator()
    {
        GameObject obj = GameObject.Instantiate(ItemTemplate) as GameObject;
        if (obj != null)
        {
            // Places the copy under the list root and resets its scale to 1 after the reparenting.
            obj.transform.parent = ItemRoot;
            obj.transform.localScale = new Vector3(1, 1, 1);
        }

        RankingItem result = obj.GetComponent<RankingItem>();

        // A copy of the template that lacks a RankingItem is destroyed, and null is returned.
        if (result == null)
        {
            GameObject.DestroyObject(obj);
        }

        return result;
    }

    RankingItem AppendNewItem()
    {
        RankingItem item = mItemPool.Allocate();
        if (item == null)
        {
            GameObject.DestroyObject(item.gameObject);
            return null;
        }

        // The position uses the row count before the Add, so the first row sits exactly at
        // StartPosition.
        item.gameObject.transform.localPosition = new Vector3(StartPosition.x, StartPosition.y - ItemInterval * mItemList.Count, 0);

        item.gameObject.SetActiveRecursively(true);

        mItemList.Add(item);
        return item;
    }

    /// <summary>
    /// 刷新排行榜
    /// </summary>
    /// <param name="mode"></param>
    void RefreshRanking(RankingMode mode)
    {
        //清除掉原来的结果
        ScrollView.ResetPosition();
        for (int i = 0; i < mItemList.Count; i++)
        {
            // Each row is deactivated and then returned to the pool, so a reused row shows up
            // again only through AppendNewItem.
            mItemList[i].gameObject.SetActiveRecursively(false);
            mItemPool.Free(mItemList[i]);
        }
        mItemList.Clear();

        // The mode's number picks the key. For example, LEVEL (1) selects "grade".
        currentPageKey = PageKey[(int)mode]; //设置获取资料的关键字

        //从服务器获取新的结果
        if (NetService.Instance != null)
        {
            // Every request gets a new id. After quick tab switches, only the reply to the latest
            // request is applied.
            mRequestId++;
            NetService.Instance.RequestRankingList(ParseJSONDataCallback, mRequestId);
        }
    }

    public override void Enter()
    {
        base.Enter();
        playerInfoUI.gameObject.SetActiveRecursively(false);
        // Entering the page refreshes only when the gold tab is already checked.
        if (GoldCheckBox.isChecked)
        {
            RefreshRanking(RankingMode.GOLD);
        }
    }

    public override void Exit()
    {
        base.Exit();
        //离开排行榜时清除掉相关数据
        for (int i = 0; i < mItemList.Count; i++)
        {
            mItemList[i].gameObject.SetActiveRecursively(false);
            mItemPool.Free(mItemList[i]);
        }
        mItemList.Clear();
    }

    /// <summary>
    /// 网络接口回调
    /// </summary>
    /// <param name="rawData"></param>
    /// <param name="userData"></param>
    void ParseJSONDataCallback(string rawData, object userData)
    {
        // userData is the id that was passed to RequestRankingList, unboxed here.
        int requestId = (int)userData;
        if (requestId != mRequestId) //如果请求已过期，则返回
        {
            return;
        }

        // If the key matches none of PageKey, the gold label is used.
        string typeText = TypeName[0]; //设置类型默认和第一张背景图金币标签

        for (int i = 0; i < PageKey.Length; i++)
        {
            if (currentPageKey == PageKey[i]) //如果匹配获取排行榜资讯中的键值,获取相应背景图名称
            {
                typeText = TypeName[i];
                break;
            }
        }   

        //获取排行榜信息
        JSONObject objTarget = new JSONObject( rawData );
        // The key is read when the reply arrives. Because a refresh changes the key and the id
        // together, a reply that passes the id check was requested under this same key.
        var rankingList = objTarget[currentPageKey];

        if (rankingList !=null && rankingList.type == JSONObject.Type.ARRAY)
        {
            int index = 1;
            foreach (JSONObject entry in rankingList.list)
            {
                RankingItem item = AppendNewItem();
                item.unregisterEvent(); // a pooled item may still hold the handler of an earlier list
                item.registerEvent(onOpenPlayerInfoPanel);
                // The nickname is URL-unescaped, and the displayed value is read from the same key
                // as the list.
                item.SetRankingInfo(typeText, index, entry["uid"].str, WWW.UnEscapeURL( entry["nick"].str ), entry[currentPageKey].str);
                index++;
            }
        }
    }

    void onOpenPlayerInfoPanel(PlayerInfo playerInfo)
    {
        playerInfoUI.ShowbyPlayerInfo(playerInfo);
    }

    #region OnCallback

    void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("MainPage");
    }

    /// <summary>
    /// Processes the escape key.
    /// </summary>
    public override void ProcessEscapeKey()
    {
        CloseButton_Clicked();
    }

    /// <summary>
    /// 按下“金币”标签
    /// </summary>
    void GoldTab_OnActivate(bool isChecked)
    {
        // Checkbox handlers are also called with false when a tab is unchecked. Only the call with
        // true refreshes.
        if (isChecked)
        {
            RefreshRanking(RankingMode.GOLD);
        }
    }

    /// <summary>
    /// 按下“等级”标签
    /// </summary>
    void LevelTab_OnActivate(bool isChecked)
    {
        if (isChecked)
        {
            RefreshRanking(RankingMode.LEVEL);
        }
    }

    /// <summary>
    /// 按下“奖券”标签
    /// </summary>
    void RewardTab_OnActivate(bool isChecked)
    {
        if (isChecked)
        {
            RefreshRanking(RankingMode.REWARD);
        }
    }

    #endregion
}
