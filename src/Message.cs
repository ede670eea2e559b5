/*
 * Stores an inbox message whose fields are fixed at construction, except for the read flag. A
 * static list holds the current set of messages. UpdateMessages replaces that list, and
 * HasNewMessage checks it for unread entries.
 */
using System.Collections.Generic;

/// <summary>
/// 消息类型
/// </summary>
public class Message
{
    public Message(uint id, string title, string content, string type, string date, bool isRead)
    {
        mDate = date;
        mContent = content;
        mId = id;
        mTitle = title;
        mType = type;
        mIsRead = isRead;
    }

    /// <summary>
    /// 消息内容
    /// </summary>
    public string Content
    {
        get { return mContent; }
    }

    /// <summary>
    /// 发送日期
    /// </summary>
    public string Date
    {
        get { return mDate; }
    }

    /// <summary>
    /// 消息唯一Id
    /// </summary>
    public uint Id
    {
        get { return mId; }
    }

    /// <summary>
    /// 消息标题
    /// </summary>
    public string Title
    {
        get { return mTitle; }
    }

    /// <summary>
    /// 消息类型
    /// </summary>
    public string Type
    {
        get { return mType; }
    }

    public bool IsRead
    {
        get { return mIsRead; }
    }

    public void MarkAsRead()
    {
        mIsRead = true;
    }

    /// <summary>
    /// 更新消息列表
    /// </summary>
    /// <param name="messages"></param>
    public static void UpdateMessages(List<Message> messages)
    {
        // The list is cleared before the copy, so a null argument leaves it empty. Only references
        // are added, so calling MarkAsRead on one of the passed messages changes the result of
        // HasNewMessage.
        sMessageList.Clear();
        if (messages != null)
        {
            for (int i = 0; i < messages.Count; i++)
            {
                sMessageList.Add(messages[i]);
            }
        }
    }

    /// <summary>
    /// 是否有新消息
    /// </summary>
    public static bool HasNewMessage
    {
        get
        {
            bool result = false;
            // The loop stops at the first unread message. An empty list returns false.
            for (int i = 0; i < sMessageList.Count; i++)
            {
                if (!sMessageList[i].IsRead)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
    }

    private string mContent = string.Empty;
    private string mDate = string.Empty;
    private uint mId;
    private bool mIsRead;
    private string mTitle = string.Empty;
    private string mType = string.Empty;
    /// <summary>
    /// One list is shared by every Message and starts out empty.
    /// </summary>
    private static List<Message> sMessageList = new List<Message>();
}
