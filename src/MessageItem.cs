/*
 * Draws one inbox row. Title and date are grey when the message is read and black when it is
 * unread. A click passes the message to the main page for its detail view.
 */
using UnityEngine;

public class MessageItem : MonoBehaviour {

    public UILabel TitleLabel;

    public UILabel DateLabel;

    public Color ReadColor = Color.gray;

    public Color UnreadColor = Color.black;

    public MainPage mainpage;

    private Message mMessage;

    public void SetData(Message message)
    {
        mMessage = message;

        TitleLabel.text = mMessage.Title;
        DateLabel.text = mMessage.Date;
        if (message.IsRead)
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

    public void Refresh()
    {
        // Reads IsRead again, so after MarkAsRead the colours can be updated without calling
        // SetData. SetData must have run first.
        if (mMessage.IsRead)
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


    public void On_ItemClicked()
    {
        mainpage.ShowDetailInfo(mMessage);
    }
}
