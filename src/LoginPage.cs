/*
 * Runs the login menu page. A valid login click saves the remember-password choice and copies the
 * credentials, then Update connects to the server two frames later. On connection, a login request
 * is sent, and ProcessMessage chains the replies: the login ack requests user info, the user info
 * ack fills the global player data and requests the room list, and the room list ack updates rooms
 * and opens MainPage. Connection handlers are added in Enter and removed in Exit and OnDestroy.
 * Announcement requests carry an increasing id so that late replies are dropped.
 */
using UnityEngine;

public class LoginPage : MenuPage
{
	/// <summary>
	/// ProcessMessage compares message.Command against these ids, and each one selects a single
	/// step of the login chain.
	/// </summary>
	private const int CMD_ACK_LOGIN_AUTH = 24577;
	private const int CMD_ACK_ROOM_LIST = 24579;
	private const int CMD_ACK_USER_INFO = 24587;

	public UICheckbox RememberPasswordCheckBox;
	public UICheckbox AutoLoginCheckBox;
	public UIInput AccountInput;
	public UIInput PasswordInput;
	public UIPanel NotePanel;
	public UILabel NoteLabel;
	public UILabel VersionLabel;
	public AnnouncementPanel Announcement;
	public UpdateNotePanel UpdateNote;
	public AnnouncementDetailsPanel DetailsPanel;

	public MessageBox ExitMessageBox;

	/// <summary>
	/// 连接服务器“闪一下”需要的gameobject
	/// </summary>
	public UIPanel CluesLabel;

	private string mAccount;
	private string mPassword;
	/// <summary>
	/// Set by the first RememberPassword_Changed call, which loads the saved settings instead of
	/// saving them.
	/// </summary>
	private bool bInitialize;
	private bool mQuit;
	private int mQuitCounter;
	/// <summary>
	/// Frames left before connecting. A nonzero value means a login is pending, and
	/// LoginButton_Clicked ignores clicks while it is.
	/// </summary>
	private int mLoginCounter;
	/// <summary>
	/// Raised for each announcement request so that GetAnnouncement_Callback can drop replies to
	/// older requests.
	/// </summary>
	private int mRequestId;

	void Start()
	{
		VersionLabel.text = "V" + NetService.Instance.CurrentVersion.Version;
		CluesLabel.gameObject.SetActiveRecursively(false);

		registerEvent (); //注册注册成功回调函数
	}

	/// <summary>
	/// Static, so it outlives this instance and later Enter calls: the update note is offered only
	/// while this is still false.
	/// </summary>
	private static bool CheckedUpdate = false;

	void Update() {
		// mQuitCounter starts at 2, so it goes 2→1 on the first frame and 1→0 on the second, and
		// the app quits then.
		if (mQuit) {
			mQuitCounter--;
			if (mQuitCounter <= 0) Application.Quit();
		}
		
		// Counting down only while positive means Connect fires once per accepted click: with 2,
		// the first frame leaves 1 and the second frame leaves 0 and connects.
		if (mLoginCounter > 0) {
			mLoginCounter--;
			if (mLoginCounter == 0) {
				// The host comes from an environment variable when one is set, otherwise the fixed
				// fallback is used. The port is 7001 in both cases.
				NetworkManager.Instance.Connect(System.Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "ls.forest.games.example", 7001);
			}
		}
	}

	public override void ProcessEscapeKey() {
		// Escape opens the exit dialog only when no announcement, details or exit dialog is
		// already open, so dialogs never stack.
		if (!Announcement.gameObject.activeSelf && !DetailsPanel.gameObject.activeSelf && !ExitMessageBox.gameObject.activeSelf) {
			ExitMessageBox.Show("您确定要退出游戏吗？", ExitMessageBox_Callback);
		}
	}

	void ExitMessageBox_Callback(MessageBox.Result result) {
		if (result == MessageBox.Result.OK) {
			mQuit = true;
			mQuitCounter = 2;
		}
	}

	void LoginButton_Clicked()
	{
		if (mLoginCounter > 0) return;
		
		CluesLabel.gameObject.SetActiveRecursively(true);

		if (AccountInput.text == string.Empty)
		{
			CluesLabel.gameObject.SetActiveRecursively(false);
			NotePanel.gameObject.SetActiveRecursively(true);
			NoteLabel.text = "请输入有效的用户名";
		}
		else if (PasswordInput.text == string.Empty)
		{
			CluesLabel.gameObject.SetActiveRecursively(false);
			NotePanel.gameObject.SetActiveRecursively(true);
			NoteLabel.text = "请输入您的密码";
		}
		else
		{
			// These copies are what On_ConnectionSuccess and the user info step use, so editing
			// the inputs later doesn't change the request.
			mAccount = AccountInput.text;
			mPassword = PasswordInput.text;
			
			// 记住密码就保存
			if (RememberPasswordCheckBox.isChecked)
			{
				PlayerSettings.RememberPassword = true;
				PlayerSettings.PlayerAccount = AccountInput.text;
				PlayerSettings.Password = PasswordInput.text;
			}
			else
			{
				PlayerSettings.RememberPassword = false;
				PlayerSettings.PlayerAccount = string.Empty;
				PlayerSettings.Password = string.Empty;
			}
			
			// Settings are saved on every valid attempt, so unchecking the box clears any stored
			// credentials.
			PlayerSettings.SaveSettings();
			mLoginCounter = 2;
		}
	}

	void RegisterButton_Clicked()
	{
		MenuManager.Instance.SwitchPage("RegistrationPage");
	}
	
	void GuestLoginButton_Clicked()
	{

	}

	void MoreGameButton_Clicked()
	{
		WebViewManager.Instance.OpenUrl("http://m.games.example/moregame/xyforest.html", name, "更多游戏");
	}

	void OfflineModeButton_Clicked()
	{
		MenuManager.Instance.SwitchPage("MainPage");
	}

	private void registerEvent()
	{
		// Lets the registration page fill this page's fields after a successful registration. If
		// that page isn't found, no callback is set.
		MenuPage p = MenuManager.Instance.FindeMenuPage ("RegistrationPage");
		if (null != p) {
			((RegistrationPage)p).onLoginCallBack = onLoginSuccessCallBack;	//注册成功回调函数注册
		}
	}

	private void onLoginSuccessCallBack(string loginName, string loginpassword){
		AccountInput.text = loginName;
		PasswordInput.text = loginpassword;
	}

	void RememberPassword_Changed(bool isChecked)
	{	
		// The first change event works as initialization: it restores the saved fields and
		// checkboxes, then returns without saving.
		if (!bInitialize)
		{
			bInitialize = true;
			PlayerSettings.LoadSettings();

			if (PlayerSettings.RememberPassword)
			{
				AccountInput.text = PlayerSettings.PlayerAccount;
				PasswordInput.text = PlayerSettings.Password;
				// 这样点一下才会显示在UI上
				PasswordInput.selected = true;
				PasswordInput.selected = false;
				RememberPasswordCheckBox.isChecked = true;
			}
			else
			{
				AccountInput.text = string.Empty;
				PasswordInput.text = string.Empty;
				RememberPasswordCheckBox.isChecked = false;
			}
			// 自动登录的设置也恢复
			AutoLoginCheckBox.isChecked = PlayerSettings.AutoLogin;

			return;
		}

		if (isChecked)
		{
			PlayerSettings.RememberPassword = true;
			PlayerSettings.PlayerAccount = AccountInput.text;
			PlayerSettings.Password = PasswordInput.text;
		}
		else
		{
			PlayerSettings.RememberPassword = false;
			PlayerSettings.PlayerAccount = string.Empty;
			PlayerSettings.Password = string.Empty;
		}

		PlayerSettings.SaveSettings();
	}

	void AutoLogin_Changed(bool isChecked)
	{
		PlayerSettings.AutoLogin = isChecked;

		// Auto-login turns remember-password on as well.
		if (PlayerSettings.AutoLogin)
		{
			RememberPasswordCheckBox.isChecked = true;
		}
	}

	void ForgetPwd_Clicked()
	{
		MenuManager.Instance.SwitchPage("FindPwdPage");	
	}

	void SingleMode_Clicked()
	{
		// Marks the game as offline before entering, so no server connection is made.
		GlobalData.Instance.IsOfflineMode = true;
		GlobalData.Instance.EnterGame ();
	}

	private void On_LoginSuccess()
	{

	}

	private void On_ConnectionSuccess(object sender, System.EventArgs args)
	{
		TReqMsgLoginAuth reqLogin = new TReqMsgLoginAuth();
		// mAccount and mPassword are set only by a valid click, so these checks matter only if a
		// connection succeeds without one.
		if (string.IsNullOrEmpty(mAccount))
		{
			NotePanel.gameObject.SetActiveRecursively(true);
			NoteLabel.text = "请输入有效的用户名";
		}
		else if (string.IsNullOrEmpty(mPassword))
		{
			NotePanel.gameObject.SetActiveRecursively(true);
			NoteLabel.text = "请输入您的密码";
		}
		else
		{
			reqLogin.Mode	= LoginMode.ANDROID;
			reqLogin.Account = mAccount;
			reqLogin.Password = mPassword;
			NetworkManager.Instance.SendMessage(reqLogin);
		}
	}
	
	private void On_ConnectionFail(object sender, System.EventArgs args)
	{
		CluesLabel.gameObject.SetActiveRecursively(false);
		NotePanel.gameObject.SetActiveRecursively(true);
		NoteLabel.text = "网络无法连接\n请检查您的网络，\n或者您可以选择单机游戏！";
	}
	
	public override void ProcessMessage(NetMessage message)
	{
		if (message.Command == CMD_ACK_LOGIN_AUTH)
		{
			if (message.IsSuccess)
			{
				// This success reply starts the chain that fetches this user's info.
				TAckMsgLoginGame ack = message as TAckMsgLoginGame;
				TReqMsgGetUserInfo reqUserInfo = new TReqMsgGetUserInfo();
				reqUserInfo.AddUser(ack.UserId);
				NetworkManager.Instance.SendMessage(reqUserInfo);
			}
			else
			{
				CluesLabel.gameObject.SetActiveRecursively(false);
				Debug.Log(string.Format("Errno:{0}", message.Errno));
				NotePanel.gameObject.SetActiveRecursively(true);
				NoteLabel.text = "您输入的用户名或密码有误";
				// Disconnecting on failure means the next click starts over with a fresh Connect.
				NetworkManager.Instance.Disconnect();
			}
		}
		else if (message.Command == CMD_ACK_ROOM_LIST)
		{
			TAckMsgGetRoomList ack = message as TAckMsgGetRoomList;
			// Room types that have no local RoomInfo are skipped, so only matching rooms are
			// updated and marked Available.
			for (int i = 0; i < ack.RoomCount; i++)
			{
				RoomInfo room = GlobalData.Instance.GetRoomInfo((RoomType)ack.Rooms[i].RoomType);
				
				if (room != null)
				{
					room.RoomId = ack.Rooms[i].RoomId;
					room.Rate = ack.Rooms[i].RoomRate;
					room.MinPay = ack.Rooms[i].MinPay;
					room.MaxPay = ack.Rooms[i].MaxPay;
					room.MinGold = ack.Rooms[i].MinGold;
					room.MaxGold = ack.Rooms[i].MaxGold;
					room.PlayerCount = ack.Rooms[i].UserCount;
					room.Available = true;
				}
			}
			
			// 处理完房间信息后，转到主页面
			MenuManager.Instance.SwitchPage("MainPage"); 
		}
		else if (message.Command == CMD_ACK_USER_INFO)
		{
			TAckMsgGetUserInfo ack = message as TAckMsgGetUserInfo;
			PlayerInfo playerInfo 			= GlobalData.Instance.PlayerInfo;
			// Stores the account and password captured at click time along with the id from the
			// server.
			playerInfo.SetUserInfo(ack.UserId, mAccount, mPassword);
			playerInfo.Nickname 			= ack.NickName;
			playerInfo.SetGold(ack.Gold);
			playerInfo.Money 				= ack.Money;
			playerInfo.Reward 				= ack.Reward;
			playerInfo.WinCount 			= ack.WinCount;
			playerInfo.LostCount 			= ack.LostCount;
			playerInfo.TierCount 			= ack.TierCount;
			playerInfo.WinOnce 				= ack.WinOnce;
			
			playerInfo.PendExp				= ack.PendExp;
			playerInfo.LevelExp				= ack.LevelExp;
			playerInfo.Level				= ack.Level;
			
			// Avatar is filled from the Sex value.
			playerInfo.Avatar				= ack.Sex;
			
			playerInfo.Sex					= ack.Sex;
			
			// The first entry of the table's user list gets this account plus the ack's data.
			GameUserInfo user = GlobalData.Instance.TableInfo.Users[0];
			user.Account = mAccount;
			user.CopyFrom(ack);
			
			TReqMsgGetRoomList req = new TReqMsgGetRoomList();
			// Triggers the room list reply that completes the login.
			NetworkManager.Instance.SendMessage(req);
		}
	}

	public override void Enter()
	{
		base.Enter();

		Announcement.Hide();

		// Exit removes these again, so each Enter/Exit pair leaves at most one subscription.
		NetworkManager.Instance.OnConnectionSuccess += On_ConnectionSuccess;
		NetworkManager.Instance.OnConnectionFailed += On_ConnectionFail;

		NotePanel.gameObject.SetActiveRecursively(false);
		CluesLabel.gameObject.SetActiveRecursively(false);

		GlobalData.Instance.Reset(true);
		ExitMessageBox.Reset();
		DetailsPanel.Hide();
		UpdateNote.Hide();

		// The update check runs on the first Enter only, whether or not a new version exists.
		if (!CheckedUpdate)
		{
			if (NetService.Instance.HasNewVersion)
			{
				UpdateNote.Show(NetService.Instance.NewVersion.Description, NetService.Instance.NewVersion.ForceUpdate);
			}

			CheckedUpdate = true;
		}
	}
	
	public override void Exit()
	{
		base.Exit();
		
		NetworkManager.Instance.OnConnectionSuccess -= On_ConnectionSuccess;
		NetworkManager.Instance.OnConnectionFailed -= On_ConnectionFail;
	}

	void OnDestroy()
	{
		// The null check covers a destroy with no NetworkManager instance. Removing a handler that
		// is already gone has no effect.
		if (NetworkManager.Instance != null)
		{
			NetworkManager.Instance.OnConnectionSuccess -= On_ConnectionSuccess;
			NetworkManager.Instance.OnConnectionFailed -= On_ConnectionFail;
		}
	}

	void ClosePromptButton_Clicked()
	{
		NotePanel.gameObject.SetActiveRecursively(false);
	}

	void AnnoucementButton_Clicked()
	{
		// Raised before the request so that the callback can tell this reply from any earlier
		// pending ones.
		mRequestId++;
		Announcement.Show();
		NetService.Instance.GetAnnouncement(GetAnnouncement_Callback, mRequestId);
	}

	void GetAnnouncement_Callback(System.Collections.Generic.List<Announcement.Message> messages, object userData)
	{
		int requestId = (int)userData;
		// Replies to superseded requests and null lists are ignored, which leaves whatever the
		// list already shows.
		if (requestId == mRequestId && messages != null)
		{
			Announcement.Show(messages);
		}
	}

	public void ShowAnnouncementDetails(string content)
	{	
		// The details view replaces the list, and ReturnToAnnouncementList reverses this.
		Announcement.Hide();
		DetailsPanel.Show(content);
	}

	void ReturnToAnnouncementList()
	{
		DetailsPanel.Hide();
		Announcement.Show();
		// The status is refreshed after the list is shown again.
		Announcement.RefreshStatus();
	}
}
