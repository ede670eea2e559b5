/*
 * Displays one result slot: a colour sprite, an icon that shows either an animal or a Zhx mode,
 * and a rate label, each filled from SpriteInfo tables. PlayWinAnim plays the flash animation and
 * the particles. A Countdown ticked in Update stops the particles after 3 seconds.
 * On_FlashAnimationDone forwards to EventReceiver by SendMessage, so a group can chain icons.
 */
using UnityEngine;

public class ResultIcon : MonoBehaviour {
	public UISprite ColorSprite;
	public UISprite IconSprite;
	public UILabel Label;
	public SpriteInfo[] ColorSprites;
	public SpriteInfo[] AnimalSprites;
	public SpriteInfo[] ZhxSprites;
	public GameObject EventReceiver;
	public string FunctionName;
	public ParticleSystem Effect;
	public string FlashAnimation = "ResultIcon_Flash";
	private int mRate = -1;
	private Vector3 mScaleCache = Vector3.one;
	/// <summary>
	/// Both icon kinds share this one cache, and SetZhx adds 4 to its key so that Zhx keys stay
	/// apart from animal keys.
	/// </summary>
	private int mIconIndex = -1;
	private LightColor mLightColor;
	private Countdown mCountdown = new Countdown();
	public void SetRate(int rate) {
		if (mRate != rate) {
			mRate = rate;
			Label.text = string.Format("x{0}", mRate);
		}
	}

	//灯颜色
	public void SetColor(LightColor color) {
		if (mLightColor != color) {
			mLightColor = color;
			// LightColor values start at 1, so value 1 uses ColorSprites[0].
			int index = ((int)color - 1);
			ColorSprite.spriteName = ColorSprites[index].SpriteName;
			ColorSprite.transform.localPosition = ColorSprites[index].Position;
			mScaleCache.x = ColorSprites[index].Size.x;
			mScaleCache.y = ColorSprites[index].Size.y;
			ColorSprite.transform.localScale = mScaleCache;
		}
	}

	public void SetAnimal(AnimalType animal) {
		int index = ((int)animal - 1);
		if (mIconIndex != index) {
			mIconIndex = index;
			IconSprite.spriteName = AnimalSprites[index].SpriteName;
			IconSprite.transform.localPosition = AnimalSprites[index].Position;
			mScaleCache.x = AnimalSprites[index].Size.x;
			mScaleCache.y = AnimalSprites[index].Size.y;
			IconSprite.transform.localScale = mScaleCache;
		}
	}

	public void SetZhx(ExtendMode mode) {
		// For example, mode 2 gives cache key 5 but reads ZhxSprites[1].
		int index = 4 + ((int)mode - 1);
		if (mIconIndex != index) {
			mIconIndex = index;
			int valueIndex = (int)mode - 1;
			IconSprite.spriteName = ZhxSprites[valueIndex].SpriteName;
			IconSprite.transform.localPosition = ZhxSprites[valueIndex].Position;
			mScaleCache.x = ZhxSprites[valueIndex].Size.x;
			mScaleCache.y = ZhxSprites[valueIndex].Size.y;
			IconSprite.transform.localScale = mScaleCache;
		}
	}

	private void On_FlashAnimationDone() {
		if (EventReceiver != null && !string.IsNullOrEmpty(FunctionName)) {
			EventReceiver.SendMessage(FunctionName);
		}
	}
		
	public void PlayWinAnim() {
		gameObject.SetActiveRecursively(true);
		// StopAll stops any other clip before the flash plays.
		animation.Play(FlashAnimation, PlayMode.StopAll);
		Effect.Play();
		mCountdown.Restart(3f, StopParticles);
	}

	public void Hide() {
		StopParticles();
		mCountdown.Stop();
		animation.Stop();
		gameObject.SetActiveRecursively(false);
	}

	private void StopParticles() {
		Effect.Stop();
		Effect.Clear();
	}

	private void Update() {
		mCountdown.Update(Time.deltaTime);
	}
}
