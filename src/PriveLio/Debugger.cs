/*
 * Logs an error and goes on, without throwing, when an asserted condition is false.
 */
using UnityEngine;

namespace PriveLio.Diagnostics
{
    public static class Debugger
    {
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Debug.LogError("Assertion failed");
            }
        }
    }
}
