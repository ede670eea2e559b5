/*
 * Flashes a renderer between a chosen light slot and the base slot by moving the material's
 * texture offset through a fixed table of four UV offsets, driven by a Countdown that Update ticks
 * each frame. The public TweenTo sets the target color and starts the countdown, and each time it
 * expires UpdateColor advances one step and restarts it until the flash count reaches zero. Each
 * step also mirrors the chosen UV index to the animal's board when one is set.
 */
using UnityEngine;

/// <summary>
/// 管理物件閃爍發亮顏色
/// </summary>
public class ColorAnimator : MonoBehaviour {
    
    public float FlashInterval = 0.2f;
    public int FlashTimes = 6;
    
    public Renderer Target;
    public Color DefaultColor;
    public Color[] LightColors;
    
    /// <summary>
    /// Runs with no per-frame callback; its end callback UpdateColor re-arms it, so the flashing
    /// chains without any loop here.
    /// </summary>
    private Countdown mCountdown = new Countdown();

    private int mFlashCount;

    private Color mTargetColor;
    
    private RoundMode mMode = RoundMode.NORMAL;
    private int mColorOffset;
    private AnimalController mAnimal;

    private LightColor mTargetLightColor;

    public Vector2[] UVSets;

    private void Start () {
        UVSets = new Vector2[4];

        UVSets[0] = new Vector2(0, 0);
        UVSets[1] = new Vector2(0.231f, 0);
        UVSets[2] = new Vector2(0.391f, 0);
        UVSets[3] = new Vector2(0.551f, 0);

        Reset();
    }
	
	private void Update () {
        if (mCountdown.Enabled)
            mCountdown.Update(Time.deltaTime);
    }

    private void TweenTo(Color newColor)
    {
        mTargetColor = newColor;

        mCountdown.Restart(FlashInterval, UpdateColor);
        // Two steps make one flash, one lit and one unlit, so FlashTimes 6 gives 12 steps, about
        // 2.4 seconds at the 0.2 second interval.
        mFlashCount = FlashTimes * 2;

        Target.material.color = mTargetColor;
    }

    /// <summary>
    /// 切換新目標顏色
    /// </summary>
    /// <param name="mode">回合模式</param>
    /// <param name="color">目標顏色</param>
    /// <param name="animal">目標動物</param>
    public void TweenTo(RoundMode mode, LightColor color, AnimalController animal)
    {
        // LightColor values start at 1 for the first LightColors entry, so 0 or out-of-range
        // values start nothing, though mode and animal below are still stored.
        int index = (int)color - 1;

        if (index >= 0 && index < LightColors.Length)
        {
            mTargetLightColor = color;
            TweenTo(LightColors[index]);
            mColorOffset = index;
        }
        // Set after the countdown is started, which is harmless because the first UpdateColor only
        // runs on a later Update.
        mMode = mode;

        mAnimal = animal;
    }

    private void UpdateColor()
    {
        mFlashCount--;

        if (mMode == RoundMode.SPECIAL_3)
        {
            // Cycles through slots as the count falls, e.g. offset 1, count 11 and 3 colors gives
            // slot 0.
            int index = (mColorOffset + mFlashCount) % LightColors.Length;

            Target.material.mainTextureOffset = UVSets[index];

            if (mAnimal != null && mAnimal.Board != null)
                mAnimal.Board.SetCurrentUV(index);
        }
        else
        {
            // The count ends at 0, which is even, so the last step leaves the target color's slot
            // showing.
            if (mFlashCount % 2 == 0)
            {
                Target.material.mainTextureOffset = UVSets[(int)mTargetLightColor];

                if (mAnimal != null && mAnimal.Board != null)
                    mAnimal.Board.SetCurrentUV((int)mTargetLightColor);
            }
            else
            {
                Target.material.mainTextureOffset = UVSets[0];

                if (mAnimal != null && mAnimal.Board != null)
                    mAnimal.Board.SetCurrentUV(0);
            }
        }


        // 持續閃爍顏色
        if (mFlashCount > 0)
        {
            // Runs inside Countdown.Update after it has disabled itself, so restarting here
            // re-enables it for the next step.
            mCountdown.Restart(FlashInterval, UpdateColor);
        }
    }

    /// <summary>
    /// 重置顏色
    /// </summary>
    public void Reset()
    {
        Target.material.mainTextureOffset = UVSets[0];
    }
}
