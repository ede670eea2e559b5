/*
 * Help page with three tabs picked by checkboxes (game introduction, rank description,
 * suggestions) and a feedback form. A non-empty feedback text is posted with the player's id,
 * account and the optional phone input. A success reply clears the form once its message box is
 * closed.
 */
using UnityEngine;

public class HelpPage : MenuPage {
    public UIPanel GameIntroducePanel;
    public UIPanel RankDescriptionPanel;
    public UIPanel SuggestPanel;

    public UIInput Phoneinput;
    public UIInput FeedbackInput;

    public MessageBox messagebox;

    public UICheckbox CheackBox1;
    public UICheckbox CheackBox2;
    public UICheckbox CheackBox3;
	
	/// <summary>
	/// Acts only when the box becomes checked; calls with false change nothing.
	/// </summary>
	private void GameIntrodudeButton_Clicked(bool isChecked) {
		if(isChecked) {
			GameIntroducePanel.gameObject.SetActiveRecursively(true);
			RankDescriptionPanel.gameObject.SetActiveRecursively(false);
			SuggestPanel.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void RankButton_Clicked(bool isChecked) {
		if(isChecked) {	
			GameIntroducePanel.gameObject.SetActiveRecursively(false);
			RankDescriptionPanel.gameObject.SetActiveRecursively(true);
			SuggestPanel.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void SuggestButton_Clicked(bool isChecked) {
		if(isChecked) {
			SuggestPanel.gameObject.SetActiveRecursively(true);
			GameIntroducePanel.gameObject.SetActiveRecursively(false);
			RankDescriptionPanel.gameObject.SetActiveRecursively(false);
		}
	}
		
	private void CloseButton_Clicked() {
		MenuManager.Instance.SwitchPage("MainPage");
	}
	
	public override void Enter() {
base.Enter();
		// Checking the first box before the branch makes Enter open the game-introduction panel.
		CheackBox1.isChecked=true;
		if(CheackBox1.isChecked) {
			GameIntroducePanel.gameObject.SetActiveRecursively(true);
			RankDescriptionPanel.gameObject.SetActiveRecursively(false);
			SuggestPanel.gameObject.SetActiveRecursively(false);
		}else if(CheackBox2.isChecked) {
			GameIntroducePanel.gameObject.SetActiveRecursively(false);
			RankDescriptionPanel.gameObject.SetActiveRecursively(true);
			SuggestPanel.gameObject.SetActiveRecursively(false);
		}else {
			SuggestPanel.gameObject.SetActiveRecursively(true);
			GameIntroducePanel.gameObject.SetActiveRecursively(false);
			RankDescriptionPanel.gameObject.SetActiveRecursively(false);
		}
		messagebox.Reset();
	}
	
	private void CommitButton_Clicked() {
        // Only the feedback text is required; the phone input is sent as it is, even when empty.
        if (string.IsNullOrEmpty(FeedbackInput.text)) {
            messagebox.Show("建议内容不能为空！");
            return;
        }
		
		

        NetService.Instance.PostFeedback(GlobalData.Instance.PlayerInfo.UserId,GlobalData.Instance.PlayerInfo.Account, FeedbackInput.text,Phoneinput.text,  new NetService.NetCallback(PostFeedback_Callback));
	}
	
	private void PostFeedback_Callback(string message) {
        // An empty reply means success; any other text is shown as the error, and the inputs keep
        // their content so it can be sent again.
        if (string.IsNullOrEmpty(message)) {
			messagebox.Show("发送成功!",new MessageBox.CloseCallback(MessageBox_Callback));
        }
        else {
            messagebox.Show(message);
        }
	}
	
	private void MessageBox_Callback(MessageBox.Result result) {
		// Runs when the success box is closed, clearing both inputs.
		FeedbackInput.text = string.Empty;
		Phoneinput.text = string.Empty;
	}
	
	public override void ProcessEscapeKey()
	{
		// Escape leaves the page only while the message box is hidden.
		if(!messagebox.gameObject.activeSelf)
		{
			CloseButton_Clicked();
		}
	}

}
