/*
 * Random helpers that all draw from one shared, unseeded System.Random. Float and Range(float)
 * scale NextDouble, which stays below 1, so their upper bounds are exclusive.
 */
using System;
using UnityEngine;

public class NMRandom
{
    private static System.Random _randomSource = new System.Random();

    public NMRandom()
    {
    }

    static public float Float()
    {
        return (float)_randomSource.NextDouble();
    }

    static public double Double()
    {
        return _randomSource.NextDouble();
    }

    static public float Float(float max)
    {
        return (float)_randomSource.NextDouble() * max;
    }

    static public int Int()
    {
        return _randomSource.Next();
    }

    /// <summary>
    /// Next() is never negative, so for max above zero this gives 0 to max-1; a max of zero throws
    /// DivideByZeroException.
    /// </summary>
    static public int Int(int max)
    {
        return _randomSource.Next() % max;
    }

    static public float Range(float low, float high)
    {
        return low + (high - low) * (float)_randomSource.NextDouble();
    }

    static public int Range(int low, int high)
    {
        return low + (_randomSource.Next() % (high - low));
    }

    static public float Neg()
    {
        return NMRandom.Range(-1f, 1f);
    }

    /// <summary>
    /// Returns only -1 or 1.
    /// </summary>
    static public float PlusMin()
    {
        return (NMRandom.Range(-1f, 1f) < 0 ? -1 : 1);
    }
}
