using UnityEngine;

public static class NativeInterface
{
    /// <summary>
    /// Opens a feedback mail to the address.
    /// </summary>
    public static void SendFeedback(string address)
    {
        Application.OpenURL("mailto:" + address);
    }
}
