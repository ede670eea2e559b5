/*
 * One entry in the player list. SetPlayerInfo fills the name and small avatar and remembers the
 * user id, which a click passes to HUD.ShowPlayerInfo. Chat text is delegated to MessageItem,
 * which is hidden at Start.
 */
using UnityEngine;

public class PlayerItem : MonoBehaviour {
	public UILabel		NameLabel;
	public UISprite		IconSprite;
	
	public ChatMessageItem MessageItem;
	
	private uint		mPlayerId;	
	
	// Use this for initialization
	void Start () {
		HideMessage();
	}
	
	public void SetPlayerInfo(GameUserInfo user)
	{
		if(NameLabel.text.CompareTo(user.Nickname) != 0)
		{
			NameLabel.text  = user.Nickname;
		}
	
		// Only ids 0 or 1 reach the lookup because of the modulo.
		IconSprite.spriteName = AvatarManager.Instance.GetSmallAvatarById(
			(byte)(user.Avatar % 2));
		
		mPlayerId = user.UserId;
	}
	
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	
	void On_ItemClicked()
	{
		HUD.Instance.ShowPlayerInfo(mPlayerId);
	}
	
	public void ShowMessage(string text)
	{
		MessageItem.ShowMessage(text);
	}
	
	public void HideMessage()
	{
		MessageItem.HideMessage();
	}
}
