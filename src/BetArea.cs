/*
 * Keeps a history of past rounds and draws it. HistoryPanel stores up to six HistoryRecord
 * entries, newest at index 0, and mirrors them onto HistoryIcon children. Each PushRecord redraws
 * the older records one icon further along, shifts the array down and writes the new round into
 * slot 0. HistoryIcon.SetData picks each sprite's name, local position and scale from
 * HistorySprite tables, chosen by round mode.
 */
using UnityEngine;

public class HistoryIcon : MonoBehaviour {
	public UISprite	ColorSprite;
	public UISprite	AnimalSprite;
	public UISprite ZhxSprite;
	
	public HistorySprite[]	ColorSprites;
	public HistorySprite[]	AnimalSprites;
	public HistorySprite[]	ZhxSprites;
	
	public HistorySprite	Special3Sprite;
	public HistorySprite[]	Special4Sprites;
	public HistorySprite	Special5Sprite;
	public HistorySprite[]	Special5NumSprites;

	/// <summary>
	/// Reused for every sprite scale. Only x and y are written, so z stays 1.
	/// </summary>
	private Vector3 mScaleCache = Vector3.one;
	// Use this for initialization
	void Awake () {
	
	}
	
	/// <summary>
	/// Enum values become table indices minus one, so value 1 selects entry 0 and value 2 selects
	/// entry 1. An INVALID value leaves that sprite showing whatever an earlier call set. A mode
	/// matching none of the four branches changes only the Zhx sprite.
	/// </summary>
	public void SetData(RoundMode mode, AnimalType type, LightColor color, ExtendMode zhx, uint count)
	{
		if(mode == RoundMode.NORMAL)
		{
			ColorSprite.enabled = true;
			AnimalSprite.enabled = true;
			
			if(color != LightColor.INVALID)
			{
				int index = (int)color - 1;
				ColorSprite.spriteName = ColorSprites[index].SpriteName;
				ColorSprite.transform.localPosition = ColorSprites[index].Position;
				mScaleCache.x = ColorSprites[index].Size.x;
				mScaleCache.y = ColorSprites[index].Size.y;
				ColorSprite.transform.localScale = mScaleCache;
			}
			
			if(type != AnimalType.INVALID)
			{
				int index = (int)type - 1;
				AnimalSprite.spriteName = AnimalSprites[index].SpriteName;
				AnimalSprite.transform.localPosition = AnimalSprites[index].Position;
				mScaleCache.x = AnimalSprites[index].Size.x;
				mScaleCache.y = AnimalSprites[index].Size.y;
				AnimalSprite.transform.localScale = mScaleCache;
			}
		}
		else if(mode == RoundMode.SPECIAL_3)
		{
			ColorSprite.enabled = true;
			AnimalSprite.enabled = true;
			
			// Uses the single Special3Sprite whatever the color is, while the animal is still
			// looked up by type.
			ColorSprite.spriteName = Special3Sprite.SpriteName;
			ColorSprite.transform.localPosition = Special3Sprite.Position;
			mScaleCache.x = Special3Sprite.Size.x;
			mScaleCache.y = Special3Sprite.Size.y;
			ColorSprite.transform.localScale = mScaleCache;
			
			
			if(type != AnimalType.INVALID)
			{
				int index = (int)type - 1;
				AnimalSprite.spriteName = AnimalSprites[index].SpriteName;
				AnimalSprite.transform.localPosition = AnimalSprites[index].Position;
				mScaleCache.x = AnimalSprites[index].Size.x;
				mScaleCache.y = AnimalSprites[index].Size.y;
				AnimalSprite.transform.localScale = mScaleCache;
			}
		}
		else if(mode == RoundMode.SPECIAL_4)
		{
			ColorSprite.enabled = true;
			// Only the color sprite is visible in this mode, taken from Special4Sprites.
			AnimalSprite.enabled = false;
			
			if(color != LightColor.INVALID)
			{
				int index = (int)color - 1;
				ColorSprite.spriteName = Special4Sprites[index].SpriteName;
				ColorSprite.transform.localPosition = Special4Sprites[index].Position;
				mScaleCache.x = Special4Sprites[index].Size.x;
				mScaleCache.y = Special4Sprites[index].Size.y;
				ColorSprite.transform.localScale = mScaleCache;
			}
		}
		else if(mode == RoundMode.SPECIAL_5)
		{
			ColorSprite.enabled = true;
			AnimalSprite.enabled = true;
			
			ColorSprite.spriteName = Special5Sprite.SpriteName;
			ColorSprite.transform.localPosition = Special5Sprite.Position;
			mScaleCache.x = Special5Sprite.Size.x;
			mScaleCache.y = Special5Sprite.Size.y;
			ColorSprite.transform.localScale = mScaleCache;
			
			// The animal sprite instead shows a Special5NumSprites entry indexed by count
			// directly, without the minus one. An out-of-range count leaves it unchanged.
			if(count >= 0 && count < Special5NumSprites.Length)
			{
				AnimalSprite.spriteName = Special5NumSprites[count].SpriteName;
				AnimalSprite.transform.localPosition = Special5NumSprites[count].Position;
				mScaleCache.x = Special5NumSprites[count].Size.x;
				mScaleCache.y = Special5NumSprites[count].Size.y;
				AnimalSprite.transform.localScale = mScaleCache;
			}
		}
		
		// Enabled in every mode, unlike the animal sprite.
		ZhxSprite.enabled = true;
		if(zhx != ExtendMode.INVALID)
		{
			int index = (int)zhx - 1;
			ZhxSprite.spriteName = ZhxSprites[index].SpriteName;
			ZhxSprite.transform.localPosition = ZhxSprites[index].Position;
			mScaleCache.x = ZhxSprites[index].Size.x;
			mScaleCache.y = ZhxSprites[index].Size.y;
			ZhxSprite.transform.localScale = mScaleCache;
		}
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

}



public class HistoryPanel : MonoBehaviour {
	public HistoryIcon[]	Icons;	
	
	
	public struct HistoryRecord
	{
		public RoundMode	Mode;
		public ExtendMode	Zhx;
		public AnimalType	Animal;
		public LightColor	Color;
		public uint			Count;
		
		public void Clear()
		{
			Mode   = RoundMode.INVALID;
			Zhx    = ExtendMode.INVALID;
			Animal = AnimalType.INVALID;
			Color  = LightColor.INVALID;
			Count  = 0;
		}
	}
	
	/// <summary>
	/// Capacity is six. Reset indexes Icons over this same range, so Icons needs at least six
	/// entries.
	/// </summary>
	private HistoryRecord[] mRecords = new HistoryRecord[6];
	private int				mCount;

	// Use this for initialization
	void Awake () {
	
	}
	
	void Start () {
		Reset();
	}
	
	/// <summary>
	/// Trace with stored records [A,B]: icons 1 and 2 get A and B, record 2 becomes B, record 1
	/// becomes A, and record 0 becomes the new round, giving mCount 3. At six records the extra
	/// copy is skipped and the shift overwrites the oldest.
	/// </summary>
	public void PushRecord(RoundMode mode, ExtendMode zhx, 
		AnimalType animal, LightColor color, uint resultCount)
	{
		// set data
		for(int i = 0 ; i < mCount ; i++)
		{
			if(i + 1 < Icons.Length)
			{
				// Icons are activated only while the panel is active; otherwise Show reveals the
				// first mCount icons later.
				if(gameObject.active)
				{
					Icons[i + 1].Show();
				}
				Icons[i+1].SetData(mRecords[i].Mode, mRecords[i].Animal,
					mRecords[i].Color, mRecords[i].Zhx, mRecords[i].Count);
			}
		}
		
		if(mCount > 0 && mCount < mRecords.Length)
			mRecords[mCount] = mRecords[mCount - 1];

		
		for(int i = mCount - 1 ; i > 0 ; i--)
		{
			mRecords[i] = mRecords[i-1];
		}
		
		mRecords[0].Mode = mode;
		mRecords[0].Zhx  = zhx;
		mRecords[0].Animal = animal;
		mRecords[0].Color  = color;
		mRecords[0].Count  = resultCount;
		
		Icons[0].SetData(mode, mRecords[0].Animal, mRecords[0].Color, mRecords[0].Zhx, resultCount);
		
		// Icons past 0 were shown in the loop above, so icon 0 needs showing only on the first
		// push.
		if(mCount == 0 && gameObject.active)
		{
			Icons[0].Show();// first
		}
		
		mCount ++;
		if(mCount > mRecords.Length)
			mCount = mRecords.Length;
	}
	
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		
		// Activating recursively turns on every icon, so those past mCount are hidden again.
		for(int i = 0 ; i < Icons.Length ; i++)
		{
			if(i < mCount)
			{
				Icons[i].Show();
			}
			else
			{
				Icons[i].Hide();
			}
		}	
	}
	
	public void Reset()
	{
		for(int i = 0 ; i < mRecords.Length ; i++)
		{
			mRecords[i].Clear();
			Icons[i].Hide();
		}
		
		mCount = 0;
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
}
