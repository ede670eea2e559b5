/*
 * Store screen that opens an in-app web page for buying gold and toggles a prompt panel for the
 * gift option. Enter hides the prompt on each visit, and Escape returns to MainPage only while the
 * prompt is hidden.
 */
using UnityEngine;

public class StorePage : MenuPage
{
    public UIPanel PromptBoxPage;

    public override void Enter()
    {
        PromptBoxPage.gameObject.SetActiveRecursively(false);
    }

    private void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("MainPage");
    }

    private void BuyGoldButton_Clicked()
    {
        // Player id and account go into the query string; the title is passed to the web view.
        WebViewManager.Instance.OpenUrl(string.Format("http://m.pay.example/mobilepay/default/index?uid={0}&username={1}&pay_channel=3",GlobalData.Instance.PlayerInfo.UserId, GlobalData.Instance.PlayerInfo.Account), gameObject.name,"游戏商城");
    }

    private void BestowGoldButton_Clicked()
    {
        PromptBoxPage.gameObject.SetActiveRecursively(true);
    }

    private void ConfiremPromptBox_Clicked()
    {
        PromptBoxPage.gameObject.SetActiveRecursively(false);
    }

    public override void ProcessEscapeKey()
    {
        if (!PromptBoxPage.gameObject.activeSelf)
        {
            CloseButton_Clicked();
        }
    }
}
