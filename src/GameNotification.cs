/*
 * Keeps a fixed-size queue of notification texts and scrolls them one at a time across a label.
 * Each entry loses frame time in Update, and expired entries are dropped from the front, which
 * holds the oldest. The first PushNotification starts a countdown that calls ChangeNotification
 * every GAME_MESSAGE_REFRESH_TIME to move to the next entry and restart the scroll. Update moves
 * the label from StartPosition in the direction of EndPosition and toggles the backing sprite at
 * fixed x positions.
 */
using UnityEngine;

public class GameNotification : MonoBehaviour
{
    public UILabel Label;
    public UISlicedSprite BlackSprite;
    public float StartPosition;
    public float EndPosition;

    public float ScrollingSpeed = 1.0f;

    class MessageInfo
    {
        public string Text = string.Empty;
        public float Life;

        public void CopyFrom(MessageInfo info)
        {
            Text = info.Text;
            Life = info.Life;
        }
    }

    MessageInfo[] mMessageQueue;
    int mCurrentSize;

    int mCurrentDisplay = -1;
    float mCurrentPosition;
    float mTargetPosition;
    float mDirection = 1;
    float mSpeed;

    Vector3 mVector3Cache = Vector3.zero;

    Countdown mCountdown = new Countdown();

    void Start()
    {
        BlackSprite.gameObject.SetActiveRecursively(false);
    }

    void Awake()
    {
        // Entries are allocated once and later overwritten in place, so pushes and removals do not
        // allocate.
        mMessageQueue = new MessageInfo[GameConstants.GAME_MESSAGE_QUEUE_SIZE];	//max queue size is 10
        for (int i = 0; i < GameConstants.GAME_MESSAGE_QUEUE_SIZE; ++i)
        {
            mMessageQueue[i] = new MessageInfo();
        }

        mSpeed = Mathf.Abs(ScrollingSpeed);

        // Direction follows the sign of EndPosition minus StartPosition; equal positions keep the
        // default of 1.
        if (StartPosition > EndPosition)
        {
            mDirection = -1.0f;
        }
        if (StartPosition < EndPosition)
        {
            mDirection = 1.0f;
        }
    }

    void Update()
    {
        if (mCurrentSize > 0)
        {
            for (int i = 0; i < mCurrentSize; ++i)
            {
                mMessageQueue[i].Life -= Time.deltaTime;
            }

            while (mCurrentSize > 0 && mMessageQueue[0].Life <= 0.0f)
            {
                RemoveOldestMessage();
            }
        }

        if (mCurrentDisplay != -1)
        {
            // x = StartPosition + direction * speed * elapsed. With StartPosition 400, direction
            // -1 and speed 100, the label sits at 200 after two seconds.
            mCurrentPosition += Time.deltaTime * mSpeed;
            mVector3Cache = Label.transform.localPosition;
            mVector3Cache.x = StartPosition + mDirection * mCurrentPosition;
            Label.transform.localPosition = mVector3Cache;
        }

        // The sprite and label are switched on while x is strictly between 351 and 400, and the
        // sprite is switched off past -1200 or at exactly -374.
        if (Label.transform.localPosition.x < 400.0f)
        {
            if (Label.transform.localPosition.x > 351.0f)
            {
                BlackSprite.gameObject.SetActiveRecursively(true);
                Label.gameObject.SetActiveRecursively(true);
            }
        }

        if (Label.transform.localPosition.x < -1200 || Label.transform.localPosition.x == -374)
        {
            BlackSprite.gameObject.SetActiveRecursively(false);
        }

        if (BlackSprite.enabled && !Label.enabled)
        {
            Label.gameObject.SetActiveRecursively(true);            
        }

        mCountdown.Update(Time.deltaTime);
    }

    public void PushNotification(string content)
    {
        if (mCurrentSize >= mMessageQueue.Length)
        {
            RemoveOldestMessage();
        }
        
        mMessageQueue[mCurrentSize].Text = content;
        mMessageQueue[mCurrentSize].Life = GameConstants.GAME_MESSAGE_LIFE_TIME; //5 mins
        ++mCurrentSize;
        
        // Only an idle countdown makes a push restart the display at entry 0 from StartPosition;
        // otherwise the new text waits its turn.
        if (!mCountdown.Enabled)
        {
            mCurrentDisplay = 0;
            Label.gameObject.SetActiveRecursively(true);
            mCountdown.Restart(GameConstants.GAME_MESSAGE_REFRESH_TIME, ChangeNotification);
            Label.text = mMessageQueue[mCurrentDisplay].Text;
            mCurrentPosition = 0.0f;
            mVector3Cache = Label.transform.localPosition;
            mVector3Cache.x = StartPosition;
            Label.transform.localPosition = mVector3Cache;
        }
    }

    void ChangeNotification()
    {
        // The index wraps only after passing mCurrentSize. With two entries it goes 0, 1, 2 (no
        // new text, and the label keeps scrolling), then 0. The countdown is restarted every time,
        // so the cycle keeps running.
        ++mCurrentDisplay;
        if (mCurrentDisplay > mCurrentSize)
        {
            mCurrentDisplay = 0;
        }

        if (mCurrentDisplay < mCurrentSize)
        {
            Label.text = mMessageQueue[mCurrentDisplay].Text;
            mCurrentPosition = 0.0f; 
        }

        mCountdown.Restart(GameConstants.GAME_MESSAGE_REFRESH_TIME, ChangeNotification);
    }

    void RemoveOldestMessage()
    {
        // Copies contents down one place, leaving a stale copy in the last slot beyond
        // mCurrentSize; both callers ensure at least one entry exists.
        for (int i = 0; i < mMessageQueue.Length - 1; ++i)
        {
            mMessageQueue[i].CopyFrom(mMessageQueue[i + 1]);
        }
        --mCurrentSize;
    }
}
