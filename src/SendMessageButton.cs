/*
 * On click, when online and Message is a valid index into CHAT_MOTION_TEXT, sends that chat motion
 * with target user id 0 and shows it locally as the player's own message.
 */
using UnityEngine;

public class SendMessageButton : MonoBehaviour {
	public int Message;

	private void OnClick() {
		if (!GlobalData.Instance.IsOfflineMode && (Message >= 0 && Message < GameConstants.CHAT_MOTION_TEXT.Length)) {
			TReqMsgChatMotion msgChatMotion = new TReqMsgChatMotion();
			msgChatMotion.uToUserId = 0;
			msgChatMotion.uMotionId = (uint)Message;
			NetworkManager.Instance.SendMessage(msgChatMotion);

			// Display myself
			HUD.Instance.ChatMessagePanel.SetActiveRecursively(false);
			HUD.Instance.ShowChatMessage(GlobalData.Instance.Self.UserId, GameConstants.CHAT_MOTION_TEXT[Message], Message);
		}
	}
}
