/*
 * Binds a phone number by SMS code. Requesting a code checks the number's length, starts a
 * countdown that greys out the request button and shows the seconds left, and sends the number to
 * the network service; a non-empty reply counts as an error and cancels the countdown. Submitting
 * checks the code's length and posts it with the stored number; an empty reply counts as success
 * and opens a dialog whose callback returns to the user data page. Enter restores the button's
 * initial sprites and resets the message box.
 */
using UnityEngine;

/// <summary>
/// 绑定手机、重置游戏密码页面。
/// </summary>
public class BindPhonepage : MenuPage
{
    public UIInput PhoneNumberInput;
    public UIInput AuthCodeInput;
    public UILabel GetAuthCodeTimeLabel;
    public UIImageButton GetAuthCodeButton;
    public string DisabledAuthCodeSprite;
    public string[] InitialAuthCodeSprites;
    public string[] RetryAuthCodeSprites; 

    public MessageBox MessageBox;

    /// <summary>
    /// 用于申请验证码的倒计时时间，单位秒。
    /// </summary>
    public int GetAuthCodeInterval = 60;
    
    /// <summary>
    /// 表示申请验证码倒计时剩余秒数。
    /// </summary>
    private int mTimeLeft;
    
    /// <summary>
    /// 用于申请验证码倒计时。
    /// </summary>
    private Countdown mCountdown = new Countdown();
    
    /// <summary>
    /// 目前重置或绑定的手机号。
    /// </summary>
    private string mPhone = string.Empty;
    
    /// <summary>
    /// 目前输入的验证码。
    /// </summary>
    private string mVerifyCode = string.Empty;
    
    /// <summary>
    /// 返回到用户信息页面。
    /// </summary>
    private void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("UserDataPage");
    }
    
    /// <summary>
    /// 请求验证码。
    /// </summary>
    private void GetAuthCodeButton_Clicked()
    {
        // While the countdown runs, clicks are ignored, so a second request can't be sent before
        // it ends or is stopped.
        if (!mCountdown.Enabled)
        {
            // Only the length is checked, so any 11 characters pass.
            if (string.IsNullOrEmpty(PhoneNumberInput.text) || PhoneNumberInput.text.Length != 11)
            {
                MessageBox.Show("请输入11位的手机号码");
            }
            else
            {
                // Start count down timer.
                mTimeLeft = -1;
                mCountdown.Restart(GetAuthCodeInterval,
                                   UpdateAuthTimeLeft,
                                   EndUpdateAuthTimeLeft);
                // All three button states get the disabled sprite, so hovering or pressing shows
                // no change during the countdown.
                GetAuthCodeButton.normalSprite = DisabledAuthCodeSprite;
                GetAuthCodeButton.hoverSprite = DisabledAuthCodeSprite;
                GetAuthCodeButton.pressedSprite = DisabledAuthCodeSprite;
                GetAuthCodeButton.target.spriteName = GetAuthCodeButton.normalSprite;
                GetAuthCodeButton.target.MakePixelPerfect();
                GetAuthCodeTimeLabel.text = string.Format("{0}", GetAuthCodeInterval);
                GetAuthCodeTimeLabel.gameObject.SetActiveRecursively(true);
                
                // 记录输入的手机号。
                mPhone = PhoneNumberInput.text;

                // The number is stored in mPhone so that Submit posts the number the code was sent
                // to, even if the input is edited later.
                NetService.Instance.GetAutorizationCode(GlobalData.Instance.PlayerInfo.UserId, mPhone, GetVerifyCode_Callback);
            }
        }
    }
    
    /// <summary>
    /// 接收网络传来的验证码申请结果。
    /// </summary>
    /// <param name="result">验证码申请结果。</param>
    private void GetVerifyCode_Callback(string result)
    {
        // A non-empty result is an error message: the countdown is stopped and the button restored
        // so the player can ask again at once. An empty result leaves the countdown running.
        if (!string.IsNullOrEmpty(result))
        {
            MessageBox.Show(result);
            
            mCountdown.Stop();
            EndUpdateAuthTimeLeft();
        }
    }
    
    /// <summary>
    /// 发送验证码。
    /// </summary>
    private void SubmitButton_Clicked()
    {
        if (string.IsNullOrEmpty(AuthCodeInput.text) || AuthCodeInput.text.Length != 6)
        {
            MessageBox.Show("请输入6位的验证码");
        }
        else
        {
            mVerifyCode = AuthCodeInput.text;
            // mPhone keeps its value across Enter; if no code was requested it still holds its
            // initial value.
            NetService.Instance.PostAutorizationCode(GlobalData.Instance.PlayerInfo.UserId, mPhone, mVerifyCode, PostVerifyCode_Callback);
        }
    }
    
    ///<summary>
    /// 接收网络传来的验证码校验结果。
    /// </summary>
    /// <param name="result">验证码校验结果。</param>
    private void PostVerifyCode_Callback(string result)
    {
        if (!string.IsNullOrEmpty(result))
        {
            MessageBox.Show(result);
        }
        else
        {
            // Only on success does the dialog get a callback, and that callback leaves the page.
            MessageBox.Show("您已成功绑定手机！", MessageBox_Callback);
        }
    }
    
    /// <summary>
    /// 玩家点击确认按钮后关闭对话框，并返回到之前界面。
    /// </summary>
    private void MessageBox_Callback(MessageBox.Result result)
    {
        MenuManager.Instance.SwitchPage("UserDataPage");
    }

    // Update is called once per frame
    void Update()
    {
        if (mCountdown.Enabled)
        {
            mCountdown.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// 倒计时表现。
    /// </summary>
    private void UpdateAuthTimeLeft()
    {
        // Rounds up, so 59.2 seconds left shows 60. mTimeLeft is set to -1 on each restart, so the
        // first tick always writes the label; later ticks write it only when the whole-second
        // value changes.
        int timeLeft = Mathf.CeilToInt(mCountdown.TimeLeft);
        if (mTimeLeft != timeLeft)
        {
            mTimeLeft = timeLeft;
            GetAuthCodeTimeLabel.text = string.Format("{0}", mTimeLeft);
        }
    }
    
    /// <summary>
    /// 倒计时结束后表现。
    /// </summary>
    private void EndUpdateAuthTimeLeft()
    {
        GetAuthCodeTimeLabel.gameObject.SetActiveRecursively(false);
        // InitialAuthCodeSprites needs at least three entries, read as normal, hover and pressed.
        GetAuthCodeButton.normalSprite = InitialAuthCodeSprites[0];
        GetAuthCodeButton.hoverSprite = InitialAuthCodeSprites[1];
        GetAuthCodeButton.pressedSprite = InitialAuthCodeSprites[2];
        GetAuthCodeButton.target.spriteName = GetAuthCodeButton.normalSprite;
        GetAuthCodeButton.target.MakePixelPerfect();
    }
    
    public override void Enter()
    {
        base.Enter();
        
        GetAuthCodeTimeLabel.gameObject.SetActiveRecursively(false);
        GetAuthCodeButton.normalSprite = InitialAuthCodeSprites[0];
        GetAuthCodeButton.hoverSprite = InitialAuthCodeSprites[1];
        GetAuthCodeButton.pressedSprite = InitialAuthCodeSprites[2];
        GetAuthCodeButton.target.spriteName = GetAuthCodeButton.normalSprite;
        GetAuthCodeButton.target.MakePixelPerfect();
        
        MessageBox.Reset();
    }

    public override void ProcessEscapeKey()
    {
        // Escape is ignored while the message box is showing, so the dialog has to be closed
        // first.
        if (!MessageBox.gameObject.activeSelf)
        {
            CloseButton_Clicked();
        }
    }
}
