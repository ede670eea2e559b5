/*
 * Shared body for the user-data requests. Callers queue ids with AddUser, and Save writes the
 * count as a 4-byte value followed by each id as 4 bytes, in the order they were added.
 */
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 业务消息定义:获取用户数据基类
/// </summary>
public abstract class TReqMsgGetUserInfoBase : NetMessage
{
    List<uint> mUsers = new List<uint>();

    protected TReqMsgGetUserInfoBase()
		: base()
    {
    }
    
    public override void Save(BinaryWriter writer)
    {
        base.Save(writer);

        writer.Write((uint)mUsers.Count);
        for (int i = 0; i < mUsers.Count; i++)
        {
            writer.Write(mUsers[i]);
        }
    }

    /// <summary>
    /// Duplicate ids are kept and written more than once.
    /// </summary>
    public void AddUser(uint id)
    {
        mUsers.Add(id);
    }
}
