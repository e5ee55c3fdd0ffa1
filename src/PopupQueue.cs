using System;
using System.Collections.Generic;

/// <summary>
/// Runs actions once no popup is open, then refreshes the current scene so it shows what they
/// changed.
/// </summary>
public static class PopupQueue
{
    static readonly Queue<Action> waiting = new Queue<Action>();

    public static void Run(Action action)
    {
        waiting.Enqueue(action);
        Flush();
    }

    internal static void Flush()
    {
        if (Scene.IsPopupOpen() || waiting.Count == 0)
        {
            return;
        }
        while (waiting.Count > 0)
        {
            waiting.Dequeue()();
        }
        if (Scene.CurrentHandler != null)
        {
            Scene.CurrentHandler.DoDataExchange();
        }
    }
}
