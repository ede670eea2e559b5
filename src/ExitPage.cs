/*
 * Confirms or cancels leaving the game: confirming sends a logout message before disconnecting,
 * returns to LoginPage and resets player info; both buttons hide this panel.
 */
using UnityEngine;

public class ExitPage : MonoBehaviour {
	private void ConfirmButton_Clicked() {
		TReqMsgLogoutGame cmd=new TReqMsgLogoutGame();
		NetworkManager.Instance.SendMessage(cmd);
		NetworkManager.Instance.Disconnect();
		MenuManager.Instance.SwitchPage("LoginPage");
		GlobalData.Instance.PlayerInfo.Reset();
		gameObject.SetActiveRecursively(false);
	}
	
	private void CancelButton_Clicked() {
		MenuManager.Instance.SwitchPage("MainPage");
		gameObject.SetActiveRecursively(false);
	}
}
