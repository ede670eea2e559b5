/*
 * Close and Escape both return to LoginPage. The download button opens a fixed web page in the
 * device's browser.
 */
using UnityEngine;

public class MoreGamePage : MenuPage
{
	void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("LoginPage");
    }
	
	/// <summary>
	/// Processes the escape key.
	/// </summary>
	public override void ProcessEscapeKey()
	{
		CloseButton_Clicked();
	}

    void GameDownLoad_Clicked()
    {
        Application.OpenURL("http://m.games.example/moregame/xyforest.html");
    }
}
