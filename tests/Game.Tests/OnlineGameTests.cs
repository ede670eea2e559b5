// The online game through the client's own pages against the server stand-in:
// a round with a bet, result and gold; the table page; another player's bet and chat motion.
// The engine runs one player per process, so the other player is a plain TCP client (Peer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using GameServer;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays online rounds through the client's own pages against the in-process server, one client per
/// test, stepping frames with WaitUntil and reading the screen through Label and Digits. EnterRoom
/// clears GlobalData's static instance, boots the client, logs in and waits until it is seated in a
/// room. Peer is a second player on a raw TCP socket: it logs in, sits at a table, sends bets or
/// chat motions and keeps every message it receives for Poll. Gold shown by the client is compared
/// with the server's Account under Store.Sync, because server threads update accounts too.
/// </summary>
public class OnlineGameTests : OnlineTest
{
    public OnlineGameTests(ServerFixture server) : base(server)
    {
    }

    [Fact]
    public void RoundPaysStakeTimesRateAndGoldMatchesTheServer()
    {
        Account account = Server.NewAccount();
        EnterRoom(account, 1);
        // The clicks are sent only once the client reports that the betting phase is open.
        WaitUntil(() => GamePlay.Instance.IsBeting);
        // 10 on every slot: one animal slot and one of banker / tie / player always win.
        foreach (BetSlot slot in Host.Find("HUD/BetPanel").GetComponent<BetPanel>().Slots)
            Run("click " + slot.gameObject.name + " On_DoBet");
        // The 150 subtracted is the combined stake of ten gold on every slot in the panel.
        WaitUntil(() => Digits("Bet_Player/SelfChipLabel") == "10");
        Assert.Equal(AccountStore.StartGold - 150, Gold);

        WaitUntil(() => !GamePlay.Instance.IsBeting);
        WaitUntil(() => Host.Find("HUD/Result/PlayerList") != null);   // result shown, gold updated

        // The round result is in a private field, so it is read by reflection; if the field is
        // renamed, GetField returns null and GetValue throws.
        TAckMsgEndRound result = (TAckMsgEndRound)typeof(GamePlay)
            .GetField("mRoundResult", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GamePlay.Instance);
        // Each winning slot pays its stake times its rate: with rates 8 and 2, win is 10*8 + 10*2
        // = 100.
        long win = 10 * GamePlay.Instance.GetRate(result.Animal[0], result.Colors[0]) + 10 * GamePlay.Instance.GetRate(result.Zhx);
        Assert.Equal(win.ToString(), Label("HUD/Result/FinalScore"));
        // With win 100, the client ends at StartGold - 150 + 100, which is StartGold - 50.
        Assert.Equal(AccountStore.StartGold - 150 + win, Gold);
        lock (Server.Store.Sync)
            Assert.Equal(account.Gold, Gold);
    }

    [Fact]
    public void ContinueLastBetInARoomWithRateRepeatsTheWholeStake()
    {
        Account account = Server.NewAccount();
        lock (Server.Store.Sync)
            account.Gold = 50000;
        EnterRoom(account, 2);                          // rate 50: a 10 chip stakes 500 gold
        WaitUntil(() => GamePlay.Instance.IsBeting);
        Run("click Bet_Banker On_DoBet");
        WaitUntil(() => Digits("Bet_Banker/SelfChipLabel") == "10");
        WaitUntil(() => !GamePlay.Instance.IsBeting);
        // Waiting for betting to close and open again ensures a new round has started, so
        // continuing repeats the previous round's bet.
        WaitUntil(() => GamePlay.Instance.IsBeting);

        Run("click HUD/BetPanel ContinueBet_Clicked");
        // The label counts chips, not gold, so it reads 10 again even though 500 gold is staked.
        WaitUntil(() => Digits("Bet_Banker/SelfChipLabel") == "10");
    }

    [Fact]
    public void TablePageListsTablesWithPlayersAndAClickEntersTheTable()
    {
        Account other = Server.NewAccount();
        EnterRoom(Server.NewAccount(), 1);
        using Peer peer = new Peer(other, 2);
        // Poll keeps every message it parses, so the second call below returns the same first
        // login reply.
        WaitUntil(() => peer.Poll<TAckMsgLoginTable>() != null);
        int chair = peer.Poll<TAckMsgLoginTable>().uChairId;

        Run("click HUD ChangeTableButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "TablePage" && Host.Find("TableItemRoot/TableItem(Clone)#4") != null);
        Run("click TablePage On_RefreshButtonClicked");
        WaitUntil(() => Host.Find("TableItemRoot/TableItem(Clone)#4") != null);
        // Passing false to GetComponentsInChildren skips inactive items, and the item is chosen by
        // its title rather than by its position.
        GameObject table2 = Array.Find(Host.Find("TablePage/TableItemRoot").GetComponentsInChildren<TableItem>(false),
            t => t.TitleLabel.text == "02桌").gameObject;
        Assert.Equal(other.Nick, table2.transform.Find("Chair" + chair + "/Name").GetComponent<UILabel>().text);

        // SendMessage calls the click handler directly on the item.
        table2.SendMessage("On_ItemClicked");
        WaitUntil(() => Host.CurrentPage() == "-" && Label("HUD/TableLabel") == "2桌");
        string item = "HUD/PlayerList/PlayerItem" + chair + "/NameLabel";
        WaitUntil(() => Host.Find(item) != null && Label(item) == other.Nick);
    }

    [Fact]
    public void AnotherPlayersBetShowsInTheSlotTotalsAndItsChatMotionInItsBubble()
    {
        Account other = Server.NewAccount();
        EnterRoom(Server.NewAccount(), 1);
        // TableId stays 0 until the client is seated, so the peer is sent to the same table only
        // after that.
        WaitUntil(() => GlobalData.Instance.TableInfo.TableId != 0);
        using Peer peer = new Peer(other, GlobalData.Instance.TableInfo.TableId);
        WaitUntil(() => peer.Poll<TAckMsgLoginTable>() != null);
        int chair = peer.Poll<TAckMsgLoginTable>().uChairId;
        WaitUntil(() => Host.Find("HUD/PlayerList/PlayerItem" + chair + "/NameLabel") != null);

        WaitUntil(() => GamePlay.Instance.IsBeting);
        TReqMsgPayGame bet = new TReqMsgPayGame();
        bet.Slot = 7;                                   // green panda
        bet.Chip = 30;
        peer.Send(bet);
        WaitUntil(() => Digits("Bet_GreenPanda/TotalChipLabel") == "30");
        // A total of 30 with the client's own count at 0 shows the bet was counted as another
        // player's.
        Assert.Equal("0", Digits("Bet_GreenPanda/SelfChipLabel"));

        TReqMsgChatMotion motion = new TReqMsgChatMotion();
        motion.uMotionId = 2;
        peer.Send(motion);
        WaitUntil(() => Host.Find("HUD/PlayerList/Bubble" + chair + "/MessageLabel") != null);
        Assert.Equal(GameConstants.CHAT_MOTION_TEXT[2], Label("HUD/PlayerList/Bubble" + chair + "/MessageLabel"));
    }

    // ---- helpers ----------------------------------------------------------------------------

    /// <summary>From the start of the player: login, then that room from the main page, into a table.</summary>
    static void EnterRoom(Account account, int room)
    {
        // A new process starts with fresh statics; the in-process player keeps GlobalData's.
        typeof(GlobalData).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Boot();
        WaitUntil(() => Host.CurrentPage() == "LoginPage");
        Run("type AccountInput " + account.Name);
        Run("type PasswordInput " + account.Password);
        Run("click LoginPage LoginButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "MainPage");
        Run("click MainPage Room" + room + "_Clicked");
        // The table label reads "0桌" until a table has been joined.
        WaitUntil(() => Host.Find("HUD/TableLabel") != null && Label("HUD/TableLabel") != "0桌");
    }

    static long Gold
    {
        get { return GamePlay.Instance.PlayerInfo.Gold; }
    }

    static void Run(string line)
    {
        StringWriter output = new StringWriter();
        Host.Execute(line, output);
        // Execute reports problems in its output, and any text containing "error" fails the test.
        Assert.DoesNotContain("error", output.ToString());
    }

    static string Label(string path)
    {
        return Host.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>The number a digit display under the bet panel draws.</summary>
    static string Digits(string path)
    {
        StringWriter output = new StringWriter();
        Host.Show("GamePlay/HUD/BetPanel/" + path, output);
        // The first output line is split at ": " and the rest trimmed, so "x: 10" yields "10".
        return output.ToString().Split('\n')[0].Split(": ")[1].Trim();
    }

    /// <summary>Runs frames until the condition holds, at most 300 s of game time (about 10-15 s).</summary>
    static void WaitUntil(Func<bool> condition)
    {
        // 9000 frames make the 300 s of game time in the summary at a frame time of 1/30 s.
        for (int i = 0; i < 9000 && !condition(); i++)
            Host.Wait(Host.FrameTime);
        // The condition is checked once more, so a wait that runs out fails the test.
        Assert.True(condition());
    }

    /// <summary>A second player on a plain socket: logs in and sits at a table of room 1.</summary>
    sealed class Peer : IDisposable
    {
        readonly Socket mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        readonly NetBuffer mBuffer = new NetBuffer();
        readonly List<NetMessage> mReceived = new List<NetMessage>();

        public Peer(Account account, int tableId)
        {
            // The port is the one the fixture's game server listens on.
            mSocket.Connect("127.0.0.1", 7001);
            TReqMsgLoginAuth login = new TReqMsgLoginAuth();
            login.Account = account.Name;
            login.Password = account.Password;
            Send(login);
            TReqMsgLoginRoom room = new TReqMsgLoginRoom();
            // The room is always 1; only the table number comes from the caller.
            room.uRoomId = 1;
            Send(room);
            TReqMsgLoginTable table = new TReqMsgLoginTable();
            // The table id is narrowed to ushort, so an id above 65535 would wrap.
            table.uTableId = (ushort)tableId;
            Send(table);
        }

        public void Send(NetMessage message)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            message.Save(writer);
            // FixSize runs after Save, once the whole message is in the writer.
            message.FixSize(writer);
            // The whole serialized message is handed to one Send call.
            mSocket.Send(stream.ToArray());
        }

        /// <summary>Reads what has arrived; the first message of that type received so far.</summary>
        public T Poll<T>() where T : NetMessage
        {
            // Each Receive reads at most 64 KiB; larger backlogs take more passes of the loop.
            byte[] data = new byte[65536];
            while (mSocket.Available > 0)
                mBuffer.AppendData(data, mSocket.Receive(data), mReceived.Add);
            // Find returns null when no message of that type has arrived yet.
            return (T)mReceived.Find(m => m is T);
        }

        public void Dispose()
        {
            mSocket.Close();
        }
    }
}
