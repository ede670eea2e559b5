/*
 * Changes the current player's password. The old and new password inputs must be non-empty, and
 * the confirmation must match the new one, before NetService.ChangePassword is sent with the
 * player's UserId. An empty reply shows a success box, and closing that box returns to
 * UserDataPage; any other reply is shown as an error. Update reads the show-password checkbox
 * every frame to set masking on all three inputs, while the checkbox's click handler refreshes
 * their labels.
 */
using UnityEngine;

public class ChangePasswordPage : MenuPage {
	public UIInput OldPwdInput;
	public UIInput PasswordInput;
	public UIInput ConfirmedPwdInput;
	public MessageBox messagebox;
	public UICheckbox check;
	
	private void CloseButton_Clicked() {
		MenuManager.Instance.SwitchPage("UserDataPage");
	}

	private void ApplyPasswordMasking() {
		if(check.isChecked) {
			OldPwdInput.isPassword=false;
			PasswordInput.isPassword=false;
			ConfirmedPwdInput.isPassword=false;
		}else {
			OldPwdInput.isPassword=true;
			PasswordInput.isPassword=true;
			ConfirmedPwdInput.isPassword=true;
		}
	}
	
	void Checkbox_Clicked() {
		UpdateUiInput();
	}
	
	void UpdateUiInput() {
		OldPwdInput.Updateinput();
		PasswordInput.Updateinput();
		ConfirmedPwdInput.Updateinput();
		
		// Only the checked case is handled here: after the refresh it turns off label masking,
		// next to the isPassword flags that Update clears.
		if(check.isChecked) {
			OldPwdInput.label.password=false;
			PasswordInput.label.password=false;
			ConfirmedPwdInput.label.password=false;
		}
	}
	
	private void CommitButton_Clicked() {
		if(string.IsNullOrEmpty(OldPwdInput.text)) {
			messagebox.Show("您输入的旧密码不正确\n请重新输入");
			return;
		}
		if(string.IsNullOrEmpty(PasswordInput.text)) {
			messagebox.Show("长度为6-16位字母\n数字或特殊符号");
			return;
		}
		
		if(string.IsNullOrEmpty(ConfirmedPwdInput.text) || string.Compare(PasswordInput.text, ConfirmedPwdInput.text) != 0) {
			messagebox.Show("两次密码输入不一致");
			return;
		}
		
		NetService.Instance.ChangePassword(GlobalData.Instance.PlayerInfo.UserId, OldPwdInput.text, PasswordInput.text, new NetService.NetCallback(ChangePassword_Callback));
	}
	
	/// <summary>
	/// An empty result means success; any other string is shown as the error text, and the page
	/// stays open.
	/// </summary>
	private void ChangePassword_Callback(string result) {
		if(string.IsNullOrEmpty(result)) {
			messagebox.Show("密码修改成功!", new MessageBox.CloseCallback(MessageBox_Callback));
		}else {
			messagebox.Show(result);
		}
	}
	
	private void MessageBox_Callback(MessageBox.Result result) {
		MenuManager.Instance.SwitchPage("UserDataPage");
	}
	
	void Update() {
		ApplyPasswordMasking();
	}
	
	public override void Enter() {
		base.Enter();
		messagebox.Reset();
		
		// Unchecking on entry means the next Update masks all three inputs again.
		check.isChecked=false;
		
		OldPwdInput.Updateinput();
		ConfirmedPwdInput.Updateinput();
		PasswordInput.Updateinput();
	}
	
	public override void ProcessEscapeKey() {
		// Escape leaves the page only when no message box is open.
		if(!messagebox.gameObject.activeSelf) {
			CloseButton_Clicked();
		}
	}
}
