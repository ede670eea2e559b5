/*
 * Collects account, nickname and password from four inputs, validates them locally, then passes
 * them to NetService.RegisterAccount and reacts in RegisterCallback. The clue panel is switched on
 * when registration starts. It is hidden again on every validation failure and on either callback
 * outcome, and a MessageBox takes its place. Enter must run before each visit because it clears
 * the inputs and the cached credentials that onLoginCallBack receives on success.
 */
using UnityEngine;
using System;

public class RegistrationPage : MenuPage
{
    public UIInput AccountInput;
    public UIInput NickNameInput;
    public UIInput PasswordInput;
    public UIInput ConfirmedPasswordInput;
    public MessageBox MessageBox;

    private string mAccount;
    private string mPassword;
    private string mNickname;

    public UIPanel mCluesLabel;

    /// <summary>
    /// Invoked with account and password right after a successful registration, before the user
    /// dismisses the success box; it may be left null.
    /// </summary>
    public Action<string, string> onLoginCallBack;

    private void CloseButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("LoginPage");
    }

    /// <summary>
    /// Escape is ignored while the message box is visible, so a pending message cannot be skipped.
    /// </summary>
    public override void ProcessEscapeKey()
    {
        if (!MessageBox.gameObject.activeSelf)
        {
            CloseButton_Clicked();
        }
    }

    private void BackButton_Clicked()
    {
        MenuManager.Instance.SwitchPage("LoginPage");
    }

    /// <summary>
    /// Checks run in the order account, nickname, password, confirmation, and stop at the first
    /// failure. The first three only test for empty text; the last also requires an exact match
    /// with the password.
    /// </summary>
    private void RegisterButton_Clicked()
    {
        mCluesLabel.gameObject.SetActiveRecursively(true);
        if (string.IsNullOrEmpty(AccountInput.text))
        {
            mCluesLabel.gameObject.SetActiveRecursively(false);
            MessageBox.Show("游戏账号长度须为\n5-20位字母或者数字，\n并且以字母开头。");
            return;
        }

        if (string.IsNullOrEmpty(NickNameInput.text))
        {
            mCluesLabel.gameObject.SetActiveRecursively(false);
            MessageBox.Show("游戏昵称长度须为\n5-20位中文、字母或数字，\n不能与帐号相同。");
            return;
        }

        if (string.IsNullOrEmpty(PasswordInput.text))
        {

            mCluesLabel.gameObject.SetActiveRecursively(false);
            MessageBox.Show("游戏密码长度须为\n6-16位字母、数字或者特殊符号。");
            return;
        }

        if (string.IsNullOrEmpty(ConfirmedPasswordInput.text) ||
            string.Compare(PasswordInput.text, ConfirmedPasswordInput.text) != 0)
        {
            mCluesLabel.gameObject.SetActiveRecursively(false);
            MessageBox.Show("两次输入密码不一致。");
            return;
        }

        // Values are cached here because RegisterCallback runs later and needs them.
        mAccount = AccountInput.text;
        mPassword = PasswordInput.text;
        mNickname = NickNameInput.text;
        Debug.Log(string.Format("Try to register:{0} - {1}",
            mAccount, mNickname));

        NetService.Instance.RegisterAccount(mAccount, mPassword, mNickname, RegisterCallback);
    }

    private void RegisterCallback(string errorMessage)
    {
        Debug.Log("Register returns:" + errorMessage);
        // A null or empty message means success; any other text is shown as the error.
        if (string.IsNullOrEmpty(errorMessage))
        {
            mCluesLabel.gameObject.SetActiveRecursively(false);
            MessageBox.Show("注册成功!",
                RegisterSuccess_OK
            );

            if (onLoginCallBack != null)
            {
                onLoginCallBack(mAccount, mPassword);
            }
        }
        else
        {
            mCluesLabel.gameObject.SetActiveRecursively(false);
            MessageBox.Show(errorMessage);
        }
    }

    /// <summary>
    /// Reached when the success box is closed, whatever result it reports.
    /// </summary>
    private void RegisterSuccess_OK(MessageBox.Result result)
    {
        MenuManager.Instance.SwitchPage("LoginPage");
    }

    public override void Enter()
    {
        // Clears every input and cached credential so a previous attempt never carries into a new
        // one.
        base.Enter();
        MessageBox.Reset();
        mCluesLabel.gameObject.SetActiveRecursively(false);
        AccountInput.text = string.Empty;
        NickNameInput.text = string.Empty;
        PasswordInput.text = string.Empty;
        ConfirmedPasswordInput.text = string.Empty;
        mAccount = string.Empty;
        mPassword = string.Empty;
        mNickname = string.Empty;
    }
}
