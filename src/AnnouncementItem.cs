/*
 * Shows one announcement's title and date in a list row, tinted by read state. A click hands the
 * content to the login page and marks the message read, and Refresh applies the tint again
 * afterwards.
 */
using UnityEngine;

/// <summary>
/// 代表一条公告的控件，由<see cref="AnnouncementPanel"/>生成。
/// </summary>
public class AnnouncementItem : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel DateLabel;

    /// <summary>
    /// 未读的公告标题文字颜色。
    /// </summary>
    public Color UnreadColor = Color.black;
    
    /// <summary>
    /// 已读的公告标题文字颜色。
    /// </summary>
    public Color ReadColor = Color.gray;
    
    public LoginPage Page;

    /// <summary>
    /// 当前控件的数据。
    /// </summary>
    private Announcement.Message mData;
    
    /// <summary>
    /// 由公告列表调用，用于设置控件的内容。
    /// </summary>
    /// <param name="data">公告</param>
    public void SetData(Announcement.Message data)
    {
        // Kept for the click handler and Refresh, which both read it without a null check, so
        // SetData must run before either.
        mData = data;

        TitleLabel.text = data.Title;
        DateLabel.text = data.Date;
        
        if (data.IsRead)
        {
            TitleLabel.color = ReadColor;
            DateLabel.color = ReadColor;
        }
        else
        {
            TitleLabel.color = UnreadColor;
            DateLabel.color = UnreadColor;
        }
    }

    /// <summary>
    /// 当控件被点击时调用。
    /// </summary>
    void On_ItemClicked()
    {
        Page.ShowAnnouncementDetails(mData.Content);
        
        // Marking as read does not recolor the labels; they keep the unread tint until Refresh is
        // called.
        mData.MarkAsRead();
    }
    
    public void Refresh()
    {
        if (mData.IsRead)
        {
            TitleLabel.color = ReadColor;
            DateLabel.color = ReadColor;
        }
        else
        {
            TitleLabel.color = UnreadColor;
            DateLabel.color = UnreadColor;
        }    
    }
}
