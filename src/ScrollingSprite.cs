/*
 * Scrolls a vertical ring of sprites to reveal a Zhx mode result. PlayScrollingAnimationTo sets a
 * target index that can include extra full turns. Update then moves the sprites up by
 * SCROLLING_SPEED units per second, stepping one sprite every Size.y units, and plays the voice
 * for the result passed to Initialize when it arrives. Disable jumps straight to the target.
 */
using UnityEngine;

public class ScrollingSprite : MonoBehaviour {
	public UISprite[] Sprites;
	public Vector2 Center;
	public Vector2 Size;
	private int mVisibleIndex;
	private int mCurrentIndex;
	private int mTargetIndex;
	private float mScrollingPosition;
	private TAckMsgEndRound mResult;
	private Vector3 mPositionCache = Vector3.zero;
	private const float SCROLLING_SPEED = 100f;
	private void Start() {
		SetVisibleSprite(ExtendMode.ZHUANG);
	}

	private void Update() {
		if (mCurrentIndex < mTargetIndex) {
			mScrollingPosition += SCROLLING_SPEED * Time.deltaTime;
			if (mScrollingPosition >= Size.y) {
				++mCurrentIndex;
				mScrollingPosition = 0f;
				if (mCurrentIndex >= mTargetIndex) {
					AudioManager.Instance.PlayVoice(mResult.Zhx);
				}
			}

			// Sprites are laid out downward from Center, starting at the current index and
			// wrapping; with 3 sprites and index 4, the order is 1, 2, 0.
			int startIndex = mCurrentIndex % Sprites.Length;
			int offset = 0;
			for (int i = startIndex; i < Sprites.Length; ++i) {
				mPositionCache.y = Center.y - (offset * Size.y) + mScrollingPosition;
				Sprites[i].transform.localPosition = mPositionCache;
				++offset;
			}
			for (int i = 0; i < startIndex; ++i) {
				mPositionCache.y = Center.y - (offset * Size.y) + mScrollingPosition;
				Sprites[i].transform.localPosition = mPositionCache;
				++offset;
			}
		}
	}

	private void SetVisibleSprite(ExtendMode mode) {
		// Update reuses the x value set here.
		mPositionCache.x = Center.x + 0.5f;
		mVisibleIndex = (int)mode - 1;
		if (mVisibleIndex < 0) {
			mVisibleIndex = 0;
		}

		int offset = 0;
		for (int i = mVisibleIndex; i < Sprites.Length; ++i) {
			mPositionCache.y = Center.y - (offset * Size.y);
			Sprites[i].transform.localPosition = mPositionCache;
			++offset;
		}
		for (int i = 0; i < mVisibleIndex; ++i) {
			mPositionCache.y = Center.y - (offset * Size.y);
			Sprites[i].transform.localPosition = mPositionCache;
			++offset;
		}
	}

	//动画
	public void PlayScrollingAnimationTo(ExtendMode targetMode, int addtionalCircle) {
		mCurrentIndex = mVisibleIndex;
		// For example, target mode 2 with 1 extra turn and 3 sprites gives index 1 + 3 = 4.
		mTargetIndex = ((int)targetMode - 1) + (addtionalCircle * Sprites.Length);
		mScrollingPosition = 0f;
	}

	public void Initialize(TAckMsgEndRound result) {
		mResult = result;
	}

	public void Disable() {
		mCurrentIndex = mTargetIndex;
		int startIndex = mCurrentIndex % Sprites.Length;
		SetVisibleSprite((ExtendMode)(startIndex + 1));
	}
}
