/*
 * Formats a Color as an RRGGBBAA hex string via ColorUtility, without a leading hash.
 */
using UnityEngine;

public static class ColorExtensions
{
     public static string ToHexStringRGBA(this Color color)
     {
        return ColorUtility.ToHtmlStringRGBA(color);
     }
 }
