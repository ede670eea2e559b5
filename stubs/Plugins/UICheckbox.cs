// Stand-in for NGUI 2.x UICheckbox, for this project's callers.
using System;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    // Checkboxes that share a radioButtonRoot form a radio group: checking one unchecks the others.
    public Transform radioButtonRoot;
    public bool startsChecked = true;
    // Lets a checked radio box be unchecked by a click.
    public bool optionCanBeNone;
    // On a change, functionName(isChecked) is sent here; defaults to this GameObject at Start.
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    [NonSerialized] private bool mChecked = true;
    [NonSerialized] private bool mStarted;

    // Before Start, setting it only records the start value and sends nothing.
    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
            {
                Set(value);
            }
        }
    }

    // Sends functionName(startsChecked) once, as NGUI 2.x does.
    void Start()
    {
        if (eventReceiver == null)
        {
            eventReceiver = gameObject;
        }
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick()
    {
        if (enabled)
        {
            isChecked = !isChecked;
        }
    }

    private void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            return;
        }
        if (mChecked == state)
        {
            return;
        }
        if (radioButtonRoot != null && state)
        {
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
            {
                if (cb != this && cb.radioButtonRoot == radioButtonRoot)
                {
                    cb.Set(false);
                }
            }
        }
        mChecked = state;
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
        }
    }
}
