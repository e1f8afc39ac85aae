using UnityEngine;
using JsonFx.Json;

public class DailyChallengeData
{
    public System.DateTime date;
    public int attempts;
    public int record;

    /// <summary>
    /// Packs the date into one number, e.g. 2015-03-07 gives 20150307.
    /// </summary>
    public int GetSeed()
    {
        return (date.Year * 10000) + (date.Month * 100) + date.Day;
    }
}
