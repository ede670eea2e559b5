/*
 * Maps command ids to creator delegates so that a received id can be turned into a new message
 * object. CreateInstance makes the one shared instance, which is reached through Instance. Each
 * message type's static Register adds its NewMessage under its id, and CreateMessage later calls
 * that delegate. Register calls must therefore come after CreateInstance, and DestroyInstance
 * drops every registration.
 */
using System.Collections.Generic;

using Debug = UnityEngine.Debug;

public class NetMessageFactory
{
    public delegate NetMessage MessageCreatorDelegate();

    Dictionary<ushort, MessageCreatorDelegate> mMessageCreatorMap = new Dictionary<ushort, MessageCreatorDelegate>();

    public NetMessageFactory()
    {
    }

    private static NetMessageFactory sInstance = null;

    public static bool CreateInstance()
    {
        if(sInstance == null)
        {
            sInstance = new NetMessageFactory();
            return true;
        }
        return false;
    }

    public static void DestroyInstance()
    {
        sInstance = null;
    }

    public static NetMessageFactory Instance
    {
        get
        {
            return sInstance;
        }
    }

    /// <summary>
    /// Rejects a null creator or an id that is already mapped, logs an error and returns false; the
    /// first registration of an id stays in place.
    /// </summary>
    public bool RegisterMessageType(ushort type, MessageCreatorDelegate creator)
    {
        bool ret = false;
        MessageCreatorDelegate tmpCreator = null;

        if (creator != null && !mMessageCreatorMap.TryGetValue(type, out tmpCreator))
        {
            mMessageCreatorMap.Add(type, creator);

            ret = true;
        }
        else
        {
            Debug.LogError(string.Format("Failed to register message type:{0} - {1}", type, creator));
        }
        return ret;
    }

    /// <summary>
    /// Returns null for an id that has no registered creator.
    /// </summary>
    public NetMessage CreateMessage(ushort type)
    {
        NetMessage msg = null;
        MessageCreatorDelegate creator = null;

        if(mMessageCreatorMap.TryGetValue(type, out creator))
        {
            msg = creator();
        }

        return msg;
    }
}
