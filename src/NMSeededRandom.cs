/*
 * Wraps its own System.Random, so a given seed, with the same calls in the same order, replays the
 * same values; the parameterless constructor gives an unpredictable sequence instead. The methods
 * mirror NMRandom.
 */
using System;
using UnityEngine;

public class NMSeededRandom
{
    // seeded random source - so all clients can generate the same random values
    private System.Random _randomSource;

    public NMSeededRandom()
    {
        _randomSource = new System.Random();
    }

    public NMSeededRandom(int seed)
    {
        _randomSource = new System.Random(seed);
    }

    public float Float()
    {
        return (float)_randomSource.NextDouble();
    }

    public double Double()
    {
        return _randomSource.NextDouble();
    }

    public float Float(float max)
    {
        return (float)_randomSource.NextDouble() * max;
    }

    public int Int()
    {
        return _randomSource.Next();
    }

    public int Int(int max)
    {
        return _randomSource.Next() % max;
    }

    /// <summary>
    /// Gives min up to max-1, e.g. (3, 6) yields 3, 4 or 5; Next throws ArgumentOutOfRangeException
    /// when max is below min.
    /// </summary>
    public int Int(int min, int max)
    {
        return _randomSource.Next( max - min) + min;
    }

    public float Range(float low, float high)
    {
        return low + (high - low) * (float)_randomSource.NextDouble();
    }

    /// <summary>
    /// Gives low up to high-1; equal bounds divide by zero and throw.
    /// </summary>
    public int Range(int low, int high)
    {
        return low + (_randomSource.Next() % (high - low));
    }

    public float Neg()
    {
        return Range(-1f, 1f);
    }

    public float PlusMin()
    {
        return (Range(-1f, 1f) < 0 ? -1 : 1);
    }
}
