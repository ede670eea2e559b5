/// <summary>
/// 倒數計時器（or 經過時間計時器）
/// </summary>
public class Countdown
{
    /// <summary>
    /// Starts disabled, so a Countdown built with no arguments does nothing until a Restart.
    /// </summary>
    private bool mEnabled = false;

    private CountdownFunctor mUpdateFunctor;
    private CountdownFunctor mEndFunctor;

    /// <summary>
    /// Both default to 1, so a bare Restart() on a new instance counts down one second.
    /// </summary>
    private float mMaxTime = 1;
    private float mTimeLeft = 1;

    public Countdown(float maxTime)
    {
        Restart(maxTime);
    }

    public Countdown()
    {
        
    }

    /// <summary>
    /// 每格Frame更新倒數
    /// </summary>
    public void Update(float deltaTime)
    {
        if (mEnabled)
        {
            // The per-frame callback fires on every Update, including the frame that reaches zero,
            // before the end callback.
            mTimeLeft -= deltaTime;

            // 發送代理訊息
            if (mUpdateFunctor != null)
                mUpdateFunctor();

            // 時間到，發送回傳訊息
            if (mTimeLeft <= 0)
            {
                mTimeLeft = 0;
                // Disabled before the end callback is invoked, so a callback that calls Restart
                // leaves the timer running again.
                mEnabled = false;

                if (mEndFunctor != null)
                    mEndFunctor();
            }
        }
    }

    public delegate void CountdownFunctor();   // 自訂指標函數型別

    /// <summary>
    /// 重新計時
    /// </summary>
    /// <param name="timeLeft">倒數幾秒</param>
    /// <param name="updateFunctor">更新時運作事件</param>
    /// <param name="endFunctor">倒數完成運作事件</param>
    public void Restart(float timeLeft, CountdownFunctor updateFunctor, CountdownFunctor endFunctor)
    {
        mMaxTime = timeLeft;
        mTimeLeft = timeLeft;
        mUpdateFunctor = updateFunctor;
        mEndFunctor = endFunctor;

        mEnabled = true;
    }

    /// <summary>
    /// 重新計時
    /// </summary>
    /// <param name="timeLeft">倒數幾秒</param>
    /// <param name="endFunctor">倒數完成運作事件</param>
    public void Restart(float timeLeft, CountdownFunctor endFunctor)
    {
        mMaxTime = timeLeft;
        mTimeLeft = timeLeft;
        mUpdateFunctor = null;
        mEndFunctor = endFunctor;

        mEnabled = true;
    }

    /// <summary>
    /// 重新計時
    /// </summary>
    /// <param name="timeLeft">倒數幾秒</param>
    public void Restart(float timeLeft)
    {
        mMaxTime = timeLeft;
        mTimeLeft = timeLeft;
        mUpdateFunctor = null;
        mEndFunctor = null;

        mEnabled = true;
    }

    /// <summary>
    /// 重新開始計時
    /// </summary>
    public void Restart()
    {
        // Reuses the last duration; callbacks are cleared, so any needed callback must be passed
        // through another overload.
        mTimeLeft = mMaxTime;
        mUpdateFunctor = null;
        mEndFunctor = null;

        mEnabled = true;
    }

    /// <summary>
    /// 強制停止計時
    /// </summary>
    public void Stop()
    {
        // Unlike expiry, stopping fires no end callback, yet IsReady then reports true.
        mTimeLeft = 0;
        mEnabled = false;
    }
    
    /// <summary>
    /// 倒數計時結束，為真
    /// </summary>
    public bool IsReady
    {
        get { return (mTimeLeft <= 0); }
    }

    /// <summary>
    /// 啟用狀態
    /// </summary>
    public bool Enabled
    {
        get { return mEnabled; }
        // Clearing this pauses the timer without touching the time left, and setting it again
        // resumes from there.
        set { mEnabled = value; }
    }

    /// <summary>
    /// 剩餘時間
    /// </summary>
    public float TimeLeft
    {
        // Never below zero after expiry or Stop, since both clamp it to 0.
        get { return mTimeLeft; }
    }

    /// <summary>
    /// 最大持續時間
    /// </summary>
    public float MaxTime 
    { get { return mMaxTime; } }

    /// <summary>
    /// 已經過時間
    /// </summary>
    public float ElapsedTime 
    { get { return mMaxTime - mTimeLeft; } }
}
