/*
 * Main menu page: its click handlers switch pages, open overlays or start offline play, and
 * ProcessMessage applies server replies for user info, room login and free gold claims. Enter runs
 * on each showing: it resets the overlays, sends a message-list request and a user-info request,
 * and decides from stored cooldowns whether the free gold button may be used. Cooldowns live in
 * three per-user slots plus one fallback record, all filled from claim replies. Update counts
 * these down once per wall-clock second while the button is off, and turns it back on when the
 * wait ends. RefreshStatus redraws labels and gates each room button by the player's gold, and
 * EnterRoom starts a game only through that gate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainPage : MenuPage 
{
    public UIPanel ExitPage ;
    public UIPanel GetBoxPage ;
    public MessagePanel MessagePage ;
    public GameObject SysMessagePage ;
    
    public UILabel AccountLabel ;
    public UILabel GoldLabel ;
    public UILabel RewardLabel ;
    
    public MessageBox MessageBox ;
    public GameObject NewMessageMark ;
    public RewardView Reward ;
    
    public UILabel MessageTitleLabel ;
    public UILabel MessageContentLabel ;
    public UIDraggablePanel MessageDetailScrollView ;
    
    public UILabel GetGoldLabel ;
    /// <summary>
    /// Its enabled flag doubles as the cooldown state: claims are sent only while it is on, and
    /// Update counts down only while it is off.
    /// </summary>
    public UIImageButton GetFreeGoldButton ;
    public UISprite HeadIcon ;
    
    public GameObject RewardButton ;
    public GameObject SplitLine ;
    
    /// <summary>
    /// Bumped on every Enter and passed as the message request's user data; GetMessageList_Callback
    /// drops any reply whose id no longer matches, so only the latest request's list is shown.
    /// </summary>
    private int mMessageRequestId ;

    /// <summary>
    /// Count of filled slots in mFreeGoldUsers; raised when a claim reply fills a slot, lowered
    /// when Enter or Update finds that slot's wait over.
    /// </summary>
    private int mCurrentCount;

    /// <summary>
    /// One cooldown record: whose claim it was, when the reply arrived, and how many seconds to
    /// wait from that moment.
    /// </summary>
    private struct FreeGoldUser
    {
        /// <summary>
        /// Zero marks the slot as free for GetEmptyUser.
        /// </summary>
        public uint UserId ;
        public DateTime LastTime ;
        public uint Timeout ;
    }
    
    /// <summary>
    /// Up to three cooldowns kept apart by user id for the life of this page; a default struct has
    /// UserId 0 and so counts as an empty slot.
    /// </summary>
    private FreeGoldUser[] mFreeGoldUsers = new FreeGoldUser[3];
    
    /// <summary>
    /// Fallback record, written only when a refused claim arrives while all three slots count as
    /// full; it overwrites any earlier fallback.
    /// </summary>
    private FreeGoldUser mPoorUser ;
    
    /// <summary>
    /// Shows the countdown text; cleared when the wait ends.
    /// </summary>
    public UILabel ContentLabel ;

    /// <summary>
    /// Last wall-clock time Update acted on; starting at -1 makes the first check differ, so the
    /// countdown redraws at once and then once per second.
    /// </summary>
    private int mHour = -1 ;
    private int mMinute = -1;
    private int mSencond = -1 ;

    public RoomItem[] RoomItems ;
    
    /// <summary>
    /// Escape opens the exit confirmation only when no free gold result, message list, message
    /// detail or message box is showing; otherwise it is ignored here.
    /// </summary>
    public override void ProcessEscapeKey()
    {
        if(!GetBoxPage.gameObject.activeSelf && !MessagePage.gameObject.activeSelf && !SysMessagePage.activeSelf  && !MessageBox.gameObject.activeSelf)
        {
            ExitButton_Clicked() ;
        }
    }
    
    /// <summary>
    /// Leaving the detail view hides it and shows the message list again with its state refreshed;
    /// the return button does exactly the same.
    /// </summary>
    private void SysMessageButton_Clicked()
    {
        SysMessagePage.SetActiveRecursively(false);
        MessagePage.Show();
        MessagePage.RefreshStatus() ;
    }
    
    private void SysReturnButton_Clicked()
    {
        SysMessagePage.SetActiveRecursively(false);
        MessagePage.Show();   
        MessagePage.RefreshStatus();
    }
    
    private void MessageButton_Clicked()
    {
        MessagePage.Show();
    }
    
    /// <summary>
    /// A reply from an earlier Enter returns at once. A null list is only logged, and the
    /// new-message mark is still set from Message.HasNewMessage either way.
    /// </summary>
    private void GetMessageList_Callback(List<Message> messages , object userData)
    {
        int id = (int)userData;
        if(id != mMessageRequestId)
        {
            return ;
        }
        
        if(messages != null)
        {
            MessagePage.Refresh(messages) ;
        }
        else
        {
            Debug.LogError("Get mesasges failed");
        }
        
        if(Message.HasNewMessage)
        {
            NewMessageMark.gameObject.SetActiveRecursively(true);
        }
        else
        {
            NewMessageMark.gameObject.SetActiveRecursively(false);
        }
        
    }
    
    private void FriendsButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("FriendList") ;
        
    }
    
    /// <summary>
    /// Opens the shop in a web view with the player's id and account filled into the query, passing
    /// this object's name and a title along.
    /// </summary>
    private void StoreButton_Clicked()
    {
        WebViewManager.Instance.OpenUrl(string.Format("http://m.shop.example/mobilepay/default/index?uid={0}&username={1}&pay_channel=3", GlobalData.Instance.PlayerInfo.UserId , GlobalData.Instance.PlayerInfo.Account) , gameObject.name , "游戏商城") ;       
    }
    
    private void OnlineGameButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("RoomPage") ;
    }
    
    private void HelpButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("HelpPage") ;   
    }
    
    private void SetButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("SettingsPage") ;   
    }
    
    private void InformationButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("UserDataPage") ;
    }
    
    private void ModifyDataButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("ModifyHeadIconPage") ;   
    }
    
    private void SingleMode_Clicked()
    {
        // The offline flag must be set before EnterGame runs; EnterRoom clears it again for online
        // rooms.
        GlobalData.Instance.IsOfflineMode = true;
        GlobalData.Instance.EnterGame();   
    }
    
    private void GetBoxButton_Clicked()
    {
        // Sends the claim only while the button is on; the reply handled in ProcessMessage turns
        // it off and records the wait.
        if(GetFreeGoldButton.enabled)
        {
            TReqMsgGetAlms request = new TReqMsgGetAlms() ;
            
            NetworkManager.Instance.SendMessage(request) ;
        }
    }
    
    private void ExitButton_Clicked()
    {
        ExitPage.gameObject.SetActiveRecursively(true);
    }

    private void LogoutButton_Clicked()
    {
        // Logging out goes through the same confirmation as the exit button.
        ExitButton_Clicked();
    }
    
    public override void ProcessMessage(NetMessage message)
    {
        // Dispatches server replies by Command; room list and room logout replies are only logged,
        // and a currency reply only redraws labels and room gates.
        if(message.Command == NetMsgType.ID_TAckMsgGetRoomList)
        {
            Debug.Log(message.ToString()) ;
        }
        else if(message.Command == NetMsgType.ID_TAckMsgGetUserInfo)
        {
            // The reply is copied into the shared PlayerInfo and, through CopyFrom, into seat 0 of
            // TableInfo.Users, then labels and room gates are redrawn from it.
            TAckMsgGetUserInfo info = message as TAckMsgGetUserInfo ;
            PlayerInfo playerInfo = GlobalData.Instance.PlayerInfo ;
            playerInfo.SetGold(info.Gold);
            playerInfo.Money = info.Money ;
            playerInfo.Reward = info.Reward ;
            playerInfo.WinCount = info.WinCount ;
            playerInfo.LostCount = info.LostCount ;
            playerInfo.TierCount = info.TierCount ;
            playerInfo.WinOnce = info.WinOnce ;
            playerInfo.PendExp = info.PendExp ;
            playerInfo.LevelExp = info.LevelExp ;
            playerInfo.Level = info.Level ;
            GameUserInfo userInfo = GlobalData.Instance.TableInfo.Users[0] ;
            userInfo.CopyFrom(info);
            
            RefreshStatus() ;
        }
        else if(message.Command == NetMsgType.ID_TAckMsgLoginRoom)
        {
            Debug.Log(message.ToString());
            
            // On success the reply's room type is stored and EnterRoom applies the gold gate; on
            // failure the current room becomes INVALID and only the error number is logged.
            if(message.IsSuccess)
            {
                TAckMsgLoginRoom ack = message as TAckMsgLoginRoom ;
                GlobalData.Instance.SetCurrentRoom((RoomType)ack.uRoomType);

                EnterRoom((RoomType)ack.uRoomType);
            }
            else
            {
                GlobalData.Instance.SetCurrentRoom(RoomType.INVALID);
                Debug.Log(string.Format("Errno:{0}", message.Errno));
            }
        }
        else if(message.Command == NetMsgType.ID_TAckMsgLogoutRoom)
        {
            Debug.Log(message.ToString());
        }
        else if(message.Command == NetMsgType.ID_TAckMsgGetAlms)
        {
            if(message.IsSuccess)
            {
                TAckMsgGetAlms ack = message as TAckMsgGetAlms ;
                GetGoldLabel.text = string.Format("恭喜您领取{0}免费金币，{1}" , ack.uAlmsGold , TimeoutToStringForGetFreeGoldSucess(ack.uTimeOut));
            
                GetBoxPage.gameObject.SetActiveRecursively(true);
                // The button stays off until Enter or Update finds the wait has run out.
                GetFreeGoldButton.enabled = false;
                
                // A slot is filled only while fewer than three are counted and GetEmptyUser finds
                // one; with all slots filled a success records no wait.
                if(mCurrentCount < 3)
                {
                    int order = GetEmptyUser() ;
                    if(order != -1)
                    {
                        mFreeGoldUsers[order].UserId = GlobalData.Instance.PlayerInfo.UserId ;
                        mFreeGoldUsers[order].LastTime = DateTime.Now;
                        mFreeGoldUsers[order].Timeout = ack.uTimeOut ;
                    
                        mCurrentCount++ ;
                    }
                }
                
                // Gold is added locally and the gold label set straight away, without waiting for
                // a user-info reply.
                GlobalData.Instance.PlayerInfo.AddGold(ack.uAlmsGold);
                GoldLabel.text = GlobalData.Instance.PlayerInfo.Gold.ToString();
            }
            else
            {
                // A refused claim also turns the button off and stores the server's remaining
                // wait, so the countdown shows how long is left.
                GetFreeGoldButton.enabled = false ;
                TAckMsgGetAlms ack = message as TAckMsgGetAlms;
                // Error number 30 gets its own fixed text; any other error shows the remaining
                // wait taken from uTimeOut.
                if(message.Errno == 30)
                {
                    MessageBox.Show("对不起，您的金币足够游戏，无法领取免费金币！");
                }
                else
                {
                    MessageBox.Show(TimeoutToStringForGetFreeGoldFailed(ack.uTimeOut));
                }
                
                if(mCurrentCount < 3)
                {
                    int order = GetEmptyUser();
                    if(order != -1)
                    {
                        mFreeGoldUsers[order].UserId = GlobalData.Instance.PlayerInfo.UserId ;
                        mFreeGoldUsers[order].LastTime = DateTime.Now ;
                        mFreeGoldUsers[order].Timeout = ack.uTimeOut ;
                        
                        mCurrentCount++;
                    }
                }
                else
                {
                    mPoorUser.UserId = GlobalData.Instance.PlayerInfo.UserId ;
                    mPoorUser.LastTime = DateTime.Now;
                    mPoorUser.Timeout = ack.uTimeOut ;
                     
                }
            }
        }
        else if(message.Command == NetMsgType.ID_TAckMsgGetUserCurrency)
        {
            RefreshStatus() ;   
        }
    }
    
    /// <summary>
    /// Overlays are hidden and requests sent before the cooldown check at the end, so each showing
    /// starts from a closed, refreshed page.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        
        NewMessageMark.gameObject.SetActiveRecursively(false) ; 
        
        mMessageRequestId ++ ;
		NetService.Instance.GetMessages(GlobalData.Instance.PlayerInfo.UserId,new NetService.GetMessageListCallback(GetMessageList_Callback), mMessageRequestId);
        
        ExitPage.gameObject.SetActiveRecursively(false);
        GetBoxPage.gameObject.SetActiveRecursively(false);
        MessagePage.Refresh(null) ;
        MessagePage.Hide();
        
        SysMessagePage.SetActiveRecursively(false);
        
        // Labels and room gates are drawn from cached PlayerInfo now and again when the user-info
        // reply arrives.
        RefreshStatus();
        
        MessageBox.Reset() ;
        
        // Avatar % 2 picks one of two big avatar sprites; Avatar 5, for example, gives id 1.
        HeadIcon.spriteName = AvatarManager.Instance.GetBigAvatarById((byte)(GlobalData.Instance.PlayerInfo.Avatar % 2)) ;
        
        TReqMsgGetUserInfo request = new TReqMsgGetUserInfo();

        request.AddUser(GlobalData.Instance.PlayerInfo.UserId) ;
        
        NetworkManager.Instance.SendMessage(request) ;
        
		// No slot and no fallback wait turns the button on; a slot whose wait has passed turns it
		// on and frees the slot; a running slot wait, or a nonzero fallback wait with no slot,
		// leaves the button as it was.
		int order = GetCurrentUserOrder();

        if(order == -1 && mPoorUser.Timeout == 0)
        {
            GetFreeGoldButton.enabled = true ;
            ContentLabel.text = string.Empty;
        }
        else if(order != -1)
        {
            // With LastTime 10:00:00 and Timeout 600, the slot is freed from 10:10:00 onward.
            if((DateTime.Now - mFreeGoldUsers[order].LastTime).TotalSeconds >= mFreeGoldUsers[order].Timeout)
            {
                GetFreeGoldButton.enabled = true ;
                ContentLabel.text = string.Empty ;
                
                mCurrentCount -- ;
                mFreeGoldUsers[order].UserId = 0 ;
            }
        }
    }
    
    /// <summary>
    /// Redraws the account, gold and reward labels, then opens or closes every room button by the
    /// player's gold.
    /// </summary>
    private void RefreshStatus()
    {
        AccountLabel.text = GlobalData.Instance.PlayerInfo.Account;
        GoldLabel.text = GlobalData.Instance.PlayerInfo.Gold.ToString();
        RewardLabel.text = GlobalData.Instance.PlayerInfo.Reward.ToString();
        
        // RoomItems index i holds RoomType i + 1, so RoomItems needs at least ROOM_TYPE_COUNT
        // entries; EnterRoom uses the same offset.
        for(int i = 0; i < (int)RoomType.ROOM_TYPE_COUNT; i++)
        {
            RoomItems[i].SetRoomInfo(GlobalData.Instance.GetRoomInfo((RoomType)(i + 1)));
            // Gold is read back from the label just set, so that label must hold a plain unsigned
            // number. Gold 500 with a minimum of 1000 closes the room; a maximum of 0 means no
            // upper bound.
            uint gold = uint.Parse(GoldLabel.text) ;
            if(gold < RoomItems[i].RoomMinLimit || (gold > RoomItems[i].RoomMaxLimit && RoomItems[i].RoomMaxLimit != 0))
            {
                RoomItems[i].RoomImgButton.enabled = false ;
                RoomItems[i].RoomAvailable = false ;
            }
            else
            {
                RoomItems[i].RoomImgButton.enabled = true ;
                RoomItems[i].RoomAvailable = true ;
            }
        }
    }
    
    /// <summary>
    /// Uses the room type's value minus one as the index RefreshStatus used, and starts an online
    /// game only when that room was last marked available; otherwise nothing happens.
    /// </summary>
    private void EnterRoom(RoomType roomType)
    {      
        int order = (int)roomType - 1;
        
        if(RoomItems[order].RoomAvailable)
        {
            // Room state is reset and given its type before the offline flag is cleared and
            // EnterGame runs.
            GlobalData.Instance.Room.Reset();
            GlobalData.Instance.Room.Type = roomType ;
            GlobalData.Instance.IsOfflineMode = false ;
            
            GlobalData.Instance.EnterGame() ;
        }
    }
    
    public override void Exit()
    {
        base.Exit();
    }
    
    /// <summary>
    /// 关闭领取免费金币返回表框
    /// </summary>
    private void CloseTreasureNote_Clicked()
    {
        GetBoxPage.gameObject.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// 体验场
    /// </summary>
    private void Room1_Clicked()
    {
        EnterRoom(RoomType.TRAINEE);
    }
    
    /// <summary>
    /// 初级场
    /// </summary>
    private void Room2_Clicked()
    {
        EnterRoom(RoomType.JUNIOR);
    }
    
    /// <summary>
    /// 中级场
    /// </summary>
    private void Room3_Clicked()
    {
        EnterRoom(RoomType.MIDLEVEL);
    }
    
    /// <summary>
    /// 高级场
    /// </summary>
    private void Room4_Clicked()
    {
        EnterRoom(RoomType.SENIOR);
    }

	//跳转到排行榜界面
	private void RankButton_Clicked()
	{
		MenuManager.Instance.SwitchPage("Rankingpage");
	}
    
    /// <summary>
    /// Shows one message in the detail panel in place of the list, then marks it read locally and,
    /// when NetService exists, on the server too.
    /// </summary>
    public void ShowDetailInfo(Message message)
    {
        MessageTitleLabel.text = message.Type ;
        MessageContentLabel.text = message.Content ;
        SysMessagePage.SetActiveRecursively(true);
        MessagePage.Hide() ;
        
        // The collider's height is set to the label's text height, keeping width and depth, so
        // dragging covers the whole text; the scroll view's position is reset afterwards.
        BoxCollider collider = MessageContentLabel.collider as BoxCollider ;
        Vector3 size = collider.size ;
        size.y = MessageContentLabel.relativeSize.y ;
        collider.size = size ;
        
        MessageDetailScrollView.ResetPosition() ;
        
        message.MarkAsRead();
        
        // The mark is hidden only when no unread message remains after this one is marked.
        if(!Message.HasNewMessage)
        {
            NewMessageMark.SetActiveRecursively(false);
        }

        if(NetService.Instance != null)
        {
            NetService.Instance.MarkMessageAsRead(GlobalData.Instance.PlayerInfo.UserId,message.Id);
        }
    }
    
    private void RewardButton_Clicked()
    {
        if(Reward != null)
        {
            Reward.Show();
        }
    }
    
    /// <summary>
    /// Returns the first slot whose UserId is 0, or -1 when all three are taken.
    /// </summary>
    private int GetEmptyUser()
    {
        for(int i = 0; i < mFreeGoldUsers.Length; i++)
        {
            if(mFreeGoldUsers[i].UserId == 0)
            {
                return i ;
            }
        }
        
        return -1;
    }
    
    /// <summary>
    /// Returns the lowest-index slot holding the current player's id, or -1 when none does.
    /// </summary>
    private int GetCurrentUserOrder()
    {
        for(int i = 0; i < mFreeGoldUsers.Length; i++)
        {
            if(mFreeGoldUsers[i].UserId == GlobalData.Instance.PlayerInfo.UserId)
            {
                return i ;
            }
        }
        
        return -1;
    }
    
    /// <summary>
    /// Gets a copy of the record, so it cannot free a slot itself; callers check
    /// GetFreeGoldButton.enabled afterwards. A passed wait turns the button on and clears the
    /// label; otherwise the seconds left are shown, so Timeout 600 with 125 seconds gone shows
    /// 07:55.
    /// </summary>
    private void SetCurrentTimeout(FreeGoldUser user)
    {
        TimeSpan span = DateTime.Now - user.LastTime ;
        
        if(span.TotalSeconds >= user.Timeout)
        {
            GetFreeGoldButton.enabled = true ;
            ContentLabel.text = string.Empty ;
        }
        else
        {
            uint timeout = user.Timeout - (uint)span.TotalSeconds ;
            ContentLabel.text = TimeoutToStringForTimeoutLabel(timeout);
        }
    }
    
    /// <summary>
    /// Splits seconds into hours, minutes and seconds and drops leading zero units: 3725 gives 1 h
    /// 2 min 5 s, 65 gives 1 min 5 s, and 0 gives 0 s.
    /// </summary>
    private string TimeoutToStringForGetFreeGoldSucess(uint timeout)
    {
        uint hour = timeout / 3600;
        uint minute = (timeout %3600) / 60;
        uint second = timeout % 60;
        
        if(hour != 0)
        {
            return string.Format("距离下次领取还有{0}时{1}分{2}秒！" , hour , minute , second);
        }
        else if(minute != 0)
        {
            return string.Format("距离下次领取还有{0}分{1}秒！" , minute , second);
        }
        else
        {
            return string.Format("距离下次领取还有{0}秒！" , second);
        }
    }
    
    /// <summary>
    /// Same split as the success text, worded as the wait still needed before claiming.
    /// </summary>
    private string TimeoutToStringForGetFreeGoldFailed(uint timeout)
    {
        uint hour = timeout / 3600;
        uint minute = (timeout %3600) / 60;
        uint second = timeout % 60;

        if(hour != 0)
        {
            return string.Format("您好，还需等待{0}时{1}分{2}秒才能领取免费金币！" , hour , minute , second);
        }
        else if(minute != 0)
        {
            return string.Format("您好，还需等待{0}分{1}秒才能领取免费金币！" , minute , second);
        }
        else
        {
            return string.Format("您好，还需等待{0}秒才能领取免费金币！" , second);
        }
    }
    
    /// <summary>
    /// Two-digit clock text that drops leading zero units: 3725 gives 01:02:05, 65 gives 01:05, and
    /// 9 gives 09.
    /// </summary>
    private string TimeoutToStringForTimeoutLabel(uint timeout)
    {
        uint hour = timeout / 3600;
        uint minute = (timeout % 3600)/60;
        uint second = timeout % 60;
        
        if(hour != 0)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}" , hour, minute , second);
        }
        else if(minute != 0)
        {
            return string.Format("{0:D2}:{1:D2}" , minute , second);
        }
        else
        {
            return string.Format("{0:D2}" , second) ;
        }
    }
    
    /// <summary>
    /// Runs every frame but acts only while the button is off and the wall-clock second has
    /// changed; the countdown comes from the player's slot, or from the fallback record when the
    /// player has no slot.
    /// </summary>
    private void Update()
    {
        DateTime now = DateTime.Now ;
        
        if(!GetFreeGoldButton.enabled)
        {
            if(mHour != now.Hour || mMinute != now.Minute || mSencond != now.Second)
            {
                mHour = now.Hour ;
                mMinute = now.Minute;
                mSencond = now.Second;
                
                int order = GetCurrentUserOrder();
            
                if(order != -1)
                {
                    SetCurrentTimeout(mFreeGoldUsers[order]);
                    // A wait that ran out here frees the slot as Enter does, so the next claim's
                    // record is the one found.
                    if(GetFreeGoldButton.enabled)
                    {
                        mCurrentCount -- ;
                        mFreeGoldUsers[order].UserId = 0 ;
                    }
                }
                else
                {
                    SetCurrentTimeout(mPoorUser) ;
                }
            }
        }
    }
}
