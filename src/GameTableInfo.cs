/*
 * Keeps the six seats of one table, with index 0 kept for the local player. Reset may keep that
 * entry, AddUser places other users only in seats 1 to 5, and RemoveUser never touches seat 0.
 * Lookups by chair or by id scan the seats in order and return the first match or null.
 */
using System;

/// <summary>
/// 牌桌信息
/// </summary>
public class GameTableInfo
{
	public int TableId;

	public RoomType Type;

	public ushort RoomId;

	public GameUserInfo[] Users = new GameUserInfo[GameConstants.MAX_USER_PER_TABLE] {
		new GameUserInfo(), new GameUserInfo(), new GameUserInfo(),
		new GameUserInfo(), new GameUserInfo(), new GameUserInfo()};

	public GameTableInfo()
	{
	}

	public void Reset(bool clearSelf)
	{
		for (int i = 0; i < GameConstants.MAX_USER_PER_TABLE; i++)
		{
			if (i == 0 && !clearSelf)
				continue;
			
			Users[i].Reset();
		}

		TableId = 0;
		RoomId = 0;
		Type = RoomType.INVALID;
	}
	
	public GameUserInfo AddUser(ushort chairId, uint userId)
	{
		GameUserInfo user = null;
		// The local player only has their chair updated and never moves out of index 0.
		if (userId == Users[0].UserId)
		{
			user = Users[0];			
			user.ChairId = chairId;
		}
		else
		{
			for (int i = 1; i < GameConstants.MAX_USER_PER_TABLE; i++)
			{
				// A player already seated keeps their slot and only takes the new chair.
				if (Users[i].UserId == userId || (Users[i].IsEmpty && GetUserById(userId) == null))
				{
					user = Users[i];
					user.UserId = userId;
					user.ChairId = chairId;
					break;
				}
				else if (Users[i].ChairId == chairId && Users[i].UserId != userId)
				{
					break;
				}
			}
		}

		return user;
	}
	
	public void RemoveUser(uint userId)
	{
		for (int i = 1; i < GameConstants.MAX_USER_PER_TABLE; i++)
		{
			// Starts at 1, so the local player is never removed this way.
			if (!Users[i].IsEmpty && Users[i].UserId == userId)
			{
				Users[i].Reset();
				break;
			}
		}
	}
	
	public GameUserInfo GetUserAt(int chairId)
	{
		GameUserInfo user = null;
		for (int i = 0; i < GameConstants.MAX_USER_PER_TABLE; i++)
		{
			// Empty seats are skipped, so a cleared seat's stale chair id never matches.
			if (!Users[i].IsEmpty && Users[i].ChairId == chairId)
			{
				user = Users[i];
				break;
			}
		}
		
		return user;
	}
	
	public GameUserInfo GetUserById(uint userId)
	{
		GameUserInfo user = null;
		for (int i = 0; i < GameConstants.MAX_USER_PER_TABLE; i++)
		{
			if (Users[i].UserId == userId)
			{
				user = Users[i];
				break;
			}
		}
		
		return user;
	}
	
	/// <summary>
	/// Counts non-empty seats, including the local player at index 0.
	/// </summary>
	public int GetUserCount()
	{
		int count = 0;
		for (int i = 0; i < GameConstants.MAX_USER_PER_TABLE; i++)
		{
			if (!Users[i].IsEmpty)
				count++;
		}
		
		return count;
	}
}
