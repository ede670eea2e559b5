/*
 * Lays out a vertical list of announcement items under ItemRoot, reusing item objects through a
 * pool set up in Awake. Show with messages first deactivates every current item and returns it to
 * the pool, then takes one item per message and stacks each ItemInterval units below the one
 * before. RefreshStatus passes the call on to each listed item, and the parameterless Show only
 * reactivates the panel with the items it already has.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnnouncementPanel : MonoBehaviour {
    public GameObject ItemTemplate;
    public Transform ItemRoot;
    public LoginPage Parent;
    public Vector2 StartPosition;
    public int ItemInterval = 221;
    private ObjectPool<AnnouncementItem> mItemPool;
    private List<AnnouncementItem> mItemList = new List<AnnouncementItem>();

    public AnnouncementPanel() {
    }

    private void Awake() {
        // Awake must run before Show(messages), because both taking and returning items go through
        // this pool.
        mItemPool = new ObjectPool<AnnouncementItem>(AnnouncementItemCreator);
    }

    private AnnouncementItem AnnouncementItemCreator() {
        GameObject obj = Object.Instantiate(ItemTemplate) as GameObject;
        if (obj != null) {
            obj.transform.parent = ItemRoot;
            // Setting the parent keeps world scale, so the local scale is reset to keep items at
            // the template's size under ItemRoot.
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        AnnouncementItem item = obj.GetComponent<AnnouncementItem>();
        if (item == null) {
            Object.DestroyObject(obj);
        }
        return item;
    }

    private AnnouncementItem AppendNewItem() {
        AnnouncementItem item = mItemPool.Allocate();
        if (item == null) {
            Object.DestroyObject(item.gameObject);
        } else {
            // The offset uses the count before this item is added: with the default interval, the
            // third item (Count 2) sits at StartPosition.y - 442.
            item.gameObject.transform.localPosition = new Vector3(StartPosition.x, StartPosition.y - ItemInterval * mItemList.Count, 0f);
            item.gameObject.SetActiveRecursively(true);
            item.Page = Parent;
            mItemList.Add(item);
        }
        return item;
    }

    public void Show(List<Announcement.Message> messages) {
        gameObject.SetActiveRecursively(true);
        for (int i = 0; i < mItemList.Count; i++) {
            mItemList[i].gameObject.SetActiveRecursively(false);
            mItemPool.Free(mItemList[i]);
        }
        mItemList.Clear();
        for (int i = 0; i < messages.Count; i++) {
            AnnouncementItem item = AppendNewItem();
            item.SetData(messages[i]);
        }
    }

    public void Show() {
        gameObject.SetActiveRecursively(true);
    }

    public void RefreshStatus() {
        for (int i = 0; i < mItemList.Count; i++) {
            mItemList[i].Refresh();
        }
    }

    private void CloseButton_Clicked() {
        Hide();
    }

    public void Hide() {
        gameObject.SetActiveRecursively(false);
    }
}
