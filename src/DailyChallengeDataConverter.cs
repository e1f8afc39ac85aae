/*
 * Lets JsonFx serialize DailyChallengeData by flattening it into a dictionary of integers and
 * rebuilding it on read. WriteJson and ReadJson use the same eight keys, so they must change
 * together.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Converts our DailyChallengeData object to a type acceptable for serialization.
/// </summary>
public class DailyChallengeDataConverter : JsonConverter
{
    public override bool CanConvert(Type t)
    {
        return t == typeof(DailyChallengeData);
    }

    public override Dictionary<string, object> WriteJson(Type type, object value)
    {
        DailyChallengeData data = (DailyChallengeData)value;

        Dictionary<string, object> d = new Dictionary<string, object>();
        // Milliseconds and DateTime.Kind are dropped; for example, 2015-03-07 14:05:09 becomes y
        // 2015, m 3, d 7, hh 14, mm 5, ss 9.
        d.Add("y", data.date.Year);
        d.Add("m", data.date.Month);
        d.Add("d", data.date.Day);
        d.Add("hh", data.date.Hour);
        d.Add("mm", data.date.Minute);
        d.Add("ss", data.date.Second);
        d.Add("attempts", data.attempts);
        d.Add("record", data.record);
        return d;
    }

    public override object ReadJson(Type type, Dictionary<string, object> value)
    {
        // Each value passes through ToString and int.Parse. A missing key throws
        // KeyNotFoundException, and non-integer text throws FormatException.
        int year = int.Parse(value["y"].ToString());
        int month = int.Parse(value["m"].ToString());
        int day = int.Parse(value["d"].ToString());
        int hours = int.Parse(value["hh"].ToString());
        int minutes = int.Parse(value["mm"].ToString());
        int seconds = int.Parse(value["ss"].ToString());
        int attempts = int.Parse(value["attempts"].ToString());
        int record = int.Parse(value["record"].ToString());

        // The rebuilt date has DateTimeKind.Unspecified, and an impossible date such as day 31 of
        // month 4 throws ArgumentOutOfRangeException.
        return new DailyChallengeData { date = new DateTime(year, month, day, hours, minutes, seconds), attempts = attempts, record = record};
    }
}
