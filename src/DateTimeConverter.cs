/*
 * Lets JsonFx write a DateTime as six integer fields and rebuild it on read; Stats registers it
 * with both its reader and its writer.
 */
using UnityEngine;

using JsonFx.Json;
using System;
using System.Collections.Generic;

public class DateTimeConverter : JsonConverter
{
    public DateTimeConverter()
    {

    }

    public override bool CanConvert(Type t)
    {
        return t == typeof(DateTime);
    }

    /// <summary>
    /// Keeps whole seconds only, so milliseconds and DateTimeKind are dropped.
    /// </summary>
    public override Dictionary<string, object> WriteJson(Type type, object value)
    {
        DateTime dt = (DateTime)value;

        var result = new Dictionary<string, object>();

        result.Add("y", dt.Year);
        result.Add("m", dt.Month);
        result.Add("d", dt.Day);

        result.Add("hh", dt.Hour);
        result.Add("mm", dt.Minute);
        result.Add("ss", dt.Second);
        
        return result;
    }

    public override System.Object ReadJson(Type type, Dictionary<string, object> value)
    {

        // ToString plus int.Parse accepts the value whether it arrives as a boxed number or a
        // string; a missing key throws.
        int y = int.Parse(value["y"].ToString());
        int m = int.Parse(value["m"].ToString());
        int d = int.Parse(value["d"].ToString());

        int hh = int.Parse(value["hh"].ToString());
        int mm = int.Parse(value["mm"].ToString());
        int ss = int.Parse(value["ss"].ToString());

        // The rebuilt value has DateTimeKind.Unspecified.
        return new DateTime(y, m, d, hh, mm, ss);

    }
}
