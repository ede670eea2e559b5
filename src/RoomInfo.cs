using System;

/// <summary>
/// 房间信息
/// </summary>
public class RoomInfo
{
    #region RoomInfo - 公开成员区
	public ushort RoomId;

	public RoomType Type; // Main Indicator
	
	/// <summary>
	/// A stake of MinPay or MaxPay is multiplied by this rate. In GamePlay a MaxPay of 200 at rate
	/// 20 caps a slot at 4000.
	/// </summary>
	public ushort Rate = 1; // Rate multiplied by pay to get total bet

	public uint MinPay = 10; //Small pay

	public uint MaxPay = 200; // Big pay

	public uint MaxGold = 100000; // Big indicator

	public uint MinGold = 0; //Small indicator
	
	public bool Available;// If can enter this room - based on min money

	public uint PlayerCount;// On-line player count
    #endregion


    #region RoomInfo - 构造函数区
    public RoomInfo()
    {
    }

    public RoomInfo(RoomType type, ushort rate, uint minPay, uint maxPay, uint minGold, uint maxGold)
    {
    	Set(type, rate, minPay, maxPay, minGold, maxGold);
    }
    #endregion


    #region RoomInfo - 公开方法区
    public void Set(RoomType type, ushort rate, uint minPay, uint maxPay, uint minGold, uint maxGold)
    {
    	Type = type;
    	Rate = rate;
    	MinPay = minPay;
    	MaxPay = maxPay;
    	MinGold = minGold;
    	MaxGold = maxGold;
    }
    
    public void CopyFrom(RoomInfo room)
    {
    	Type = room.Type;
    	Rate = room.Rate;
    	MinPay = room.MinPay;
    	MaxPay = room.MaxPay;
    	MinGold = room.MinGold;
    	MaxGold = room.MaxGold;
    	// Unlike Set, this copies RoomId and Available. PlayerCount is never copied.
    	RoomId = room.RoomId;
    	Available = room.Available;
    }
    
    public void Reset()
    {
    	RoomId = 0;
    	// Reset sets the rate to 20, not the field's initial value of 1.
    	Rate = 20;
    	MinPay = 10;
    	MaxPay = 200;
    	MinGold = 0;
    	MaxGold = 100000;
    	Available = false;
    	Type = RoomType.INVALID;
    }
    #endregion
}
