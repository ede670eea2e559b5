// The online tests' setting: the server stand-ins (TCP game server and HTTP portal) run in-process
// on 127.0.0.1:7001 / :8080 with short round timings (the client is pointed at them in TestSetup.cs).
using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public sealed class ServerFixture : IDisposable
{
    public readonly AccountStore Store;
    readonly Server mServer;
    public readonly Portal Portal;

    public ServerFixture()
    {
        TestSetup.FreshDataDir();

        Store = AccountStore.Load(Path.Combine(AppContext.BaseDirectory, "accounts.txt"));
        mServer = new Server(Store, new ServerOptions { BettingSeconds = 3, ResultSeconds = 1, WaitSeconds = 3, StartDelaySeconds = 1, Log = s => { } });
        mServer.Start(7001);
        Portal = new Portal(Store, new string[0]);
        Portal.Start("127.0.0.1", 8080);
    }

    /// <summary>A fresh account for one test, so tests don't share gold or passwords.</summary>
    public Account NewAccount(string password = "secret1")
    {
        lock (Store.Sync)
            return Store.Add("t" + Guid.NewGuid().ToString("N").Substring(0, 10), password, "N" + Guid.NewGuid().ToString("N").Substring(0, 8));
    }

    public void Dispose()
    {
        Portal.Stop();
        mServer.Stop();
    }
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture>
{
}

/// <summary>Base of the online tests: each test ends the player it started (sockets closed).</summary>
[Collection("server")]
public abstract class OnlineTest : IDisposable
{
    protected readonly ServerFixture Server;

    protected OnlineTest(ServerFixture server)
    {
        Server = server;
    }

    public void Dispose()
    {
        Engine.Shutdown();
        GlobalData.Instance.Reset(true); // the next start is logged out, as a new process would be
    }
}
