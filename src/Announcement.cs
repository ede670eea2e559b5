/*
 * Keeps a static list of announcements rebuilt from a JSON reply. Each message holds an id, title,
 * date and content, plus a read flag that exists only in memory.
 */
using System.Collections.Generic;

using UnityEngine;


public class Announcement
{
    private static List<Message> sMessageList = new List<Message>();
    /// <summary>
    /// Returns the live list, so callers holding it see later rebuilds.
    /// </summary>
    public static List<Message> Messages { get { return sMessageList; } }

    /// <summary>
    /// Null data leaves the list untouched. Any other data clears it first, so a reply without
    /// "lists" leaves it empty. Title and content are URL-unescaped, while id and date are kept
    /// raw. Every rebuilt message starts unread.
    /// </summary>
    public static void UpdateMessages(JSONObject data)
    {
        if (data != null)
        {
            sMessageList.Clear();
            JSONObject lists = data["lists"];
            if (lists != null)
            {
                for (int i = 0; i < lists.list.Count; ++i)
                {
                    JSONObject item = lists[i];
                    sMessageList.Add(new Message(item["aid"].str, WWW.UnEscapeURL(item["title"].str), item["created"].str, WWW.UnEscapeURL(item["content"].str)));
                }
            }
        }
    }

    public class Message
    {
        private bool mIsRead = false;
        private string mID = string.Empty;
        private string mTitle = string.Empty;
        private string mDate = string.Empty;
        private string mContent = string.Empty;

        public Message(string id, string title, string date, string content)
        {
            mID = id;
            mTitle = title;
            mDate = date;
            mContent = content;
        }

        public string ID { get { return mID; } }
        public string Title { get { return mTitle; } }
        public string Content { get { return mContent; } }
        public string Date { get { return mDate; } }
        public bool IsRead { get { return mIsRead; } }

        public void MarkAsRead()
        {
            mIsRead = true;
        }
    }
}
