// The client side of the online game below the pages: the connection's events, the byte stream
// cut into messages, the round result kept for the result panel and the table's seats.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class OnlineStateTests
{
    [Fact]
    public void ServerDropWhileConnectHandlersRunRaisesDisconnected()
    {
        Engine.Reset();
        // Port 0 asks the OS for a free loopback port, which Connect then reads back from
        // LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        NetworkManager.CreateInstance();
        bool disconnected = false;
        // The server closes the connection while the success handlers are still running.
        NetworkManager.Instance.OnConnectionSuccess += (s, e) => { listener.AcceptSocket().Close(); Thread.Sleep(300); };
        NetworkManager.Instance.OnDisconnected += (s, e) => disconnected = true;
        NetworkManager.Instance.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        // Runs up to 200 frames of 0.02 s of game time, with a 10 ms real sleep after each, and
        // stops as soon as the disconnected flag is set.
        for (int i = 0; i < 200 && !disconnected; i++)
        {
            Engine.Step(0.02f);
            Thread.Sleep(10);
        }
        // Torn down before the assertion, so a failing test still leaves no network instance or
        // open listener behind.
        NetworkManager.DestroyInstance();
        listener.Stop();

        Assert.True(disconnected);
    }

    [Fact]
    public void MessagesAfterAnUnknownCommandAreStillDispatched()
    {
        NetMessageFactory.CreateInstance();
        // Only the logout reply is registered, so the keep-alive written first is a command the
        // factory does not know.
        TAckMsgLogoutGame.Register();
        MemoryStream chunk = new MemoryStream();
        // Each message is saved to its own stream and then appended, so the chunk holds both back
        // to back, as a single read would hand them over.
        foreach (NetMessage message in new NetMessage[] { new TReqMsgKeepAlive(), new TAckMsgLogoutGame() })
        {
            MemoryStream one = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(one);
            message.Save(writer);
            message.FixSize(writer);
            chunk.Write(one.ToArray());
        }
        List<NetMessage> received = new List<NetMessage>();
        new NetBuffer().AppendData(chunk.ToArray(), (int)chunk.Length, received.Add);

        // Single: the unknown keep-alive yields nothing, while the logout reply after it still
        // reaches the callback.
        Assert.IsType<TAckMsgLogoutGame>(Assert.Single(received));
    }

    [Fact]
    public void CopiedRoundResultKeepsAllEightBettors()
    {
        TAckMsgEndRound round = new TAckMsgEndRound();
        round.BetUserCount = 8;
        for (int i = 0; i < 8; i++)
        {
            round.Users[i].UserId = (uint)(i + 1);
            // User ids run from 1 to 8 and WinGold is i*10, so id 8 (i = 7) has 70.
            round.Users[i].WinGold = (uint)(i * 10);
        }
        TAckMsgEndRound kept = new TAckMsgEndRound();
        kept.CopyFrom(round);

        Assert.Equal(70u, kept.GetUserResultById(8).WinGold);
    }

    [Fact]
    public void PlayerSeatedAgainTakesTheNewChairInTheSameSlot()
    {
        GameTableInfo table = new GameTableInfo();
        // Chair first and user id second, as the assertions read it: user 200 first sits in chair
        // 3.
        table.AddUser(2, 100);
        table.AddUser(3, 200);
        table.RemoveUser(100);   // the slot before the second player is empty again

        GameUserInfo user = table.AddUser(4, 200);

        Assert.Equal(4, (int)user.ChairId);
        // A count of 1 shows that the second add of user 200 replaced its entry instead of adding
        // another, and GetUserAt(3) now returns nothing.
        Assert.Equal(1, table.GetUserCount());
        Assert.Null(table.GetUserAt(3));
    }
}
