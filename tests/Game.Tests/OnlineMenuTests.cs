// The online menu jobs through the client's own pages against the
// server stand-in: login, free gold, change avatar, exit.
using System;
using System.IO;
using System.Threading;
using GameServer;
using Player;
using UnityEngine;
using Xunit;

public class OnlineMenuTests : OnlineTest
{
    public OnlineMenuTests(ServerFixture server) : base(server)
    {
    }

    [Fact]
    public void LoginShowsMainPageAndRemembersThePassword()
    {
        Account account = Server.NewAccount("secret1");
        SetGold(account, 50000);
        Start();
        Run("check AutoLoginCheckBox on");
        Login(account.Name, "secret1");
        WaitUntil(() => Host.CurrentPage() == "MainPage");
        Host.Wait(0.5f);

        Assert.Equal(account.Name, Label("MainPage/AccountLabel"));
        Assert.Equal("50000", Label("MainPage/GoldLabel"));
        Assert.Equal("0", Label("MainPage/RewardLabel"));
        // Only the junior room (20000-100000) takes 50000 gold.
        MainPage main = Host.Find("MenuManager/MainPage").GetComponent<MainPage>();
        Assert.Equal(new[] { false, true, false, false }, Array.ConvertAll(main.RoomItems, r => r.RoomAvailable));

        // A new start fills the remembered account and password, and auto login is still on.
        Engine.Shutdown();
        PlayerSettings.AutoLogin = false;   // as a new process has it until the settings are read
        Start();
        Assert.Equal(account.Name, Host.Find("LoginPage/AccountInput").GetComponent<UIInput>().text);
        Assert.Equal("secret1", Host.Find("LoginPage/PasswordInput").GetComponent<UIInput>().text);
        Assert.True(PlayerSettings.AutoLogin);
        Assert.True(Host.Find("LoginPage/AutoLoginCheckBox").GetComponent<UICheckbox>().isChecked);

        // Remembering turned off drops the saved password.
        Run("check RememberPasswordCheckBox off");
        Assert.Equal("", PlayerPrefs.GetString("p"));
    }

    [Fact]
    public void WrongPasswordShowsTheNoteAndStaysOnLoginPage()
    {
        Account account = Server.NewAccount("secret1");
        Start();
        Login(account.Name, "wrong1");
        WaitUntil(() => Host.Find("LoginPage/NotePanel/NoteLabel") != null);

        Assert.Equal("您输入的用户名或密码有误", Label("LoginPage/NotePanel/NoteLabel"));
        Assert.Equal("LoginPage", Host.CurrentPage());
        Assert.False(GlobalData.Instance.PlayerInfo.IsLoggedIn);
    }

    [Fact]
    public void FreeGoldIsPaidOnceThenRefusedUntilTheCooldownEnds()
    {
        Account account = Server.NewAccount();
        SetGold(account, 500);
        LoginToMainPage(account);

        Run("click MainPage GetBoxButton_Clicked");
        WaitUntil(() => Host.Find("MainPage/GetBoxPage/GetGoldLabel") != null);
        Assert.StartsWith("恭喜您领取2000免费金币", Label("MainPage/GetBoxPage/GetGoldLabel"));
        Assert.Equal("2500", Label("MainPage/GoldLabel"));
        Assert.Equal(2500, account.Gold);
        WaitUntil(() => Label("MainPage/GetFreeGoldButton/ContentLabel") != "");

        // A new start asks again: the server refuses and the button counts down its wait.
        Engine.Shutdown();
        LoginToMainPage(account);
        Run("click MainPage GetBoxButton_Clicked");
        WaitUntil(() => Host.Find("MainPage/MessageBox/ContentLabel") != null);
        Assert.StartsWith("您好，还需等待", Label("MainPage/MessageBox/ContentLabel"));
        WaitUntil(() => Label("MainPage/GetFreeGoldButton/ContentLabel") != "");
        Assert.Matches("^(09:5\\d|10:00)$", Label("MainPage/GetFreeGoldButton/ContentLabel"));
        Assert.Equal(2500, account.Gold);

        // A wait that runs out on the page, then a new claim: the button counts down the new wait.
        lock (Server.Store.Sync) { account.LastAlms = DateTime.UtcNow.AddSeconds(-598); account.Gold = 500; }
        Engine.Shutdown();
        LoginToMainPage(account);
        Run("click MainPage GetBoxButton_Clicked");
        WaitUntil(() => Host.Find("MainPage/MessageBox/ContentLabel") != null);
        WaitUntil(() => GetFreeGoldButton().enabled);
        Run("click MainPage GetBoxButton_Clicked");
        WaitUntil(() => Host.Find("MainPage/GetBoxPage/GetGoldLabel") != null);
        WaitUntil(() => Label("MainPage/GetFreeGoldButton/ContentLabel") != "");
        Assert.Matches("^(09:5\\d|10:00)$", Label("MainPage/GetFreeGoldButton/ContentLabel"));
    }

    [Fact]
    public void FreeGoldIsRefusedWithEnoughGold()
    {
        Account account = Server.NewAccount();
        LoginToMainPage(account);

        Run("click MainPage GetBoxButton_Clicked");
        WaitUntil(() => Host.Find("MainPage/MessageBox/ContentLabel") != null);
        Assert.Equal("对不起，您的金币足够游戏，无法领取免费金币！", Label("MainPage/MessageBox/ContentLabel"));
        Assert.Equal(AccountStore.StartGold, account.Gold);
    }

    [Fact]
    public void UserDataPageShowsTheAccountAndChangeAvatarReturnsToIt()
    {
        Account account = Server.NewAccount();
        lock (Server.Store.Sync) { account.Win = 3; account.Lost = 2; account.Tie = 1; account.MaxWin = 340; }
        LoginToMainPage(account);

        Run("click MainPage InformationButton_Clicked");
        Assert.Equal("UserDataPage", Host.CurrentPage());
        Assert.Equal(account.Name, Label("UserDataPage/AccountLabel"));
        Assert.Equal("3胜2负1平", Label("UserDataPage/WinLabel"));
        Assert.Equal("340", Label("UserDataPage/MaxWinLabel"));
        Assert.Equal("avatar_big_male", Sprite("UserDataPage/UserHeadIcon"));

        Run("click UserDataPage OnModifyHeadIcon_Clicked");
        Assert.Equal("ModifyHeadIconPage", Host.CurrentPage());
        Run("click ModifyHeadIconPage OnSetWithFemale");
        Run("click ModifyHeadIconPage OnCommitThisSetting");
        WaitUntil(() => Host.CurrentPage() == "UserDataPage");

        Assert.Equal("avatar_big_female", Sprite("UserDataPage/UserHeadIcon"));
        Assert.Equal(1, account.Sex);

        // The main page shows it too, and its own button opens the avatar page.
        Run("click UserDataPage CloseButton_Clicked");
        Assert.Equal("avatar_big_female", Sprite("MainPage/HeadIcon"));
        Run("click MainPage ModifyDataButton_Clicked");
        Assert.Equal("ModifyHeadIconPage", Host.CurrentPage());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ExitFromMainPageReturnsToLoginPage(bool online)
    {
        if (online)
            LoginToMainPage(Server.NewAccount());
        else
        {
            Start();
            Run("click LoginPage OfflineModeButton_Clicked");
            Assert.Equal("MainPage", Host.CurrentPage());
        }

        Run("click MainPage " + (online ? "LogoutButton_Clicked" : "ExitButton_Clicked"));
        // Disconnect waits for the network threads: it must not hang when none was started.
        Thread exit = new Thread(() => Run("click ExitPage ConfirmButton_Clicked")) { IsBackground = true };
        exit.Start();
        Assert.True(exit.Join(5000), "exit hangs");
        Host.Wait(0.5f);

        Assert.Equal("LoginPage", Host.CurrentPage());
        Assert.False(GlobalData.Instance.PlayerInfo.IsLoggedIn);
    }

    // ---- helpers ----------------------------------------------------------------------------

    /// <summary>A new start of the player. The in-process player keeps the code's statics, so the
    /// login of an earlier start is cleared as a new process would have it.</summary>
    static void Start()
    {
        GlobalData.Instance.Reset(true);
        Host.Boot();
        WaitUntil(() => Host.CurrentPage() == "LoginPage");
        Host.Wait(0.5f);
    }

    static void Login(string account, string password)
    {
        Run("type AccountInput " + account);
        Run("type PasswordInput " + password);
        Run("click LoginPage LoginButton_Clicked");
    }

    static void LoginToMainPage(Account account)
    {
        Start();
        Login(account.Name, account.Password);
        WaitUntil(() => Host.CurrentPage() == "MainPage");
        Host.Wait(0.5f);   // MainPage.Enter's user info request
    }

    void SetGold(Account account, long gold)
    {
        lock (Server.Store.Sync)
            account.Gold = gold;
    }

    static void Run(string line)
    {
        Host.Execute(line, TextWriter.Null);
    }

    static string Label(string path)
    {
        return Host.Find(path).GetComponent<UILabel>().text;
    }

    static UIImageButton GetFreeGoldButton()
    {
        return Host.Find("MenuManager/MainPage").GetComponent<MainPage>().GetFreeGoldButton;
    }

    static string Sprite(string path)
    {
        return Host.Find(path).GetComponent<UISprite>().spriteName;
    }

    /// <summary>Runs frames until the condition holds, at most 300 s of game time (about 10 s).</summary>
    static void WaitUntil(Func<bool> condition)
    {
        for (int i = 0; i < 9000 && !condition(); i++)
            Host.Wait(Host.FrameTime);
        Assert.True(condition());
    }
}
