/*
 * Shows a player profile popup and keeps its gold and win/lost/tier labels current while open.
 * Show(userId) looks the player up in the table, fills the labels, and keeps the live table object
 * in mLastUser plus a copy in mLastData. Update compares the two each frame, rewrites changed
 * labels, refreshes the copy, and hides the panel once the player leaves the table.
 * ShowbyPlayerInfo fills the same labels but clears mLastUser, so nothing is tracked afterwards.
 */
using UnityEngine;

public class PlayerInfoPanel : MonoBehaviour {
	public UILabel	NameLabel;
	public UILabel	LevelLabel;
	public UILabel  GoldLabel;
	public UILabel  RewardLabel;
	public UILabel	StatisticsLabel;
	public UILabel	MaxSingleLabel;
	public UISprite	IconSprite;
	
	private GameUserInfo mLastUser;
	/// <summary>
	/// Snapshot of the last displayed values, compared with mLastUser each frame.
	/// </summary>
	private GameUserInfo mLastData = new GameUserInfo();

	
	private void CloseButton_Clicked()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public void ShowbyPlayerInfo(PlayerInfo userInfo)
	{
		if(userInfo != null)
		{
			NameLabel.text         = userInfo.Nickname;
			LevelLabel.text        = userInfo.Level.ToString();
			GoldLabel.text         = userInfo.Gold.ToString();
			RewardLabel.text       = userInfo.Reward.ToString();
			StatisticsLabel.text   = string.Format("{0}胜{1}负{2}平", 
				userInfo.WinCount, userInfo.LostCount, userInfo.TierCount);
			MaxSingleLabel.text    = userInfo.WinOnce.ToString();
			gameObject.SetActiveRecursively(true);
			
			// The avatar id is reduced modulo 2, so only 0 or 1 reaches the lookup. Unlike Show,
			// an empty result is assigned without a check.
			IconSprite.spriteName  = AvatarManager.Instance.GetBigAvatarById(
				(byte)(userInfo.Avatar % 2));
				
			mLastUser = null;
		}	
	}
	
	public void Show(uint userId)
	{
		GameUserInfo userInfo  = GlobalData.Instance.TableInfo.GetUserById(userId);
		if(userInfo != null)
		{
			NameLabel.text         = userInfo.Nickname;
			LevelLabel.text        = userInfo.Level.ToString();
			GoldLabel.text         = userInfo.Gold.ToString();
			RewardLabel.text       = userInfo.Reward.ToString();
			StatisticsLabel.text   = string.Format("{0}胜{1}负{2}平", 
				userInfo.WinCount, userInfo.LostCount, userInfo.TierCount);
			MaxSingleLabel.text    = userInfo.WinOnce.ToString();
			gameObject.SetActiveRecursively(true);
			
			string avatarName      = AvatarManager.Instance.GetBigAvatarById(
				(byte)(userInfo.Avatar % 2));
			if(!string.IsNullOrEmpty(avatarName) )
				IconSprite.spriteName  = avatarName;
			
			mLastUser              = userInfo;
			mLastData.CopyFrom(userInfo);
		}
	}
	
	void Update()
	{
		if(mLastUser != null)
		{
			bool isSet = false;
			if(mLastData.WinCount != mLastUser.WinCount ||
				mLastData.LostCount != mLastUser.LostCount ||
				mLastData.TierCount != mLastUser.TierCount)
			{
				StatisticsLabel.text = string.Format("{0}胜{1}负{2}平", 
					mLastUser.WinCount, mLastUser.LostCount, mLastUser.TierCount);
				isSet = true;
			}
			
			if(mLastData.Gold != mLastUser.Gold)
			{
				GoldLabel.text = mLastUser.Gold.ToString();
				isSet = true;
			}
			
			// The snapshot is refreshed only after a label changed, so later frames compare
			// against what is displayed.
			if(isSet)
			{
				mLastData.CopyFrom(mLastUser);
			}
			
			if(GlobalData.Instance.TableInfo.GetUserById(mLastData.UserId) == null)
			{
				mLastUser = null;
				Hide();
			}
		}
	}
}
