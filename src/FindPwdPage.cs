/*
 * Runs password recovery as a chain of sub-panels on one page. A submitted account is looked up,
 * and its bound email and phone decide which recovery ways are offered. From there either an email
 * is sent, or an SMS code is requested and checked before a new password is set. Every server
 * reply comes through a callback that first drops the reply if the page is no longer active. The
 * account from the first step is kept in mAccount for every later request, and Update drives the
 * SMS resend timer.
 */
using UnityEngine;
using System.Text;

public class FindPwdPage : MenuPage {
	public GameObject GamemAccountPage;
	public GameObject SMSFindPage;
	public GameObject FindWayPage;
	public GameObject SettingPwdPage;
	public GameObject BindMobile;
	public GameObject BindEmail;
	
	public UIInput AccountInput;
	public UILabel BoundPhoneLabel;
	public MessageBox MessageBox;
	public MessageBox EmailSentNoteDialog;
	
	public UIImageButton EmailButton;
	public UIImageButton SMSButton;
	
	public UIInput VerifyCodeInput;
	
	public UIInput NewPasswordInput;
	public UIInput ConfirmPasswordInput;
	
	public UILabel CountdownLabel;
	public UIImageButton GetVerifyCodeButton;
	
	public UILabel CustomerServiceHotline;

	/// <summary>
	/// Set from AccountInput on submit; every later recovery request sends this value, not the
	/// input's current text.
	/// </summary>
	private string mAccount = string.Empty;
	private string mEmail = string.Empty;
	private string mPhone = string.Empty;
	private Countdown mCountdown = new Countdown();
	
	private void CloseButton_Clicked() {
		MenuManager.Instance.SwitchPage("LoginPage");
	}
	
	public override void ProcessEscapeKey()
	{
		// Escape closes the page only when neither dialog is open.
		if(!MessageBox.gameObject.activeSelf && !EmailSentNoteDialog.gameObject.activeSelf)
		{
			CloseButton_Clicked();
		}
	}
	
	public override void Enter() {
		// Enter returns to the first step: only the account panel is active, and the email and
		// phone from the previous lookup are cleared.
		BindMobile.SetActiveRecursively(false);
		BindEmail.SetActiveRecursively(false);
	
		GamemAccountPage.SetActiveRecursively(true);
		FindWayPage.SetActiveRecursively(false);
		SMSFindPage.SetActiveRecursively(false);
		SettingPwdPage.SetActiveRecursively(false);
		AccountInput.text = string.Empty;
        mEmail = string.Empty;
        mPhone = string.Empty;
        MessageBox.Reset();
		EmailSentNoteDialog.Reset();
		
		if(!string.IsNullOrEmpty(GlobalData.Instance.CustomerServiceHotline))
		{
			CustomerServiceHotline.text = GlobalData.Instance.CustomerServiceHotline;
		}
	}
	
	private void SubmitButton_Clicked() {
        mAccount = AccountInput.text;
        if (string.IsNullOrEmpty(mAccount)) return;
		
		NetService.Instance.GetAccountBindInfo(mAccount, new NetService.GetAccountBindInfoCallback(GetAccountBindInfo_Callback));
	}
	
	private void GetAccountBindInfo_Callback(string result, string email, string phone) {
		// The reply can arrive after the player has left the page; it is ignored then, so no
		// hidden panel is switched on.
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		
        if (string.IsNullOrEmpty(result)) {
            GamemAccountPage.SetActiveRecursively(false);
		
            // Each way is enabled only when the server returned a contact for it, and the matching
            // bind prompt is shown when that contact is empty.
            EmailButton.enabled = !string.IsNullOrEmpty(email);
            SMSButton.enabled = !string.IsNullOrEmpty(phone);
			
            FindWayPage.SetActiveRecursively(true);
			
            if (string.IsNullOrEmpty(phone)) {
                BindMobile.SetActiveRecursively(true);
            }
            else { 
				BindMobile.SetActiveRecursively(false);
			}
			
            if (string.IsNullOrEmpty(email)) {
                BindEmail.SetActiveRecursively(true);
            }
            else {
                BindEmail.SetActiveRecursively(false);
            }
			
            mPhone = phone;
            mEmail = email;
			
			StringBuilder phoneStringBuilder = new StringBuilder();
			
			// Characters at indexes 4 to 7 are replaced by asterisks, so an 11-character value
			// ABCDEFGHIJK shows as ABCD****IJK. A value of 4 characters or fewer shows unchanged,
			// and an empty one leaves the label empty.
			for(int i = 0; i < mPhone.Length; ++i)
			{
    			if (i >= 4 && i <= 7)
        		{
            		phoneStringBuilder.Append("*");
        		}
				else
				{
					phoneStringBuilder.Append(mPhone[i]);
				}
			}
			
			BoundPhoneLabel.text = phoneStringBuilder.ToString();
        }
        else {
            MessageBox.Show(result);
        }
	}

	private void EmailButton_Clicked() {
        // Sent only when the lookup returned an email; the request itself carries the account, not
        // the address.
        if (!string.IsNullOrEmpty(mEmail)) {
            NetService.Instance.FindPasswordByEmail(mAccount, new NetService.NetCallback(FindPasswordByEmail_Callback));
        }
	}
	
	private void FindPasswordByEmail_Callback(string result) {
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		
        if (string.IsNullOrEmpty(result)) {
            // The email address is passed as the note dialog's text, and closing the dialog
            // returns to LoginPage.
            EmailSentNoteDialog.Show(mEmail, new MessageBox.CloseCallback(SuccessMessageBox_Callback));
        }
        else {
            MessageBox.Show(result);
        }
	}
	
	private void SuccessMessageBox_Callback(MessageBox.Result result) {
		CloseButton_Clicked();
	}

	private void SMSButton_Clicked() {
        NetService.Instance.GetVerifyCodeForFindPassword(mAccount, new NetService.NetCallback(GetVerifyCodeForFindPassword_Callback));
	}
	
	private void GetVerifyCodeForFindPassword_Callback(string result) {
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		
        if (string.IsNullOrEmpty(result)) {
			// The panel switch happens only on the first request; a resend through GetVerifyCode
			// keeps the SMS panel and just restarts the timer.
			if(!SMSFindPage.active)
			{
            	FindWayPage.SetActiveRecursively(false);
            	SMSFindPage.SetActiveRecursively(true);
			}
            // The get-code button stays disabled for the 20-second countdown, and EndCountdown
            // enables it again.
            GetVerifyCodeButton.enabled = false;
            CountdownLabel.gameObject.SetActiveRecursively(true);
            CountdownLabel.text = "20";
            mCountdown.Restart(20f, new Countdown.CountdownFunctor(UpdateCountdown), new Countdown.CountdownFunctor(EndCountdown));
        }
        else {
            MessageBox.Show(result);
        }
	}
	
	private void UpdateCountdown() {
		// Rounds the remaining time up, so 19.2 seconds left shows as 20 and 0.4 shows as 1.
		CountdownLabel.text = string.Format("{0}",Mathf.CeilToInt(mCountdown.TimeLeft));
	}
	
	private void EndCountdown() {
		CountdownLabel.gameObject.SetActiveRecursively(false);
		GetVerifyCodeButton.enabled = true;
	}
	
	private void SubmitVerifyCodeButton_Clicked() {
        // Only an empty code is rejected locally; any non-empty text is posted together with the
        // stored account.
        if (!string.IsNullOrEmpty(VerifyCodeInput.text)) {
           	NetService.Instance.PostVerifyCodeForFindPassword(mAccount, VerifyCodeInput.text, new NetService.NetCallback(PostVerifyCodeForFindPassword_Callback));
        }
        else {
            MessageBox.Show("请输入6位验证码!");
        }
	}
	
	private void PostVerifyCodeForFindPassword_Callback(string result) {
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		
        if (string.IsNullOrEmpty(result)) {
            SMSFindPage.SetActiveRecursively(false);
            SettingPwdPage.SetActiveRecursively(true);
        }
        else {
            MessageBox.Show(result);
        }
	}
	
	private void GetVerifyCode() {
        NetService.Instance.GetVerifyCodeForFindPassword(mAccount, new NetService.NetCallback(GetVerifyCodeForFindPassword_Callback));
	}
	
	private void ChangePasswordButton_Clicked() {
		string newPassword = NewPasswordInput.text;
		string confirmPassword = ConfirmPasswordInput.text;
		
        // Length bounds are inclusive: 6 and 16 characters pass, while 5 or 17 show the length
        // message. The two inputs must then match exactly before ResetPassword is sent with the
        // stored account and the new password.
        if (newPassword.Length >= 6 && newPassword.Length <= 16) {
            if (string.Compare(newPassword, confirmPassword) == 0) {
                NetService.Instance.ResetPassword(mAccount, newPassword, new NetService.NetCallback(ResetPassword_Callback));
            }
            else {
                MessageBox.Show("两次密码输入不一致");
            }
        }
        else {
            MessageBox.Show("长度为6-16位字母\n数字或特殊符号");
        }
	}
	
	private void ResetPassword_Callback(string result) {
		if(!this.gameObject.activeSelf)
		{
			return;
		}
		
        if (string.IsNullOrEmpty(result)) {
            MessageBox.Show("密码修改成功!", new MessageBox.CloseCallback(SuccessMessageBox_Callback));
        }
        else {
            MessageBox.Show(result);
        }
	}
	
	private void Update() {
		// Unity calls Update only while the page is active, so the countdown does not advance
		// while the page is hidden.
		mCountdown.Update(Time.deltaTime);
	}
}
