using System;

/// <summary>
/// 带权重的随机数生成器。
/// </summary>
public class SectionalRandom
{
    /// <summary>
    /// 随机数生成器。
    /// </summary>
    private Random mRandom = new Random((int)DateTime.Now.Ticks);
    
    /// <summary>
    /// 生成带权重的随机数。
    /// </summary>
    /// <param name="weights">权重值。</param>
    /// <returns>返回数组中的序号。</returns>
    public int Next(float[] weights)
    {
        // 这个操作在浮点数精度下可能不等于1.
        float value = (float)mRandom.NextDouble();

        int index = 0;
        float cumulativeWeight = 0;
        for (int i = 0; i < weights.Length; ++i)
        {
            // Each weight takes the half-open range [cumulativeWeight, cumulativeWeight + w). For
            // example, weights {0.2, 0.5, 0.3} map 0.65 to index 1.
            if (value >= cumulativeWeight && value < cumulativeWeight + weights[i])
            {
                index = i;
                break;
            }
            cumulativeWeight += weights[i];
        }
        
        return index;
    }
    
    #region Random
    
    /// <summary>
    /// 与系统随机数方法一致。
    /// </summary>
    public int Next()
    {
        return mRandom.Next();
    }

    /// <summary>
    /// Returns a random integer that is within a specified range.
    /// </summary>
    public int Next(int minValue, int maxValue)
    {
        return mRandom.Next(minValue, maxValue);
    }

    /// <summary>
    /// Returns a non-negative random integer that is less than the specified maximum.
    /// </summary>
    public int Next(int maxValue)
    {
        return mRandom.Next(maxValue);
    }
    
    /// <summary>
    /// Returns a random floating-point number between 0.0 and 1.0.
    /// </summary>
    public double NextDouble()
    {
        return mRandom.NextDouble();
    }
    #endregion
}
