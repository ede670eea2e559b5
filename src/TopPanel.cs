/*
 * Sets the top bar for a room type: a fixed bonus text for each type, plus the room sprite and
 * chip sprite from tables indexed by the type value minus one.
 */
using UnityEngine;

public class TopPanel : MonoBehaviour {
	public UILabel BonusLabel;
	public UISprite RoomTypeSprite;
	public SpriteInfo[] RoomSprites;
	public UISprite ChipTypeSprite;
	public string[] ChipSpriteNames;
	private Vector3 mScaleCache = Vector3.one;
	public void SetRoomType(RoomType room) {
		switch (room) {
			case RoomType.TRAINEE:
				BonusLabel.text = "100000";
				break;
			case RoomType.JUNIOR:
				BonusLabel.text = "200000";
				break;
			case RoomType.MIDLEVEL:
				BonusLabel.text = "500000";
				break;
			case RoomType.SENIOR:
				BonusLabel.text = "1000000";
				break;
		}
		// A room type valued 1 uses RoomSprites[0] and ChipSpriteNames[0].
		int index = (int)room - 1;
		RoomTypeSprite.spriteName = RoomSprites[index].SpriteName;
		RoomTypeSprite.transform.localPosition = RoomSprites[index].Position;
		mScaleCache.x = RoomSprites[index].Size.x;
		mScaleCache.y = RoomSprites[index].Size.y;
		RoomTypeSprite.transform.localScale = mScaleCache;
		ChipTypeSprite.spriteName = ChipSpriteNames[index];
	}
}
