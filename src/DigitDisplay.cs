/*
 * Draws an unsigned number with one sprite per digit, picking each sprite's name from
 * DigitSpriteNames by digit value, so that array needs ten entries. SetNumber redraws only for a
 * new number or when forced, and Color recolours every sprite on change.
 */
using System;
using UnityEngine;

public class DigitDisplay : MonoBehaviour
{
    public string[] DigitSpriteNames;
    public UISprite[] DigitSprites;
    public UIPanel DisplayRoot;
    public Color FontColor = Color.white;
    public DisplayMode Mode = DisplayMode.ALIGN_RIGHT;

    /// <summary>
    /// Starts at UInt32.MaxValue so that a first SetNumber with any other value draws.
    /// </summary>
    uint mCurrentNumber = UInt32.MaxValue;

    public enum DisplayMode : int
    {
        ALIGN_LEFT = 0,
        ALIGN_RIGHT,
        FULL_LENGTH
    }

    public Color Color
    {
        get { return FontColor; }
        set
        {
            if (FontColor != value)
            {
                FontColor = value;
                for (int i = 0; i < DigitSprites.Length; ++i)
                {
                    DigitSprites[i].color = FontColor;                    
                }
            }
         }
    }

    void Start()
    {
    }

    public void SetNumber(uint number, bool force)
    {
        if (mCurrentNumber != number || force)
        {
            mCurrentNumber = number;

            uint n = number;
            int i = 0;
            uint digit = 0;
            int digitCount = 0;

            // Counts digits, capped at the sprite count; 0 counts as one digit.
            do
            {
                n /= 10;
                ++digitCount;
            } while (n > 0 && digitCount < DigitSprites.Length);

            n = number;
            if (Mode == DisplayMode.ALIGN_LEFT)
            {
                i = DigitSprites.Length - digitCount;
                for (int j = 0; j < i; ++j)
                {
                    DigitSprites[j].enabled = false;
                }
            }
            else if (Mode == DisplayMode.ALIGN_RIGHT)
            {
                for (int j = digitCount; j < DigitSprites.Length; ++j)
                {
                    DigitSprites[j].enabled = false;
                }
            }

            // Digits are written lowest first, starting at index i. For 305 with five sprites,
            // ALIGN_RIGHT fills 0..2 with 5,0,3 and disables 3..4, while ALIGN_LEFT starts at 2
            // after disabling 0..1. FULL_LENGTH keeps going with zeros, giving 5,0,3,0,0. Numbers
            // wider than the sprite set keep only their lowest digits.
            do
            {
                digit = n % 10;
                n /= 10;

                DigitSprites[i].spriteName = DigitSpriteNames[digit];
                DigitSprites[i].MakePixelPerfect();
                DigitSprites[i].enabled = true;
                ++i;
            } while (i < DigitSprites.Length && (n > 0 || Mode == DisplayMode.FULL_LENGTH && i < DigitSprites.Length));
        }
    }

    public void SetNumber(uint number)
    {
        SetNumber(number, false);
    }

    public void Show()
    {
        DisplayRoot.enabled = true;
    }

    public void Hide()
    {
        DisplayRoot.enabled = false;
    }

}
