/*
 * Moves an angle from its current value to a target plus extra whole turns, following the shape of
 * a curve. Initialize sets the current angle and reads the curve's final time and value. Start
 * fixes the target, Update scales the curve so that its final value covers the whole distance, and
 * Stop snaps to the target and wraps it, which becomes the start of the next spin. Initialize must
 * run before Update, because mAccelerationMax is the divisor.
 */
using System;
using UnityEngine;

/// <summary>
/// 结构，包含动画的曲线数据。
/// </summary>
[Serializable]
public class RotationSpeed
{
    /// <summary>
    /// 绕圈的最低次数。
    /// </summary>
    public int CircleCount = 3;
    
    /// <summary>
    /// 用于代表动画曲线。
    /// </summary>
    public AnimationCurve AngleCurve = new AnimationCurve(new Keyframe[]
                {
                    new Keyframe(0, 0),
                    new Keyframe(2, 300),
                    new Keyframe(7, 800),
                    new Keyframe(10, 900)
                });
                
    /// <summary>
    /// 表示减速模式。
    /// </summary>
    public bool DecreaseMode;
    
    // 下面的变量代表动画当前状态：
    
    /// <summary>
    /// 动画开始的角度。
    /// </summary>
    private float mStartAngle;
    
    /// <summary>
    /// 动画的目标角度。
    /// </summary>
    private float mTargetAngle;

    /// <summary>
    /// 表示动画开始到现在的时间。
    /// </summary>
    private float mTime;

    /// <summary>
    /// 动画的目前角度。
    /// </summary>
    private float mCurrentAngle;
    
    /// <summary>
    /// 当前的速度。
    /// </summary>
    private float mSpeed;

    /// <summary>
    /// 动画的总时长，单位秒。
    /// </summary>
    private float mAccelerationTime;
    
    /// <summary>
    /// 动画曲线在结束时的值。
    /// </summary>
    private float mAccelerationMax;
    
    /// <summary>
    /// 表示动画是否开始。
    /// </summary>
    private bool mIsStarted;
    
    #region Properties
    
    /// <summary>
    /// 获取动画目前的角度。
    /// </summary>
    public float CurrentAngle
    {
        get
        {
            return mCurrentAngle;
        }
    }

    /// <summary>
    /// 获取此对象是否正在运作中。
    /// </summary>
    public bool IsRunning
    {
        get
        {
            return mIsStarted;
        }
    }
    #endregion
    
    /// <summary>
    /// 使用动画曲线初始化。
    /// </summary>
    /// <param name="currentAngle">目前的角度。</param>
    public void Initialize(float currentAngle)
    {
        mCurrentAngle = currentAngle;
        
        // The duration is the last key's time; with the default curve that is 10 seconds, with a
        // final value of 900.
        mAccelerationTime = AngleCurve.keys[AngleCurve.length - 1].time;
        mAccelerationMax = AngleCurve.Evaluate(mAccelerationTime);
    }
    
    /// <summary>
    /// 处理动画经过一个帧的更新。
    /// </summary>
    public void Update(float deltaTime)
    {
        if (mIsStarted)
        {
            mTime += deltaTime;
            
            // 添加因为时间造成的角度。
            mCurrentAngle = mStartAngle + AngleCurve.Evaluate(mTime) * (mTargetAngle - mStartAngle) / mAccelerationMax;

            if (mTime >= mAccelerationTime && mIsStarted)
            {
                // Reaching the last key's time snaps exactly to the target.
                Stop();
            }
        }
    }

    /// <summary>
    /// 直接跳过动画到达动画表现完成。
    /// </summary>
    public void Stop()
    {
        mCurrentAngle = mTargetAngle;
        mIsStarted = false;
        
        // After a spin of several turns, this brings the angle into 0 to 360.
        while (mCurrentAngle < 0)
        {
            mCurrentAngle += 360;
        }
        while (mCurrentAngle > 360)
        {
            mCurrentAngle -= 360;
        }
    }
    
    /// <summary>
    /// 开始播放动画。
    /// </summary>
    /// <param name="to">到达的角度。</param>
    public void Start(float to)
    {
        float circleAngle = CircleCount * 360;
        mTargetAngle = to;
        
        mStartAngle = mCurrentAngle;
        
        if (DecreaseMode)
        {
            // 先添加圈数的角度。
            while (mCurrentAngle - mTargetAngle < circleAngle)
            {
                mTargetAngle = mTargetAngle - 360;
            }
        }
        else
        {
            // 先添加圈数的角度。
            while (mTargetAngle - mCurrentAngle < circleAngle)
            {
                mTargetAngle = mTargetAngle + 360;
            }
        }
        mTime = 0;
        mSpeed = 0;
        
        mIsStarted = true;
    }
}
