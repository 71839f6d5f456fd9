/*
 * Touch helpers; multi-touch means more than one finger is down right now.
 */
using UnityEngine;

public static class Inputs
{
    public static bool IsMultiTouch
    {
        get { return Input.touchCount > 1; }
    }
}
