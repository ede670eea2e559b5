/*
 * When the confirm button is clicked, shows the password-setting panel, hides the account and
 * prompt panels, and then deactivates this object.
 */
using UnityEngine;

public class MessageFindPage : MonoBehaviour {

    public UIPanel GamemAccountPage;

    public UIPanel PromptBoxPage;

    public UIPanel SettingPwdPage;

    // Use this for initialization
    void Start()
    {}

    // Update is called once per frame
    void Update()
    {}


    #region OnCallback

    void ConfirmButton_Clicked()
    {
        SettingPwdPage.gameObject.SetActiveRecursively(true);
        GamemAccountPage.gameObject.SetActiveRecursively(false);
        PromptBoxPage.gameObject.SetActiveRecursively(false);
        gameObject.SetActiveRecursively(false);
    }

    #endregion
}
