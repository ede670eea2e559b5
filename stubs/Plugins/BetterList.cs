// Stand-in for NGUI 2.x BetterList<T>, for this project's callers.
using System.Collections.Generic;

public class BetterList<T>
{
    private readonly List<T> mItems = new List<T>();

    public int size
    {
        get { return mItems.Count; }
    }

    public T this[int i]
    {
        get { return mItems[i]; }
        set { mItems[i] = value; }
    }

    public void Add(T item)
    {
        mItems.Add(item);
    }

    public void RemoveAt(int index)
    {
        // An index outside the list throws here, while NGUI's BetterList.RemoveAt ignores it.
        mItems.RemoveAt(index);
    }

    public void Clear()
    {
        mItems.Clear();
    }
}
