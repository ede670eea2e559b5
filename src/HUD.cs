/*
 * Holds the in-game overlay and routes its buttons to GamePlay. Its public methods, reached
 * through the static Instance set in Awake and cleared in OnDestroy, let other code push results,
 * history, chat, notices and auto-bet state into it. Update redraws the clock only when the minute
 * changes, advances the two notification timers and maps Escape to the quit handler. Disable and
 * Enable are guarded by mEnabled so that repeated calls do nothing. Enable rebuilds every
 * sub-panel's default state, branching on offline mode.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	public BetPanel BetPanel;
	public Timer Timer;
	public ScrollingSprite ScrollingSprite;
	public HistoryPanel History;
	public ResultPanel Result;
	public TopPanel TopPanel;
	
	public SettingsPanel SettingsPanel;
	public WaitMessagePanel WaitMessagePanel;
	
	public GameObject ChatMessagePanel;
	public GameObject OfflinePanel;
	public GameObject OnlinePanel;
	public GameObject QuitPromptPanel;
	public UILabel TimeLabel;
	public UILabel RateNameLabel;
	public UILabel RateLabel;
	public UILabel TableLabel;
	public PlayerListPanel PlayerList;
	public UILabel NoticeMessageLabel;
	public PlayerInfoPanel PlayerInfo;
	public MessageBox MessageBox;
	public GameNotification Notification;
	
	public UIImageButton ContinueLastBetButton;
	public UIImageButton CancelBetButton;
	public UIImageButton AutoBetButton;
	public UIImageButton CancelAutoBetButton;
	
	public GameObject PlayerListButton;
	public GameObject HistoryButton;
	
	public GameObject BetNotification;
	public GameObject EndRoundNotification;
		
	/// <summary>
	/// Starting at -1 forces the first Update to write the clock label, since no real hour or
	/// minute equals -1.
	/// </summary>
	int mHour = -1;
	int mMinute = -1;
	
	Countdown mNotificationCountdown = new Countdown();
	Countdown mNoteCountdown = new Countdown();
	
	static HUD sInstance;
	
	public static HUD Instance {
		get {
			return sInstance;
		}
	}
	
	void Awake() {
		sInstance = this;
	}
	
	void OnDestroy() {
		sInstance = null;
	}
	
	void Update() {
		System.DateTime now = System.DateTime.Now;
		
		if(mHour != now.Hour || now.Minute != mMinute) {
			mHour = now.Hour;
			mMinute = now.Minute;
			
			// Each part is formatted with two digits, so 9:05 shows as 09: 05.
			TimeLabel.text = string.Format("{0:D2}: {1:D2}", mHour, mMinute);
		}
		
		mNotificationCountdown.Update(Time.deltaTime);
		mNoteCountdown.Update(Time.deltaTime);
		
		// Escape goes to QuitButton_Clicked, which closes the settings panel if it is open and
		// otherwise shows the quit prompt.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			QuitButton_Clicked();
		}
	}
	
	#region Chip & Bet Control
	
	void CloseBetPanel_Clicked() {
		if(BetPanel != null)
			BetPanel.Hide(true);
	}
	
	void ShowBetPanel_Clicked() {
		if(BetPanel != null)
			BetPanel.Show();
	}
	
	/// <summary>
	/// Checkbox callbacks fire on both check and uncheck. Acting only on true means the chip that
	/// becomes checked sets the size, using CHIP_SIZES entries 0, 1 and 2 for the three handlers.
	/// </summary>
	void Chip1_Changed(bool isChecked) {
		if(isChecked)
			GamePlay.Instance.SetChip(GameConstants.CHIP_SIZES[0]);
	}
	
	void Chip2_Changed(bool isChecked) {
		if(isChecked)
			GamePlay.Instance.SetChip(GameConstants.CHIP_SIZES[1]);
	}
	
	void Chip3_Changed(bool isChecked) {
		if(isChecked)
			GamePlay.Instance.SetChip(GameConstants.CHIP_SIZES[2]);
	}
	
	#endregion
	
	#region Game Controls
	
	void ChatMessageButton_Clicked() {
		ChatMessagePanel.SetActiveRecursively(true);
	}
	
	void QuitButton_Clicked() {

        if (!SettingsPanel.gameObject.activeSelf)
            QuitPromptPanel.SetActiveRecursively(true);
        else
            SettingsPanel.gameObject.SetActiveRecursively(false);
	}
	
	void ConfirmQuitButton_Clicked() {
		GamePlay.Instance.QuitGame(false);
	}
	
	void CancelQuitButton_Clicked() {
		QuitPromptPanel.SetActiveRecursively(false);
	}
	
	void AutoBetButton_Clicked() {
		GamePlay.Instance.EnableAutoBet(true);
	}
	
	void CancelAutoBetButton_Clicked() {
		GamePlay.Instance.EnableAutoBet(false);
	}
	
	void PlayerListButton_Clicked() {
        if (PlayerList.Visible)
            PlayerList.Hide(true);
        else
            PlayerList.Show();
	}
	
	void ChangeTableButton_Clicked() {
		GamePlay.Instance.ChangeTable();
	}
	
	#endregion
	
	
	
	public void ShowZhxAnimation(ExtendMode mode){
		ScrollingSprite.PlayScrollingAnimationTo(mode,5);
	}
	
	public void ShowResult(TAckMsgEndRound result) {
		// Only the first entries of Animal and Colors go into the history record, while the full
		// result goes to the result panel.
		History.PushRecord(result.Mode, result.Zhx, result.Animal[0],result.Colors[0],result.Bonus);
		Result.SetResult(result);
		Result.Show();
	}
	
	public void HideResult() {
		Result.Hide();
	}
	
	public void SetRoomType(RoomType room) {
		TopPanel.SetRoomType(room);
	}
	
	public void SettingsButton_Clicked() {
		SettingsPanel.gameObject.SetActiveRecursively(true);
	}
	
	public void NotifyBet() {
		// Notifications show only while the bet panel is hidden. Both kinds share
		// mNotificationCountdown, which is restarted for 2 seconds with a delegate that hides the
		// one just shown.
		if(!BetPanel.IsVisible) {
			BetNotification.SetActiveRecursively(true);
			mNotificationCountdown.Restart(2f, delegate() {
				BetNotification.SetActiveRecursively(false);
			});
		}
	}
	
	public void NotifyEndRound() {
		if(!BetPanel.IsVisible) {
			EndRoundNotification.SetActiveRecursively(true);
			mNotificationCountdown.Restart(2f, delegate() {
				EndRoundNotification.SetActiveRecursively(false);
			});
		}
	}
	
	public void ShowAutoBet(bool enabled) {
		// Sets only the button's enabled state; whether it is visible is decided by EnableAutoBet.
		AutoBetButton.enabled = enabled;
	}
	
	public void EnableAutoBet(bool enabled) {
		// Turning auto-bet on leaves only the cancel-auto-bet button visible; turning it off shows
		// continue, cancel-bet and auto-bet and hides cancel-auto-bet.
		ContinueLastBetButton.gameObject.SetActiveRecursively(!enabled);
		CancelBetButton.gameObject.SetActiveRecursively(!enabled);
		AutoBetButton.gameObject.SetActiveRecursively(!enabled);
		CancelAutoBetButton.gameObject.SetActiveRecursively(enabled);
	}
	
	public void ShowChatMessage(uint userId, string text, int messageid) {
		PlayerList.ShowChatMessage(userId, text,messageid);
	}
	
	public void ShowHistory() {
		// In online mode, opening history also shows the rate labels and swaps the history button
		// for the player-list button; offline mode only shows the history panel.
		if(!GlobalData.Instance.IsOfflineMode) {
			RateNameLabel.gameObject.SetActiveRecursively(true);
			RateLabel.gameObject.SetActiveRecursively(true);
			
			PlayerListButton.SetActiveRecursively(true);
			HistoryButton.SetActiveRecursively(false);
		}
		
		History.Show();
	}
	
	public void HideHistory() {
		// Reverses ShowHistory: online mode hides the rate labels and brings back the history
		// button.
		if(!GlobalData.Instance.IsOfflineMode) {
			RateNameLabel.gameObject.SetActiveRecursively(false);
			RateLabel.gameObject.SetActiveRecursively(false);
			
			PlayerListButton.SetActiveRecursively(false);
			HistoryButton.SetActiveRecursively(true);
		}
		
		History.Hide();
	}
	
	public void Initialize(TAckMsgEndRound result) {
		ScrollingSprite.Initialize(result);
		BetPanel.Initialize();
	}
	
	public void ShowPlayerInfo(uint userId) {
		PlayerInfo.Show(userId);
	}
	
	public void ShowNotification(string note) {
		NoticeMessageLabel.gameObject.SetActiveRecursively(true);
		NoticeMessageLabel.text = note;
		// The notice uses mNoteCountdown with a 5-second restart, kept apart from the timer used
		// by the bet and end-round notifications.
		mNoteCountdown.Restart(5f, delegate() {
			NoticeMessageLabel.gameObject.SetActiveRecursively(false);
		});
	}
	
	public void RefreshRoomTableStatus() {
		RateLabel.text = GlobalData.Instance.Room.Rate.ToString();
		
		if(!GlobalData.Instance.IsOfflineMode){
			// The table label is the table id followed by 桌, so id 3 shows as 3桌; offline mode
			// leaves it untouched.
			TableLabel.text = string.Format("{0}桌", GlobalData.Instance.TableInfo.TableId);
		}
	}
	
	bool mEnabled = true;
	
	public void Disable() {
		if(mEnabled) {
			// Deactivating the HUD also stops its Update, so the clock and both timers pause until
			// Enable.
			gameObject.SetActiveRecursively(false);
			
			ScrollingSprite.Disable();
			Result.Hide();
			
			mEnabled = false;
		}
	}
	
	public void Enable() {
		if(!mEnabled) {
			gameObject.SetActiveRecursively(true);
			
			mEnabled = true;

            SettingsPanel.gameObject.SetActiveRecursively(false);
            ChatMessagePanel.SetActiveRecursively(false);
            QuitPromptPanel.SetActiveRecursively(false);

            PlayerInfo.Hide();
            NoticeMessageLabel.gameObject.SetActiveRecursively(false);

            // Offline mode hides the table label, the player list and both its buttons; online
            // mode fills in the rate and table id and shows the player-list button instead of the
            // history button.
            if (GlobalData.Instance.IsOfflineMode) {
                OfflinePanel.SetActiveRecursively(true);
                OnlinePanel.SetActiveRecursively(false);
                TableLabel.gameObject.SetActiveRecursively(false);
                PlayerList.gameObject.SetActiveRecursively(false);
                PlayerListButton.SetActiveRecursively(false);
                HistoryButton.SetActiveRecursively(false);
            }
            else {
                OfflinePanel.SetActiveRecursively(false);
                OnlinePanel.SetActiveRecursively(true);

                RateLabel.text = GlobalData.Instance.Room.Rate.ToString();

                TableLabel.gameObject.SetActiveRecursively(true);
                TableLabel.text = string.Format("{0}桌", GlobalData.Instance.TableInfo.TableId);
                PlayerList.gameObject.SetActiveRecursively(true);

                PlayerListButton.SetActiveRecursively(true);
                HistoryButton.SetActiveRecursively(false);
            }

            BetNotification.SetActiveRecursively(false);
            EndRoundNotification.SetActiveRecursively(false);
            CancelAutoBetButton.gameObject.SetActiveRecursively(false);

            // The remaining steps put dialogs, bet buttons, the bet panel, the result and the
            // history back to their starting state each time the HUD is enabled again.
            MessageBox.Reset();

            PlayerList.Hide(false);

            ContinueLastBetButton.gameObject.SetActiveRecursively(true);
            CancelBetButton.gameObject.SetActiveRecursively(true);
            AutoBetButton.gameObject.SetActiveRecursively(true);
            CancelAutoBetButton.gameObject.SetActiveRecursively(false);

            WaitMessagePanel.Hide();

			BetPanel.Enable();
			BetPanel.Hide(false);
			
			HideResult();
			
			History.Reset();
		}
	}
}
