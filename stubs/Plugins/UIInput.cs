// Stand-in for NGUI 2.x UIInput (with this project's Updateinput addition), for this project's callers.
using System;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public bool isPassword;

    private string mText = string.Empty;
    [NonSerialized] private string mDefaultText;
    [NonSerialized] private bool mSelected;

    // What the user typed. Setting it redraws the label; an empty text shows the label's
    // original text (the hint) instead.
    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? string.Empty;
            UpdateLabel();
        }
    }

    public bool selected
    {
        get { return mSelected; }
        set
        {
            mSelected = value;
            UpdateLabel();
        }
    }

    // The project's addition: redraw the label from the text.
    public void Updateinput()
    {
        UpdateLabel();
    }

    private void Init()
    {
        if (mDefaultText == null && label != null)
        {
            mDefaultText = label.text;
        }
    }

    // Masked when isPassword and there is text (the hint stays readable).
    private void UpdateLabel()
    {
        Init();
        if (label != null)
        {
            label.text = mText.Length == 0 && !mSelected ? mDefaultText : mText;
            label.password = isPassword && mText.Length > 0;
        }
    }

    void Start()
    {
        Init();
    }
}
