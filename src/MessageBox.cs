using UnityEngine;

/// <summary>
/// 消息提示窗
/// </summary>
public class MessageBox : MonoBehaviour {

    /// <summary>
    /// 消息提示结果
    /// </summary>
    public enum Result
    {
        OK,
        CANCEL
    }

    /// <summary>
    /// 关闭窗口后的回调
    /// </summary>
    /// <param name="result"></param>
    public delegate void CloseCallback(Result result);

    /// <summary>
    /// 消息内容标签
    /// </summary>
    public UILabel ContentLabel;

    /// <summary>
    /// 回调句柄
    /// </summary>
    private CloseCallback mCallback;

    /// <summary>
    /// 显示窗口
    /// </summary>
    /// <param name="content">内容</param>
    public void Show(string content)
    {
        Show(content, null);
    }

    /// <summary>
    /// 显示窗口
    /// </summary>
    /// <param name="content">内容</param>
    /// <param name="callback">回调</param>
    public void Show(string content, CloseCallback callback)
    {
        ContentLabel.text = content;
        gameObject.SetActiveRecursively(true);

        // A second Show before the window closes replaces the earlier callback, so only the latest
        // caller is told.
        mCallback = callback;
    }

    /// <summary>
    /// 单击“确定”
    /// </summary>
    private void On_OKClicked()
    {
        // The window is hidden before the callback runs, so a callback that calls Show again
        // leaves the new window open.
        gameObject.SetActiveRecursively(false);

        if (mCallback != null)
        {
            mCallback(Result.OK);
        }
    }

    /// <summary>
    /// 单击“取消”
    /// </summary>
    private void On_CancelClicked()
    {
        gameObject.SetActiveRecursively(false);

        if (mCallback != null)
        {
            mCallback(Result.CANCEL);
        }
    }

    /// <summary>
    /// 重置窗口状态
    /// </summary>
    public void Reset()
    {
        // Hides without calling the callback. The stored callback remains until the next Show.
        gameObject.SetActiveRecursively(false);
    }
}
