/*
 * Opens the reward web view for the current player, passing this object's name. OnQuitRewardView
 * forwards to a set method on Target via SendMessage.
 */
using UnityEngine;

public class RewardView : MonoBehaviour
{
    public GameObject Target;
    public string CloseFunctionName;

    public void Show()
    {
        WebViewManager.Instance.OpenRewardView(
             "http://m.rewardmall.example/mobilemall/default/index?uid=%1$d&time=%2$d&token=%3$s",
             "http://m.rewardmall.example/mobilemall/order/list?uid=%1$d&time=%2$d&token=%3$s",
             "http://m.rewardmall.example/mobilemall/order/list?",
             (int)GlobalData.Instance.PlayerInfo.UserId, gameObject.name);
    }

    void OnQuitRewardView()
    {
        // Does nothing unless both Target and a method name are set.
        if (Target != null && !System.String.IsNullOrEmpty(CloseFunctionName))
        {
            Target.SendMessage(CloseFunctionName);
        }
    }
}
