// The offline game through the whole scene, driven the way a user drives it:
// the host's typed commands from the start of the player.
using System;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

public class OfflineGameTests
{
    static readonly string[] Colours = { "red", "green", "yellow" };

    public OfflineGameTests()
    {
        TestSetup.FreshDataDir();
        // No portal runs here: its requests fail, and the offline game needs no network.
    }

    [Fact]
    public void RoundPaysStakeTimesRateAndAddsHistory()
    {
        StartOffline();
        ForceMode(RoundMode.NORMAL);
        uint before = Gold;
        Run("check Chip50 on");
        Run("click Bet_RedRabbit On_DoBet");
        Run("click Bet_Banker On_DoBet");
        Assert.Equal(before - 100, Gold);
        Assert.Equal(50u, Stake("RedRabbit"));
        Assert.Equal(50u, Stake("Banker"));
        uint[] stakes = Stakes();

        WaitUntil(() => Host.Find("HUD/History/Icon0") != null, 100f);

        uint wins = Wins(stakes);
        Assert.Equal(before - 100 + wins, Gold);
        Assert.Equal(wins.ToString(), Host.Find("HUD/Result/FinalScore").GetComponent<UILabel>().text);
        Assert.Null(Host.Find("HUD/History/Icon1"));
        Host.Wait(1f);
        Assert.Equal(Gold.ToString(), Host.Find("BetPanel/GoldLabel").GetComponent<UILabel>().text);

        // The next round starts from the server's gold, which agrees.
        WaitUntil(() => GamePlay.Instance.IsBeting, 70f);
        Assert.Equal(before - 100 + wins, Gold);
        Assert.Equal(0u, Stake("RedRabbit"));
    }

    /// <summary>
    /// Each mode ends in its animation events (or the ring stop, special 4): the result is shown
    /// and paid once, before the server's wait ends. The mode is forced on the local server.
    /// </summary>
    [Theory]
    [InlineData(RoundMode.NORMAL)]
    [InlineData(RoundMode.SPECIAL_3)]
    [InlineData(RoundMode.SPECIAL_4)]
    [InlineData(RoundMode.SPECIAL_5)]
    public void EveryRoundModeShowsAndPaysItsResultOnce(RoundMode mode)
    {
        StartOffline();
        ForceMode(mode);
        uint before = Gold;
        foreach (BetSlot slot in Host.Find("HUD/BetPanel").GetComponent<BetPanel>().Slots)
            Run("click " + slot.gameObject.name + " On_DoBet");
        uint[] stakes = Stakes();

        WaitUntil(() => !GamePlay.Instance.IsBeting, 35f);
        WaitUntil(() => Host.Find("HUD/History/Icon0") != null, 75f);
        Assert.False(GamePlay.Instance.IsBeting);
        uint score = uint.Parse(Host.Find("HUD/Result/FinalScore").GetComponent<UILabel>().text);
        // Special 5 pays only the extra spins, not the first result the panel also shows.
        if (mode != RoundMode.SPECIAL_5)
            Assert.Equal(Wins(stakes), score);
        uint shown = before - 150 + score;
        Assert.Equal(shown, Gold);

        WaitUntil(() => GamePlay.Instance.IsBeting, 75f);
        Assert.Equal(shown, Gold);
    }

    [Fact]
    public void ContinueLastBetRepeatsStakesAndClearBetRefunds()
    {
        StartOffline();
        Run("click Bet_GreenPanda On_DoBet");
        Run("click Bet_GreenPanda On_DoBet");
        Run("click Bet_Tie On_DoBet");
        EndRound();

        uint gold = Gold;
        Run("click BetPanel ContinueBet_Clicked");
        Assert.Equal(20u, Stake("GreenPanda"));
        Assert.Equal(10u, Stake("Tie"));
        Assert.Equal(gold - 30, Gold);

        Run("click BetPanel CancelBet_Clicked");
        Assert.Equal(0u, Stake("GreenPanda"));
        Assert.Equal(0u, Stake("Tie"));
        Assert.Equal(gold, Gold);
    }

    [Fact]
    public void SecondSessionContinueLastBetKeepsTheNewBets()
    {
        StartOffline();
        Run("click Bet_YellowLion On_DoBet");
        EndRound();
        Run("click HUD QuitButton_Clicked");
        Run("click ConfirmQuitButton OnClick");
        Host.Wait(3f);
        Assert.Equal("LoginPage", Host.CurrentPage());

        Run("click LoginPage SingleMode_Clicked");
        Host.Wait(1f);                                   // past the fade into the new session
        WaitUntil(() => GamePlay.Instance.IsBeting, 10f);
        Assert.Equal(10000u, Gold);
        Run("click Bet_RedMonkey On_DoBet");
        Run("click BetPanel ContinueBet_Clicked");   // nothing to continue in a new session
        Assert.Equal(10u, Stake("RedMonkey"));
        Assert.Equal(9990u, Gold);
    }

    [Fact]
    public void AutoBetReplaysTheStakeEachRoundUntilCancelled()
    {
        StartOffline();
        Run("check Chip100 on");
        Run("click HUD AutoBetButton_Clicked");          // refused: the stake is under the room's MaxPay
        Assert.Null(Host.Find("HUD/CancelAutoBetButton"));
        for (int i = 0; i < 10; i++)
            Run("click Bet_Player On_DoBet");
        Run("click AutoBetButton OnClick");
        Assert.NotNull(Host.Find("HUD/CancelAutoBetButton"));
        Assert.Null(Host.Find("HUD/ContinueLastBetButton"));

        EndRound();
        Assert.Equal(1000u, Stake("Player"));

        Run("click CancelAutoBetButton OnClick");
        Assert.NotNull(Host.Find("HUD/ContinueLastBetButton"));
        EndRound();
        Assert.Equal(0u, Stake("Player"));
    }

    [Fact]
    public void BetsBeyondGoldOrOutsideBettingAreRefused()
    {
        StartOffline();
        Run("check Chip100 on");
        string[] slots = { "RedRabbit", "RedMonkey", "RedPanda", "RedLion", "GreenRabbit",
            "GreenMonkey", "GreenPanda", "GreenLion", "YellowRabbit", "YellowMonkey" };
        foreach (string slot in slots)
            for (int i = 0; i < 10; i++)
                Run("click Bet_" + slot + " On_DoBet");
        Assert.Equal(0u, Gold);
        Run("click Bet_YellowPanda On_DoBet");
        Assert.Equal(0u, Stake("YellowPanda"));
        Assert.Equal(0u, Gold);

        WaitUntil(() => !GamePlay.Instance.IsBeting, 35f);
        uint gold = Gold;
        Run("click Bet_YellowPanda On_DoBet");
        Assert.Equal(0u, Stake("YellowPanda"));
        Assert.Equal(gold, Gold);
    }

    // ---------------------------------------------------------------- helpers

    static uint Gold
    {
        get { return GamePlay.Instance.PlayerInfo.Gold; }
    }

    static void Run(string line)
    {
        StringWriter output = new StringWriter();
        Assert.True(Host.Execute(line, output));
        Assert.DoesNotContain("error", output.ToString());
    }

    static void WaitUntil(Func<bool> done, float seconds)
    {
        for (float t = 0f; !done(); t += 0.5f)
        {
            Assert.True(t < seconds, "timed out");
            Host.Wait(0.5f);
        }
    }

    /// <summary>From the start of the player into the offline game, until betting opens.</summary>
    static void StartOffline()
    {
        Host.Boot();
        Host.Wait(3f);
        Run("click LoginPage SingleMode_Clicked");
        // The screen darkens evenly over the half-second fade: a fifth of it after 0.1 s.
        Host.Wait(0.1f);
        Assert.InRange(FadeScreen.Instance.BlackSprite.alpha, 0.1f, 0.3f);
        WaitUntil(() => GamePlay.Instance != null && GamePlay.Instance.IsBeting, 10f);
        Assert.NotNull(Host.Find("HUD/BetPanel"));
    }

    /// <summary>Makes the local server draw only this round mode (it draws one at random).</summary>
    static void ForceMode(RoundMode mode)
    {
        const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
        object server = typeof(GamePlay).GetField("mServer", field).GetValue(GamePlay.Instance);
        server.GetType().GetField("mEnabledRoundModes", field).SetValue(server, new[] { mode });
    }

    /// <summary>Runs to the end of this round and the start of the next betting time.</summary>
    static void EndRound()
    {
        WaitUntil(() => !GamePlay.Instance.IsBeting, 35f);
        WaitUntil(() => GamePlay.Instance.IsBeting, 90f);    // special 5 waits up to 13 x 5 + 10 s
    }

    /// <summary>The player's stake on a slot, as its digit display shows it.</summary>
    static uint Stake(string slot)
    {
        DigitDisplay digits = Host.Find("BetPanel/Bet_" + slot).GetComponent<BetSlot>().SelfChipLabel;
        string number = "";
        foreach (UISprite sprite in digits.DigitSprites)
            if (sprite.enabled)
                number = Array.IndexOf(digits.DigitSpriteNames, sprite.spriteName) + number;
        return uint.Parse(number);
    }

    static uint[] Stakes()
    {
        BetSlot[] slots = Host.Find("HUD/BetPanel").GetComponent<BetPanel>().Slots;
        uint[] stakes = new uint[slots.Length];
        for (int i = 0; i < slots.Length; i++)
            stakes[i] = Stake(slots[i].gameObject.name.Substring(4));
        return stakes;
    }

    /// <summary>
    /// The winnings the result panel shows: for each shown icon, the stake on its slot times the
    /// rate on its label (the last icon is banker / tie / player).
    /// </summary>
    static uint Wins(uint[] stakes)
    {
        ResultPanel panel = Host.Find("HUD/Result").GetComponent<ResultPanel>();
        uint wins = 0;
        int groups = 0;
        foreach (ResultIconGroup group in panel.ResultIcons)
        {
            if (!group.Icons[0].gameObject.activeSelf)
                continue;
            groups++;
            foreach (ResultIcon icon in group.Icons)
            {
                int colour = Array.IndexOf(Colours, icon.ColorSprite.spriteName.Substring("result_color_".Length));
                string kind = icon.IconSprite.spriteName;
                int slot = kind.StartsWith("result_zhx_")
                    ? 12 + Array.IndexOf(new[] { "banker", "tie", "player" }, kind.Substring("result_zhx_".Length))
                    : colour * 4 + Array.IndexOf(new[] { "rabbit", "monkey", "panda", "lion" }, kind.Substring("result_animal_".Length));
                wins += stakes[slot] * uint.Parse(icon.Label.text.Substring(1));
            }
        }
        Assert.Equal(1, groups);
        return wins;
    }
}
