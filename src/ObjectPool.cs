/// <summary>
/// Reuses objects of type T. Allocate takes the most recently freed object (last in, first out), or
/// calls the creator delegate when none are free. Free adds to the free list without checking, so
/// an object freed twice can be handed out twice. Objects that are handed out are not tracked.
/// IterateFree and CleanAll only visit free objects, and CleanAll passes each one to the cleaner
/// before it empties the list.
/// </summary>
public class ObjectPool<T>
{
    public delegate T CreatorDelegate();
    public delegate void IterateDelegate(T obj);

    private BetterList<T> mFreeList = new BetterList<T>();
    private CreatorDelegate mCreator = null;

    public ObjectPool(CreatorDelegate creator)
    {
        mCreator = creator;
    }

    public T Allocate()
    {
        T result = default(T);

        if (mFreeList.size > 0)
        {
            result = mFreeList[mFreeList.size - 1];
            mFreeList.RemoveAt(mFreeList.size - 1);
        }
        else
        {
            result = mCreator();
        }

        return result;
    }

    public void Free(T obj)
    {
        mFreeList.Add(obj);
    }

    public void IterateFree(IterateDelegate callback)
    {
        if (callback != null)
        {
            for (int i = 0; i < mFreeList.size; ++i)
            {
                callback(mFreeList[i]);
            }
        }
    }

    public void CleanAll(IterateDelegate cleaner)
    {
        if (cleaner != null)
        {
            for (int i = 0; i < mFreeList.size; ++i)
            {
                cleaner(mFreeList[i]);
            }
        }

        mFreeList.Clear();
    }
}
