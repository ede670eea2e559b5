/*
 * Switches between the account, email-prompt and SMS sub-panels of the recovery flow through
 * button handlers. Show opens this panel with each recovery button enabled only when the matching
 * contact is present.
 */
using UnityEngine;

public class FindWayPage : MonoBehaviour
{
	public UIPanel GamemAccountPage;
	public UIPanel PromptBoxPage;
	public UIPanel MessageFindPage;
	public FindPwdPage Parent;
	
	public UIImageButton EmailButton;
	public UIImageButton ShortMessageButton;
	
	private string mEmail = string.Empty;
	private string mPhone = string.Empty;
	
	
	private void SubmitButton_Clicked() {
		gameObject.SetActiveRecursively(true);
		PromptBoxPage.gameObject.SetActiveRecursively(false);
		GamemAccountPage.gameObject.SetActiveRecursively(false);
	}
	
	private void MessageFindButton(){
		GamemAccountPage.gameObject.SetActiveRecursively(false);
		MessageFindPage.gameObject.SetActiveRecursively(true);
		PromptBoxPage.gameObject.SetActiveRecursively(false);
		// Choosing SMS deactivates this panel itself after showing the SMS panel.
		gameObject.SetActiveRecursively(false);
	}
	
	private void EmailButton_Clicked(){
		GamemAccountPage.gameObject.SetActiveRecursively(false);
		MessageFindPage.gameObject.SetActiveRecursively(false);
		PromptBoxPage.gameObject.SetActiveRecursively(true);
		
		// The email button is disabled once pressed, so the prompt cannot be reopened from it
		// until Show enables it again.
		EmailButton.enabled = false;
	}
	
	public void Show(string email, string phone) {
		gameObject.SetActiveRecursively(true);
		
        mEmail = email;
        mPhone = phone;
		
		EmailButton.enabled = !string.IsNullOrEmpty(email);
        ShortMessageButton.enabled = !string.IsNullOrEmpty(phone);
		
		mEmail = email;
		mPhone = phone;
	}
	
	public void Reset() {
		gameObject.SetActiveRecursively(false);
	}
}
