// Stand-in for the Ultimate Joystick asset: the start holds a named stick at an axis value, which
// the scripts read; 0,0 is a released stick.
using System.Collections.Generic;
using UnityEngine;

public class UltimateJoystick
{
    static readonly Dictionary<string, Vector2> sticks = new Dictionary<string, Vector2>();

    public static void Hold(string joystickName, float horizontal, float vertical)
    {
        sticks[joystickName] = new Vector2(horizontal, vertical);
    }

    public static float GetHorizontalAxis(string joystickName)
    {
        return sticks.TryGetValue(joystickName, out Vector2 v) ? v.x : 0f;
    }

    public static float GetVerticalAxis(string joystickName)
    {
        return sticks.TryGetValue(joystickName, out Vector2 v) ? v.y : 0f;
    }
}
