/*
 * Drives an animal character's win sequence and keeps a board object glued to it. PlayWinAnim
 * either plays a win clip at once or, in NORMAL rounds, starts a timed move-in. Update animates
 * that move-in by interpolating the root's local position and rotation, copying the position onto
 * Board every frame. When the move-in ends, Update cross-fades to Win, starts a five-second
 * follow-up countdown and tells GamePlay the animal has reached the center. Reset returns root,
 * board, idle pose, board UV and both countdowns to their starting state.
 */
using UnityEngine;

public class AnimalController : MonoBehaviour {
    public UVController Board;
    public GameObject CharacterRoot;
    public GameObject Character;
    public GameObject EventReceiver;
    public float MoveInTime = 3f;
    public Vector3 MoveInPosition = new Vector3(0.0f, 0.0f, 0.0f);
    public Vector3 NormalPosition = new Vector3(0.0f, 0.0f, 2.0f);
    public Vector3 NormalRotation = new Vector3(0.0f, 0.0f, 0.0f);
    public string WinAnimName;
    public string FunctionName;

    /// <summary>
    /// Times the NORMAL-mode move-in; its TimeLeft/MaxTime ratio is the interpolation weight in
    /// Update.
    /// </summary>
    private Countdown mCountdown = new Countdown();
    private Countdown mWinAnimCountdown = new Countdown();
    private Vector3 mTargetRotation = Vector3.zero;
    

    void Update()
    {
        // Once ready, this countdown only switches itself off.
        if(mWinAnimCountdown.Enabled)
        {
            mWinAnimCountdown.Update(Time.deltaTime);
            if(mWinAnimCountdown.IsReady)
            {
                mWinAnimCountdown.Enabled = false;
            }
        }

        if(mCountdown.Enabled)
        {
            mCountdown.Update(Time.deltaTime);
            // The ratio picks the blend: at 1 the root sits at NormalPosition and NormalRotation,
            // at 0 at MoveInPosition and mTargetRotation.
            CharacterRoot.transform.localPosition = Vector3.Lerp(MoveInPosition, NormalPosition, mCountdown.TimeLeft / mCountdown.MaxTime);
            CharacterRoot.transform.localEulerAngles = Vector3.Lerp(mTargetRotation, NormalRotation, mCountdown.TimeLeft / mCountdown.MaxTime);
            // Board takes the root's local position each frame so the two move together.
            Board.gameObject.transform.localPosition = CharacterRoot.transform.localPosition;
            if (mCountdown.IsReady)
            {
                mWinAnimCountdown.Restart(5.0f);
                Character.animation.CrossFade("Win", 0.1f);
                mCountdown.Enabled = false;

                GamePlay.Instance.AnimalMoveToCenter();
            }
        }
    }
    public void PlayWinAnim(RoundMode mode)
    {
        Character.animation.Stop();
        if(mode == RoundMode.NORMAL)
        {
            mCountdown.Restart(MoveInTime);
            float eular = CharacterRoot.transform.rotation.eulerAngles.y;
            // Turns the current yaw into the angle the rotation lerps from; with NormalRotation.y
            // of 0, a yaw of 270 gives 90 and a yaw of 90 gives -90.
            if(eular >= 180.0f)
            {
                mTargetRotation.y = 360.0f - eular + NormalRotation.y;
            }
            else
            {
                mTargetRotation.y = NormalRotation.y - eular;
            }
        }
        else if (mode == RoundMode.SPECIAL_3)
        {
            // Non-NORMAL modes skip the move-in entirely and switch off both countdowns, so Update
            // leaves the transform alone.
            Character.animation.CrossFade("Win", 0.1f);
            mCountdown.Enabled = false;
            mWinAnimCountdown.Enabled = false;
        }
        else if (mode == RoundMode.SPECIAL_4)
        {
            Character.animation.CrossFade("SpecialWin", 0.1f);
            mCountdown.Enabled = false;
            mWinAnimCountdown.Enabled = false;
        }
        else
        {
            mWinAnimCountdown.Enabled = false;
            mCountdown.Enabled = false;
            Character.animation.CrossFade("Win", 0.1f);
        }
    }
    public void PlayIdleAnim()
    {
        Character.animation.Stop();
        Character.animation.Play("Idle");
    }
    private void On_WinAnimationDone()
    {
        // Sends FunctionName to EventReceiver with no argument, and does nothing if either is
        // unset.
        if (EventReceiver != null && !string.IsNullOrEmpty(FunctionName))
        {
            EventReceiver.SendMessage(FunctionName);
        }
    }
    public void Reset()
    {
        CharacterRoot.transform.localPosition = NormalPosition;
        CharacterRoot.transform.localEulerAngles = NormalRotation;
        Board.transform.localPosition = CharacterRoot.transform.localPosition;
        Character.animation.Play("Idle");
        // Rewind followed by Sample applies Idle's first frame to the pose immediately instead of
        // waiting for the next animation update.
        Character.animation.Rewind();
        Character.animation.Sample();
        Board.SetCurrentUV(0);
        mWinAnimCountdown.Stop();
        mCountdown.Stop();
    }
}
