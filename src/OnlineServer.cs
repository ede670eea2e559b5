/*
 * Implements IServer on top of NetworkManager. It turns bets into pay-game requests, runs the room
 * and table login handshake, and routes each received message by Command, either to one of its own
 * events or into GlobalData and the HUD. Initialize must run after NetworkManager.Instance exists,
 * because it subscribes to it and sends the first login message; Shutdown removes both
 * subscriptions. A successful room login ack triggers a table login request, and a successful
 * table login ack fills in the table info and raises OnAckLoginTable.
 */
using UnityEngine;

public class OnlineServer : IServer
{
    /// <summary>
    /// Both request objects are reused. Each call clears one before filling it, which works because
    /// SendMessage serializes it into a new array before returning.
    /// </summary>
    private TReqMsgPayGame mPayGameMessage = new TReqMsgPayGame();
    private TReqMsgPayGameEx mPayGameExMessage = new TReqMsgPayGameEx();

    public event System.EventHandler<TAckMsgPayGame> OnPayGame;
    public event System.EventHandler<TAckMsgBeginRound> OnBeginRound;
    public event System.EventHandler<TAckMsgEndRound> OnEndRound;

    public event System.EventHandler<TNtyMsgPayGame> OnNtyPayGame;
    public event System.EventHandler<AckAnimalOrdersEventArgs> OnAckOrders;

    public event System.EventHandler<TAckMsgLoginTable> OnAckLoginTable;

    public event System.EventHandler<System.EventArgs> OnDisconnected;

    public void PayGame(uint slot, uint score)
    {
        mPayGameMessage.Clear();
        mPayGameMessage.Slot = slot;
        mPayGameMessage.Chip = score;
        NetworkManager.Instance.SendMessage(mPayGameMessage);
    }

    /// <summary>
    /// Copies exactly GameConstants.SLOT_COUNT entries. An array shorter than that throws
    /// IndexOutOfRangeException before anything is sent, and any extra entries are ignored.
    /// </summary>
    public void PayGame(uint[] slots)
    {
        mPayGameExMessage.Clear();
        for (int i = 0; i < GameConstants.SLOT_COUNT; ++i) {
            mPayGameExMessage.Chips[i] = slots[i];
        }

        NetworkManager.Instance.SendMessage(mPayGameExMessage);
        
    }

    public void RequestAnimalOrders()
    {
      
    }

    public void Initialize()
    {
        NetworkManager.Instance.OnReceivedMessage += this.On_ReceivedMessage;
        NetworkManager.Instance.OnDisconnected += this.On_Disconnected;
        // A RoomId of 0 means no room has been entered. In that case it first logs into the room
        // for the current room type, and the LoginRoom branch below then requests a table.
        // Otherwise it goes straight to a table login with the stored TableId.
        if (GlobalData.Instance.Room.RoomId == 0)
        {
            TReqMsgLoginRoom message = new TReqMsgLoginRoom();
            message.uRoomId = GlobalData.Instance.GetRoomInfo(GlobalData.Instance.Room.Type).RoomId;
            message.uUnknow = 0;
            NetworkManager.Instance.SendMessage(message);
        }
        else
        {
            TReqMsgLoginTable message = new TReqMsgLoginTable();
            // The cast to ushort keeps only the low 16 bits of TableId. For example, 65537 is sent
            // as 1.
            message.uTableId = (ushort)GlobalData.Instance.TableInfo.TableId;
            message.uChairId = 0;

            NetworkManager.Instance.SendMessage(message);
        }
    }

    public void Shutdown()
    {
        // NetworkManager may already be destroyed when this runs, and in that case the
        // unsubscribing is skipped.
        if (NetworkManager.Instance != null)
        {
            NetworkManager.Instance.OnReceivedMessage -= this.On_ReceivedMessage;
            NetworkManager.Instance.OnDisconnected -= this.On_Disconnected;
        }
    }

    /// <summary>
    /// Called from NetworkManager.UpdateImpl on the main thread, with the NetworkManager as sender.
    /// Each as-cast yields null if the class registered for that command is a different type.
    /// </summary>
    private void On_ReceivedMessage(object sender, NetMessage message)
    {
        if (message.Command == NetMsgType.ID_TAckMsgPayGame)
        {
            if (OnPayGame != null)
            {
                OnPayGame(sender, message as TAckMsgPayGame);
            }
        }
        else if (message.Command == NetMsgType.ID_TAckMsgBeginRound)
        {
            if (OnBeginRound != null)
            {
                OnBeginRound(sender, message as TAckMsgBeginRound);
            }
        }
        else if (message.Command == NetMsgType.ID_TAckMsgEndRound)
        {
            if (OnEndRound != null)
            {
                OnEndRound(sender, message as TAckMsgEndRound);
            }
        }
        else if (message.Command == NetMsgType.ID_TNtyMsgPayGame)
        {
            if (OnNtyPayGame != null)
            {
                OnNtyPayGame(sender, message as TNtyMsgPayGame);
            }
        }
        else if (message.Command == NetMsgType.ID_TAckMsgLogoutGame)
        {
            GamePlay.Instance.Kickout();
        }
        else if (message.Command == NetMsgType.ID_TAckMsgLoginRoom)
        {
            // On success, the room type from the ack becomes the current room and a table login
            // with table 0 and chair 0 is sent. A failed ack quits the game.
            if (message.IsSuccess)
            {
                var ackMessage = message as TAckMsgLoginRoom;

                GlobalData.Instance.SetCurrentRoom((RoomType)ackMessage.uRoomType);

                TReqMsgLoginTable reqMessage = new TReqMsgLoginTable();
                reqMessage.uTableId = 0;
                reqMessage.uChairId = 0;
                NetworkManager.Instance.SendMessage(reqMessage);
            }
            else
            {
                GamePlay.Instance.QuitGame(true);
            }


        }
        else if (message.Command == NetMsgType.ID_TAckMsgLoginTable)
        {
            if (message.IsSuccess)
            {
                var ackMessage = message as TAckMsgLoginTable;
                GlobalData.Instance.TableInfo.RoomId = ackMessage.uRoomId;
                GlobalData.Instance.TableInfo.TableId = ackMessage.uTableId;
                // The table type comes from GlobalData.Instance.Room. When the session went
                // through a room login, the LoginRoom branch set that value via SetCurrentRoom.
                GlobalData.Instance.TableInfo.Type = GlobalData.Instance.Room.Type;
                GlobalData.Instance.Self.ChairId = ackMessage.uChairId;

                if (OnAckLoginTable != null)
                {
                    OnAckLoginTable(this, ackMessage);
                }
            }
            else
            {
                GamePlay.Instance.QuitGame(true);
            }
        }
        else if (message.Command == NetMsgType.ID_TNtyMsgLoginTable)
        {
            // This command's registered class is TNtyMsgLoginTableEx, hence this cast. The local
            // player's entry only updates their chair; every other user is added to the table and
            // batched into one GetUserInfo request. For example, three users including self give
            // two AddUser calls and one request carrying two ids.
            TNtyMsgLoginTableEx msg = message as TNtyMsgLoginTableEx;
            if (msg.uUserCount > 0)
            {
                TReqMsgGetUserInfo reqUserInfoMsg = new TReqMsgGetUserInfo();
                for (uint i = 0; i < msg.uUserCount; ++i)
                {
                	TNtyMsgLoginTableEx.TNetTableUser user = msg.Users[i];
                	
                	if (user.uUserId == GlobalData.Instance.Self.UserId) {
                		GlobalData.Instance.Self.ChairId = user.uChairId;
                	}
                	else {
	                	GlobalData.Instance.TableInfo.AddUser(user.uChairId,user.uUserId);
	                	reqUserInfoMsg.AddUser(user.uUserId);
                	}
                }
                NetworkManager.Instance.SendMessage(reqUserInfoMsg);
            }
        }
        else if (message.Command == NetMsgType.ID_TAckMsgGetUserInfo)
        {
            TAckMsgGetUserInfo userInfoMsg = message as TAckMsgGetUserInfo;
            // When the lookup finds no table user with this id, the reply is dropped and the
            // player list is not refreshed.
            GameUserInfo user = GlobalData.Instance.TableInfo.GetUserById(userInfoMsg.UserId);
            
            if (user != null) {

                user.CopyFrom(userInfoMsg);
                HUD.Instance.PlayerList.RefreshPlayerList();
            }
        }
        else if (message.Command == NetMsgType.ID_TNtyMsgLogoutTable)
        {
            TNtyMsgLogoutTable logoutMsg = message as TNtyMsgLogoutTable;
            GlobalData.Instance.TableInfo.RemoveUser(logoutMsg.uUserId);
            HUD.Instance.PlayerList.RefreshPlayerList();
        }
        else if (message.Command == NetMsgType.ID_TNtyMsgChatMotion)
        {
            TNtyMsgChatMotion chatMotionMsg = message as TNtyMsgChatMotion;
            
            // The local player's own motions are skipped. MotionId must index CHAT_MOTION_TEXT, so
            // an id at or past its length is dropped instead of throwing.
            if (chatMotionMsg.FromUserId != GlobalData.Instance.PlayerInfo.UserId 
                && chatMotionMsg.MotionId >= 0 && chatMotionMsg.MotionId < GameConstants.CHAT_MOTION_TEXT.Length) {
                HUD.Instance.ShowChatMessage(chatMotionMsg.FromUserId, GameConstants.CHAT_MOTION_TEXT[chatMotionMsg.MotionId], (int)chatMotionMsg.MotionId);
            }
        }
        else if (message.Command == NetMsgType.ID_TNtyMsgGameText) {
	        TNtyMsgGameText gameTextMsg = message as TNtyMsgGameText;

	        HUD.Instance.Notification.PushNotification(gameTextMsg.Content);
        }
        else if (message.Command == NetMsgType.ID_TAckMsgLogoutTable)
        {
            GlobalData.Instance.EnterMenu();
        }
        else if (message.Command == NetMsgType.ID_TAckMsgGetUserCurrency) {
            // Replaces the stored gold, money and reward with the server's values rather than
            // adding to them.
            TAckMsgGetUserCurrency msg = message as TAckMsgGetUserCurrency;
            if (msg != null) {
                GlobalData.Instance.PlayerInfo.SetGold(msg.Gold);
                GlobalData.Instance.PlayerInfo.Money = msg.Money;
                GlobalData.Instance.PlayerInfo.Reward = msg.Reward;
            }
        }
    }

    /// <summary>
    /// Re-raises NetworkManager's disconnect with this server as the sender.
    /// </summary>
    private void On_Disconnected(object sender, System.EventArgs args)
    {
        if (OnDisconnected != null)
        {
            OnDisconnected(this, args);
        }
    }

    public void Update()
    { 
    }

    /// <summary>
    /// Always true for this IServer implementation.
    /// </summary>
    public bool IsOnline
    {
        get {
            return true;
        }
    }
}
