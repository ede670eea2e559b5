// The portal content jobs through the client's own pages
// against the portal stand-in: announcements, messages, ranking, help and feedback, version note,
// hotline, sound settings, web views.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Player;
using UnityEngine;
using Xunit;

public class PortalContentTests : OnlineTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty data folder, and
    /// GAME_DATA_DIR points at it before the player starts; the update test looks for version.xml
    /// here.
    /// </summary>
    readonly string mDataDir = TestSetup.FreshDataDir();

    public PortalContentTests(ServerFixture server) : base(server)
    {
    }

    [Fact]
    public void AnnouncementListOpensDetailsAndGoesBack()
    {
        Start();
        Run("click LoginPage AnnoucementButton_Clicked");
        List<AnnouncementItem> items = null;
        // The list is assigned inside the condition, so after the wait it holds the last poll's
        // three items, sorted top to bottom.
        WaitUntil(() => (items = Items<AnnouncementItem>("LoginPage/Announcement")).Count == 3);
        Assert.Equal(new[] { "新版本上线公告", "系统维护通知", "绑定手机送好礼" }, items.Select(i => i.TitleLabel.text));
        // The expected date is today's local date minus three days in yyyy-MM-dd, so it matches on
        // any day the test runs.
        Assert.Equal(DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd"), items[1].DateLabel.text);

        Click(items[1], "On_ItemClicked");
        Assert.Null(Host.Find("LoginPage/Announcement"));
        Assert.Equal("服务器将于每周二凌晨 2:00-4:00 例行维护。\n维护期间无法登录，敬请谅解。", Label("LoginPage/DetailsPanel/DetailsLabel"));

        // Going back rebuilds the list; the colour check uses the items found before opening,
        // where only the opened one has turned gray.
        Run("click LoginPage ReturnToAnnouncementList");
        Assert.Null(Host.Find("LoginPage/DetailsPanel"));
        Assert.Equal(3, Items<AnnouncementItem>("LoginPage/Announcement").Count);
        Assert.Equal(new[] { Color.black, Color.gray }, items.Take(2).Select(i => i.TitleLabel.color));
    }

    [Fact]
    public void ReadingEveryMessageClearsTheMarkForGood()
    {
        Account account = Server.NewAccount();
        LoginToMainPage(account);
        // The mark shows only once the portal's message list has arrived, which can take frames
        // after the main page appears.
        WaitUntil(() => Host.Find("MainPage/NewMessageMark") != null);

        Run("click MainPage MessageButton_Clicked");
        List<MessageItem> items = null;
        WaitUntil(() => (items = Items<MessageItem>("MainPage/MessagePage")).Count == 3);
        Assert.Equal(new[] { "欢迎加入游戏", "免费金币说明", "账号安全提醒" }, items.Select(i => i.TitleLabel.text));
        Click(items[0], "On_ItemClicked");
        Assert.Equal("系统消息", Label("MainPage/SysMessagePage/MessageTitleLabel"));
        Assert.StartsWith("亲爱的" + account.Nick + "，欢迎来到动物乐园！", Label("MessageContentLabel"));
        Assert.NotNull(Host.Find("MainPage/NewMessageMark"));   // two still unread

        // The items from the first listing are reused: for each of the other two, the test returns
        // to the list and then opens it.
        foreach (MessageItem item in items.Skip(1))
        {
            Run("click MainPage SysReturnButton_Clicked");
            Click(item, "On_ItemClicked");
        }
        Assert.Null(Host.Find("MainPage/NewMessageMark"));

        // The portal kept the read state: after logging out and in again they are listed read.
        Run("click MainPage ExitButton_Clicked");
        Run("click ExitPage ConfirmButton_Clicked");
        Assert.Equal("LoginPage", Host.CurrentPage());
        // Login instead of LoginToMainPage: the player is not restarted, because the exit page has
        // already returned it to the login page.
        Login(account);
        Run("click MainPage MessageButton_Clicked");
        WaitUntil(() => Items<MessageItem>("MainPage/MessagePage").Count == 3);
        Assert.Null(Host.Find("MainPage/NewMessageMark"));
        Assert.All(Items<MessageItem>("MainPage/MessagePage"), i => Assert.Equal(Color.gray, i.TitleLabel.color));
    }

    [Fact]
    public void RankingTabsListAccountsInOrderAndRowOpensPlayerDetails()
    {
        // Three accounts above everyone else: gold a > b > c, level b > c > a, coupons c > a > b.
        Account a = Server.NewAccount(), b = Server.NewAccount(), c = Server.NewAccount();
        // Store.Sync guards the accounts that the server threads also read.
        lock (Server.Store.Sync)
        {
            a.Gold = 4000000003; b.Gold = 4000000002; c.Gold = 4000000001;
            a.Level = 901; b.Level = 903; c.Level = 902;
            a.Reward = 902; b.Reward = 901; c.Reward = 903;
            // b's record is what the details panel shows at the end.
            b.Win = 5; b.Lost = 2; b.Tie = 1; b.MaxWin = 777;
        }
        LoginToMainPage(a);
        Run("click MainPage RankButton_Clicked");
        AssertTopRows("金币：", a.Nick + "=4000000003", b.Nick + "=4000000002", c.Nick + "=4000000001");
        // AssertTopRows waits until the first row's type label changes, so rows left over from the
        // previous tab are not read.
        Run("check LevelCheckBox on");
        AssertTopRows("等级：", b.Nick + "=903", c.Nick + "=902", a.Nick + "=901");
        Run("check RewardCheckBox on");
        AssertTopRows("奖券：", c.Nick + "=903", a.Nick + "=902", b.Nick + "=901");

        // Index 2 is the third row from the top; on the coupon tab the order is c, a, b, so this
        // opens b.
        Click(Items<RankingItem>("Rankingpage/ItemRoot")[2], "On_DetailsButtonClicked");
        WaitUntil(() => Host.Find("Rankingpage/playerInfoUI") != null);
        Assert.Equal(new[] { b.Nick, "903", "4000000002", "901", "5胜2负1平", "777" },
            new[] { "Name", "Level", "Gold", "Reward", "Statistics", "MaxSingle" }.Select(l => Label("playerInfoUI/" + l + "Label")));
    }

    [Fact]
    public void HelpTabsAndFeedback()
    {
        LoginToMainPage(Server.NewAccount());
        Run("click MainPage HelpButton_Clicked");
        Host.Wait(0.1f);   // the tabs start
        Assert.NotNull(Host.Find("HelpPage/GameIntroducePanel"));
        Run("check CheackBox2 on");
        Assert.NotNull(Host.Find("HelpPage/RankDescriptionPanel"));
        Assert.Null(Host.Find("HelpPage/GameIntroducePanel"));
        Run("check CheackBox3 on");
        Assert.NotNull(Host.Find("HelpPage/SuggestPanel"));
        Assert.Null(Host.Find("HelpPage/RankDescriptionPanel"));

        Run("click HelpPage CommitButton_Clicked");
        // Checked without waiting, so an empty text is refused before any request is sent.
        Assert.Equal("建议内容不能为空！", Label("HelpPage/messagebox/ContentLabel"));
        // Closed so that the wait after the next commit sees only the new message box.
        Run("click HelpPage/messagebox On_OKClicked");
        Run("type FeedbackInput 希望增加更多房间");
        Run("type Phoneinput 13912345678");
        Run("click HelpPage CommitButton_Clicked");
        WaitUntil(() => Host.Find("HelpPage/messagebox") != null);
        Assert.Equal("发送成功!", Label("HelpPage/messagebox/ContentLabel"));
        Run("click HelpPage/messagebox On_OKClicked");
        // The OK after a successful send clears the feedback text.
        Assert.Equal("", Host.Find("FeedbackInput").GetComponent<UIInput>().text);
    }

    [Fact]
    public void NewerVersionShowsUpdateNoteWhoseOkOpensTheDownload()
    {
        // The fixture's portal offers a newer version.
        Portal portal = Server.Portal;
        // The portal is shared by every test in the collection, so the finally block puts the
        // offered version back.
        portal.OfferedVersion = "1.0.1";
        try
        {
            Start();
            // A reply after the menu is up is kept for the next launch (wiring.md §2).
            WaitUntil(() => Host.Find("LoginPage/UpdateNote") != null || File.Exists(Path.Combine(mDataDir, "version.xml")));
            if (Host.Find("LoginPage/UpdateNote") == null)
            {
                Engine.Shutdown();
                Start();
            }
            Assert.Equal("发现新版本 1.0.1\n请下载更新后继续游戏。", Label("LoginPage/UpdateNote/ContentLabel"));
            // The local version stays V1.0.0; only the note names the offered one.
            Assert.Equal("V1.0.0", Label("LoginPage/VersionLabel"));
            // Log captures console output, where the OK button's call to open the download address
            // is written.
            Host.Wait(0.5f);
            Assert.Contains("Application.OpenURL(http://m.games.example/download/forest-1.0.1.apk)",
                Log(() => Run("click UpdateNote OKButton_Clicked")));
        }
        finally
        {
            portal.OfferedVersion = "1.0.0";
        }
    }

    [Fact]
    public void HotlineFromInfoShowsOnFindPasswordPage()
    {
        // Cleared first, so the wait below shows that this start fills the hotline from the
        // portal.
        GlobalData.Instance.CustomerServiceHotline = "";   // a new process starts without it
        Start();
        WaitUntil(() => GlobalData.Instance.CustomerServiceHotline != "");
        Run("click LoginPage ForgetPwd_Clicked");
        Assert.Equal("FindPwdPage", Host.CurrentPage());
        Assert.Equal("客服电话：400-123-4567", Label("FindPwdPage/CustomerServiceHotline"));
    }

    [Fact]
    public void SettingsPageVolumesAndGameSettingsPanelMutes()
    {
        Start();
        Run("click LoginPage OfflineModeButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "MainPage");
        Run("click MainPage SetButton_Clicked");
        Assert.Equal("SettingsPage", Host.CurrentPage());
        // The user drags the two scroll bars.
        Host.Find("SettingsPage/MusicVolume").GetComponent<UIScrollBar>().scrollValue = 0.3f;
        Host.Find("SettingsPage/SfxVolume").GetComponent<UIScrollBar>().scrollValue = 0.7f;
        AudioManager audio = AudioManager.Instance;
        // Each volume has to reach both the manager's value and the playing side: the music
        // source, and NGUI's global sound volume for effects.
        Assert.Equal(new[] { 0.3f, 0.3f }, new[] { audio.MusicVolume, audio.MusicSource.volume });
        Assert.Equal(new[] { 0.7f, 0.7f }, new[] { audio.SfxVolume, NGUITools.soundVolume });
        Run("click SettingsPage CloseButton_Clicked");
        Assert.Equal("MainPage", Host.CurrentPage());
        // By the time the page has closed, the music volume is in PlayerPrefs under musicvolume,
        // which the next start reads.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("musicvolume"));

        // A new start wakes the page with the stored music volume.
        Engine.Shutdown();
        Start();
        Run("click LoginPage OfflineModeButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "MainPage");
        Run("click MainPage SetButton_Clicked");
        // Instance is read again because the engine was shut down and booted in between.
        audio = AudioManager.Instance;
        Assert.Equal(new[] { 0.3f, 0.3f }, new[] { Host.Find("SettingsPage/MusicVolume").GetComponent<UIScrollBar>().scrollValue, audio.MusicVolume });
        Run("click SettingsPage CloseButton_Clicked");

        Run("click MainPage SingleMode_Clicked");
        WaitUntil(() => Host.Find("HUD/SettingsButton") != null);
        Run("click HUD SettingsButton_Clicked");
        Host.Wait(0.2f);
        // Both boxes are turned on and then off; on each pass, all four mute flags must follow.
        foreach (bool mute in new[] { true, false })
        {
            Run("check SettingsPanel/MusicCheckBox " + (mute ? "on" : "off"));
            Run("check SettingsPanel/SfxCheckBox " + (mute ? "on" : "off"));
            Assert.Equal(new[] { mute, mute, mute, mute }, new[] { audio.IsMusicMute, audio.MusicSource.mute, audio.IsSfxMute, audio.SfxSource.mute });
        }
    }

    [Fact]
    public void StoreRewardMallAndMoreGamesOpenTheWebView()
    {
        Account account = Server.NewAccount();
        Start();
        // Works before login: the more-games view is opened through the logged openUrl call.
        Assert.Contains("openUrl, http://m.games.example/moregame/xyforest.html, 1, 更多游戏",
            Log(() => Run("click LoginPage MoreGameButton_Clicked")));
        Login(account);
        // The store address carries the logged-in account's user id and name.
        Assert.Contains("openUrl, http://m.shop.example/mobilepay/default/index?uid=" + account.UserId + "&username=" + account.Name + "&pay_channel=3, 1, 游戏商城",
            Log(() => Run("click MainPage StoreButton_Clicked")));
        string reward = Log(() => Run("click MainPage RewardButton_Clicked"));
        // The reward view gets a template with placeholders and, in its later arguments, the order
        // list address and the user id.
        Assert.Contains("openRewardView, 1, http://m.rewardmall.example/mobilemall/default/index?uid=%1$d&time=%2$d&token=%3$s, ", reward);
        Assert.Contains("http://m.rewardmall.example/mobilemall/order/list?, " + account.UserId + ", ", reward);
    }

    // ---- helpers ----

    void AssertTopRows(string type, params string[] rows)
    {
        List<RankingItem> items = null;
        // Waits for at least three rows whose first type label matches the tab, then compares
        // account=value for the top three and their ranks 1 to 3.
        WaitUntil(() => (items = Items<RankingItem>("Rankingpage/ItemRoot")).Count >= 3 && items[0].TypeLabel.text == type);
        Assert.Equal(rows, items.Take(3).Select(i => i.AccountLabel.text + "=" + i.LevelLabel.text));
        Assert.Equal(new[] { "1", "2", "3" }, items.Take(3).Select(i => i.RankingLabel.text));
    }

    /// <summary>A new start: LoginPage's once-per-process update check runs again, as in a new process.</summary>
    static void Start()
    {
        // The private static flag is reset through reflection; if the field were not found,
        // GetField would return null and SetValue would throw.
        typeof(LoginPage).GetField("CheckedUpdate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Host.Boot();
        WaitUntil(() => Host.CurrentPage() == "LoginPage");
    }

    static void Login(Account account)
    {
        Run("type AccountInput " + account.Name);
        Run("type PasswordInput " + account.Password);
        Run("click LoginPage LoginButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "MainPage");
    }

    /// <summary>
    /// Unlike the menu tests' start, this one leaves GlobalData alone; OnlineTest.Dispose resets it
    /// after each test.
    /// </summary>
    static void LoginToMainPage(Account account) { Start(); Login(account); }
    /// <summary>The active items under that object, top to bottom as the list places them.</summary>
    static List<T> Items<T>(string root) where T : Component
    {
        GameObject go = Host.Find(root);
        // A missing root gives an empty list, so callers' wait conditions keep polling instead of
        // throwing; inactive children are skipped, and the highest local y comes first.
        return go == null ? new List<T>()
            : go.GetComponentsInChildren<T>(false).OrderByDescending(i => i.transform.localPosition.y).ToList();
    }

    /// <summary>A press on a list item: what its button sends.</summary>
    static void Click(Component item, string method) => item.gameObject.SendMessage(method, item.gameObject);

    static void Run(string line) => Host.Execute(line, TextWriter.Null);
    static string Label(string path) => Host.Find(path).GetComponent<UILabel>().text;

    /// <summary>The log lines written while the action runs.</summary>
    static string Log(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // The finally block puts the console back even when the action throws, so later output is
        // not captured.
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }

    /// <summary>Runs frames until the condition holds, at most 15 s of real time.</summary>
    static void WaitUntil(Func<bool> condition)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // Unlike a frame count, this limit is in real time; the condition is checked once more
        // afterwards, so a timeout fails the test.
        while (!condition() && clock.Elapsed.TotalSeconds < 15)
            Host.Wait(Host.FrameTime);
        Assert.True(condition());
    }
}
