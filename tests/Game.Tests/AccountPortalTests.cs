// The account jobs through the client's own pages against the portal and
// game server stand-ins: registration, find password by SMS, change password, bind phone.
// SMS codes are read from the portal's log line, as a user reads them from the server's output.
using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServer;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the client only through Host.Execute commands. These are "type &lt;path&gt;
/// &lt;text&gt;" to fill an input and "click &lt;object&gt; &lt;handler&gt;" to call a page method.
/// Network answers arrive only as frames run, so every check that follows a request waits first.
/// </summary>
public class AccountPortalTests : OnlineTest
{
    public AccountPortalTests(ServerFixture server) : base(server) { }

    [Fact]
    public void RegistrationThenLoginWithTheNewAccount()
    {
        Start();
        Run("click LoginPage RegisterButton_Clicked");
        // An 11-character name, "r" plus ten hex digits. It starts with a letter and falls inside
        // the 5-20 rule, so the only failure it can meet is a duplicate, and repeated runs do not
        // collide.
        string name = "r" + Guid.NewGuid().ToString("N").Substring(0, 10);
        // An account already in the server's store, used for the "exists" case below.
        string taken = Server.NewAccount().Name;

        // An empty account name fails the length rule. The matching passwords show that this check
        // alone produces the first message.
        Register("", "Nick" + name, "secret1", "secret1");
        Assert.Equal("游戏账号长度须为\n5-20位字母或者数字，\n并且以字母开头。", Box("RegistrationPage/MessageBox"));
        Register(name, "Nick" + name, "secret1", "secret2");
        Assert.Equal("两次输入密码不一致。", Box("RegistrationPage/MessageBox"));
        Register(taken, "Nick" + name, "secret1", "secret1");
        Assert.Equal("账号已存在", Box("RegistrationPage/MessageBox"));

        // The same inputs as the failed attempts except the account field, so any earlier failure
        // came from the field that differed.
        Register(name, "Nick" + name, "secret1", "secret1");
        Assert.Equal("注册成功!", Box("RegistrationPage/MessageBox"));
        Assert.Equal("LoginPage", Host.CurrentPage());
        // The store keeps the password exactly as it was typed.
        Assert.Equal("secret1", Server.Store.Find(name).Password);

        // The login page was filled with the new account.
        Run("click LoginPage LoginButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "MainPage");
        Assert.Equal(name, Label("MainPage/AccountLabel"));
    }

    [Fact]
    public void FindPasswordBySmsThenLoginWithTheNewPassword()
    {
        // The phone is written under Server.Store.Sync, the lock that guards the store the server
        // answers from.
        Account account = Server.NewAccount("oldpass1");
        lock (Server.Store.Sync)
            account.Phone = NewPhone();
        Start();
        Run("click LoginPage ForgetPwd_Clicked");

        // A random 8-hex-digit suffix, so the name matches no stored account.
        Run("type GamemAccountPage/AccountInput nobody" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Run("click FindPwdPage SubmitButton_Clicked");
        Assert.Equal("该账号不存在", Box("FindPwdPage/MessageBox"));

        Run("type GamemAccountPage/AccountInput " + account.Name);
        Run("click FindPwdPage SubmitButton_Clicked");
        WaitUntil(() => Host.Find("FindPwdPage/FindWayPage") != null);
        // An 11-digit phone keeps its first four and last three digits, for example 13912345678 →
        // "1391****678".
        Assert.Equal(account.Phone.Substring(0, 4) + "****" + account.Phone.Substring(8), Label("FindWayPage/BoundPhoneLabel"));

        // The click happens inside SmsCode, so the console is already captured when the portal
        // writes the code.
        string code = SmsCode("find-password code (\\d{6}) for " + account.Name, () => Run("click FindPwdPage SMSButton_Clicked"));
        WaitUntil(() => Host.Find("FindPwdPage/SMSFindPage") != null);
        Run("type SMSFindPage/VerifyCodeInput " + WrongCode(code));
        Run("click FindPwdPage SubmitVerifyCodeButton_Clicked");
        Assert.Equal("校验码不正确", Box("FindPwdPage/MessageBox"));

        Run("type SMSFindPage/VerifyCodeInput " + code);
        Run("click FindPwdPage SubmitVerifyCodeButton_Clicked");
        WaitUntil(() => Host.Find("FindPwdPage/SettingPwdPage") != null);
        Run("type SettingPwdPage/NewPasswordInput newpass2");
        Run("type SettingPwdPage/ConfirmPasswordInput newpass2");
        Run("click FindPwdPage ChangePasswordButton_Clicked");
        Assert.Equal("密码修改成功!", Box("FindPwdPage/MessageBox"));
        Assert.Equal("LoginPage", Host.CurrentPage());

        Login(account.Name, "newpass2");
        // The same Account object the server updates, so a successful change shows here without a
        // fresh lookup.
        Assert.Equal("newpass2", account.Password);
    }

    [Fact]
    public void ChangePasswordRejectsWrongOldPasswordAndMismatch()
    {
        Account account = Server.NewAccount("secret1");
        Start();
        Login(account.Name, "secret1");
        Run("click MainPage InformationButton_Clicked");
        Run("click UserDataPage ModifyPwdButton_Clicked");
        Assert.Equal("ChangePasswordPage", Host.CurrentPage());

        Run("type ChangePasswordPage/OldPwdInput wrong99");
        Run("type ChangePasswordPage/PasswordInput secret2");
        Run("type ChangePasswordPage/ConfirmedPwdInput secret2");
        Run("click ChangePasswordPage CommitButton_Clicked");
        // This page's box path is spelled "messagebox" in lower case, unlike the other pages.
        Assert.Equal("旧密码输入不正确", Box("ChangePasswordPage/messagebox"));

        // PasswordInput is not retyped and still holds secret2, so the mismatch is between secret2
        // and secret3 while the old password is now right.
        Run("type ChangePasswordPage/OldPwdInput secret1");
        Run("type ChangePasswordPage/ConfirmedPwdInput secret3");
        Run("click ChangePasswordPage CommitButton_Clicked");
        Assert.Equal("两次密码输入不一致", Box("ChangePasswordPage/messagebox"));

        Assert.Equal("ChangePasswordPage", Host.CurrentPage());
        // Neither rejected attempt changed the stored password.
        Assert.Equal("secret1", account.Password);
    }

    [Fact]
    public void BindPhoneThenFindPasswordShowsIt()
    {
        Account account = Server.NewAccount("secret1");
        string phone = NewPhone();
        Start();
        Login(account.Name, "secret1");
        Run("click MainPage InformationButton_Clicked");
        Run("click UserDataPage BindPhoneButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "BindPhonepage");

        // Dropping the first digit leaves ten digits, which fails the 11-digit check before any
        // code is sent.
        Run("type BindPhonepage/PhoneNumberInput " + phone.Substring(1));
        Run("click BindPhonepage GetAuthCodeButton_Clicked");
        Assert.Equal("请输入11位的手机号码", Box("BindPhonepage/MessageBox"));

        Run("type BindPhonepage/PhoneNumberInput " + phone);
        string code = SmsCode("bind-phone code (\\d{6}) for " + account.Name, () => Run("click BindPhonepage GetAuthCodeButton_Clicked"));
        Run("type BindPhonepage/AuthCodeInput " + WrongCode(code));
        Run("click BindPhonepage SubmitButton_Clicked");
        Assert.Equal("您输入的校验码有误，请重新输入", Box("BindPhonepage/MessageBox"));

        Run("type BindPhonepage/AuthCodeInput " + code);
        Run("click BindPhonepage SubmitButton_Clicked");
        Assert.Equal("您已成功绑定手机！", Box("BindPhonepage/MessageBox"));
        Assert.Equal("UserDataPage", Host.CurrentPage());
        Assert.Equal(phone, account.Phone);

        // A new start of the player: find password now offers the phone.
        Engine.Shutdown();
        Start();
        Run("click LoginPage ForgetPwd_Clicked");
        Run("type GamemAccountPage/AccountInput " + account.Name);
        Run("click FindPwdPage SubmitButton_Clicked");
        WaitUntil(() => Host.Find("FindPwdPage/FindWayPage") != null);
        Assert.Equal(phone.Substring(0, 4) + "****" + phone.Substring(8), Label("FindWayPage/BoundPhoneLabel"));
    }

    // ---- helpers ----

    /// <summary>A new start of the player; the in-process player keeps the code's statics, so the
    /// login of an earlier start is cleared as a new process would have it.</summary>
    static void Start()
    {
        GlobalData.Instance.Reset(true);
        Host.Boot();
        WaitUntil(() => Host.CurrentPage() == "LoginPage");
    }

    static void Run(string command)
    {
        // Command output is thrown away. A failure shows up only through the waits and asserts
        // that follow.
        Host.Execute(command, TextWriter.Null);
    }

    /// <summary>Runs frames until done, at most 9000 (network answers arrive between frames).</summary>
    static void WaitUntil(Func<bool> done)
    {
        // At most 9000 frames of Host.FrameTime each. The Assert after the loop fails the test if
        // the condition still does not hold.
        for (int i = 0; i < 9000 && !done(); i++)
            Host.Wait(Host.FrameTime);
        Assert.True(done());
    }

    static string Label(string path)
    {
        // Callers wait for the path to exist first, as Box does, because Host.Find is used without
        // a null check.
        return Host.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>Waits for the message box, reads it and presses its OK.</summary>
    static string Box(string path)
    {
        WaitUntil(() => Host.Find(path) != null);
        // The text is read before OK is pressed, since the tests check where the page goes after
        // the box is answered.
        string text = Label(path + "/ContentLabel");
        Run("click " + path + " On_OKClicked");
        return text;
    }

    static void Register(string account, string nick, string password, string confirm)
    {
        Run("type RegistrationPage/AccountInput " + account);
        Run("type RegistrationPage/NickNameInput " + nick);
        Run("type RegistrationPage/PasswordInput " + password);
        Run("type RegistrationPage/ConfirmedPasswordInput " + confirm);
        Run("click RegistrationPage RegisterButton_Clicked");
    }

    static void Login(string account, string password)
    {
        Run("type LoginPage/AccountInput " + account);
        Run("type LoginPage/PasswordInput " + password);
        Run("click LoginPage LoginButton_Clicked");
        WaitUntil(() => Host.CurrentPage() == "MainPage");
    }

    /// <summary>Does the request and returns the code the portal wrote to its log.</summary>
    static string SmsCode(string pattern, Action request)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // The portal may write from another thread. Each write goes through this wrapper, and the
        // reader below takes the same lock, so ToString never runs during a write.
        TextWriter sync = TextWriter.Synchronized(log);   // its methods lock on itself
        Func<string> text = () => { lock (sync) return log.ToString(); };
        Console.SetOut(sync);
        try
        {
            request();
            // The pattern is matched on the whole log each frame, and Groups[1] is its six-digit
            // capture.
            WaitUntil(() => Regex.IsMatch(text(), pattern));
            return Regex.Match(text(), pattern).Groups[1].Value;
        }
        finally { Console.SetOut(console); }
    }

    static string WrongCode(string code)
    {
        // Always six digits and never equal to the code: 123456 → "123457", and 999999 wraps to
        // "000000".
        return ((int.Parse(code) + 1) % 1000000).ToString("D6");
    }

    static string NewPhone()
    {
        // Next gives 0 to 99999999, padded to eight digits, so 42 → "13900000042", always 11
        // digits starting with 139.
        return "139" + new System.Random().Next(0, 100000000).ToString("D8");
    }
}
