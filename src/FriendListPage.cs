/*
 * Menu page with a friend-list tab and a find tab. Each tab handler activates its own panel and
 * deactivates the other, and Enter opens the tab chosen by mFriendListMode.
 */
using UnityEngine;

public class FriendListPage : MenuPage {
	public UIPanel FriendTabPage;
	public UIPanel FindTabPage;
	
	public UIPanel FriendListPanel;
	public UIPanel NoFriendPanel;
	public UIPanel FindInputPanel;
	public UIPanel FindResultPanel;
	
	bool mFriendListMode = true;
	
	void Awake() {
	}
	
	private void FriendListTab_Clicked() {
		FindTabPage.gameObject.SetActiveRecursively(false);
		FriendTabPage.gameObject.SetActiveRecursively(true);
	}
	
	private void FindTab_Clicked() {
		FindTabPage.gameObject.SetActiveRecursively(true);
		FriendTabPage.gameObject.SetActiveRecursively(false);
	}
	
	private void CloseButton_Clicked() {
		MenuManager.Instance.SwitchPage("MainPage");
	}
	
	public override void Enter() {
		if(mFriendListMode)
			FriendListTab_Clicked();
		else
			FindTab_Clicked();
	}
	
}
