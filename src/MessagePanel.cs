/*
 * Shows a scrolling list of messages built from pooled item objects. Refresh returns every listed
 * item to the pool, then allocates one item per message and stacks each item below the last,
 * starting at StartPosition. It shows the NoMessages object when there is nothing to list. Show
 * hides pool items that are not in use, and RefreshStatus asks each listed item to update itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagePanel : MonoBehaviour {
    public GameObject ItemTemplate;
    public UIDraggablePanel ScrollView;
    public Transform ItemRoot;
    /// <summary>
    /// Vertical distance between stacked items, in local units.
    /// </summary>
    public int ItemInterval = 221;
    public MainPage MainPage;
    public GameObject NoMessages;
    public Vector2 StartPosition;
    private ObjectPool<MessageItem> mItemPool;
    private List<MessageItem> mItemList = new List<MessageItem>();


    void Awake ()
    {
        // The pool must exist before Refresh or Show run, so it is built in Awake with
        // MessageItemCreator as its factory.
        mItemPool = new ObjectPool<MessageItem>(MessageItemCreator);
    }

	MessageItem MessageItemCreator () 
    {
        GameObject obj = Instantiate(ItemTemplate) as GameObject;
        if ( obj != null )
        {
            obj.transform.parent = ItemRoot;
            obj.transform.localScale = new Vector3(1,1,1);
        }
        MessageItem item = obj.GetComponent<MessageItem>();
        if ( item == null )
        {
            // If the template has no MessageItem, the new instance is destroyed and null is
            // returned.
            DestroyObject(obj);
        }
        return item;
	}
	
    MessageItem AppendNewItem()
    {
        MessageItem item = mItemPool.Allocate();
        if ( item==null )
        {
            DestroyObject(item.gameObject);
        }
        else
        {
            // The offset uses the count before this item is added. For example, with
            // StartPosition.y 0 and an interval of 221, the third item (Count 2) sits at y -442.
            item.gameObject.transform.localPosition = new Vector3(StartPosition.x, StartPosition.y - ItemInterval * mItemList.Count, -1.0f);
            item.gameObject.SetActiveRecursively(true);
            mItemList.Add(item);
        }
        return item;
    }

    public void Refresh(List<Message> messages)
    {
        ScrollView.ResetPosition();
        for (int i = 0; i < mItemList.Count; ++i)
        {
            mItemList[i].gameObject.SetActiveRecursively(false);
            mItemPool.Free(mItemList[i]);
        }
        mItemList.Clear();


        // This is true for a null or empty list, so the placeholder appears only when no items
        // will be built.
        NoMessages.SetActiveRecursively(messages == null || (messages.Count > 0 ? false : true));

        if(messages != null)
        {
            MessageItem item = null;
            for (int i = 0; i < messages.Count; ++i)
            {
                item = AppendNewItem();
                item.mainpage = MainPage;
                item.SetData(messages[i]);
            }
        }
    }


    void CloseButton_Clicked()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
        NoMessages.SetActiveRecursively(mItemList.Count <= 0 ? true : false);

        // Activating the panel recursively also re-enables freed items that Refresh had turned
        // off, so they are hidden again here.
        mItemPool.IterateFree(this.HideFreeItem);
    }

    void HideFreeItem(MessageItem item)
    {
        item.gameObject.SetActiveRecursively(false);
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void RefreshStatus()
    {
        for (int i = 0; i < mItemList.Count; ++i)
        {
            mItemList[i].Refresh();
        }
    }
}
