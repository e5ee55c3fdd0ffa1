using UnityEngine;

public static class Notification
{
    /// <summary>
    /// Cancels the game's scheduled local notifications.
    /// </summary>
    public static void UnRegister()
    {
        NotificationServices.CancelAllLocalNotifications();
    }
}
