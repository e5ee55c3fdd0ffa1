using System;
using UnityEngine;

/// <summary>
/// Kept across scenes; raises onEscape when the back key is pressed.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static Action onEscape;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && onEscape != null)
        {
            onEscape();
        }
    }
}
