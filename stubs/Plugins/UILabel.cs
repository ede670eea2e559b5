// Stand-in for NGUI 2.x UILabel, for this project's callers.
using UnityEngine;

public class UILabel : UIWidget
{
    public UIFont font;
    // When set the label is drawn as one '*' per character (see processedText).
    public bool password;

    private string mText = string.Empty;

    // Returns exactly what was set (null reads as empty).
    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    // The text as drawn on screen.
    public string processedText
    {
        get { return password ? new string('*', mText.Length) : mText; }
    }

    // Printed size in units of the font size: x = widest line (ASCII half a unit, other
    // characters one), y = line count. Without a font (1, 1), as NGUI.
    public Vector2 relativeSize
    {
        get
        {
            if (font == null)
            {
                return new Vector2(1f, 1f);
            }
            string[] lines = processedText.Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char c in line)
                {
                    w += c < 128 ? 0.5f : 1f;
                }
                if (w > width)
                {
                    width = w;
                }
            }
            return new Vector2(width, lines.Length);
        }
    }
}
