/*
 * Parses and formats floats, accepting either '.' or ',' as the decimal mark. It swaps the mark
 * the current culture does not use for the one it does.
 */
using System;

using UnityEngine;

class FloatParser
{
    private static string separator;
    private static string noSeparator;
    
    static FloatParser()
    {
        separator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
        noSeparator = separator == "." ? "," : ".";
    }
    
    public static float Parse(string str)
    {
        return float.Parse(str.Replace( noSeparator, separator ));
    }
    
    public static string ToString(float floatValue, int count)
    {
        // Rounds up, not to the nearest value: 1.231 with count 2 gives ceil(123.1)/100 = 1.24,
        // while negatives move toward zero.
        return (Mathf.Ceil(floatValue * Mathf.Pow(10, count)) / Mathf.Pow(10, count)).ToString();
    }
}
