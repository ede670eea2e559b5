// Stand-in for NGUI 2.x UIDraggablePanel, for this project's callers.
using System;
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    // Called when a drag is released.
    public OnDragFinished onDragFinished;

    // Movement of the current drag.
    public Vector3 currentMomentum;

    [NonSerialized] private bool mDragged;
    [NonSerialized] private Vector3 mStartPosition;

    // Press(true) starts a drag, Press(false) releases it.
    public void Press(bool pressed)
    {
        if (pressed)
        {
            currentMomentum = Vector3.zero;
        }
        else if (onDragFinished != null)
        {
            onDragFinished();
        }
    }

    // Moves the contents by delta and adds it to the momentum.
    public void Drag(Vector2 delta)
    {
        if (!mDragged)
        {
            mDragged = true;
            mStartPosition = transform.localPosition;
        }
        Vector3 d = new Vector3(delta.x, delta.y, 0f);
        transform.localPosition = transform.localPosition + d;
        currentMomentum = currentMomentum + d;
    }

    // Scrolls the contents back to where they started.
    public void ResetPosition()
    {
        if (mDragged)
        {
            transform.localPosition = mStartPosition;
        }
    }
}
