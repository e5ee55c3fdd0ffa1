using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene changes and popups. Popups stack over the scene and block its camera, so the scene under
/// them takes no taps until the last one closes.
/// </summary>
public static class Scene
{
    class Popup
    {
        public GameObject gameObject;
        public Action<object> callback;
    }

    static readonly List<Popup> popups = new List<Popup>();
    static IGameScene current;

    public static bool IsBlocked { get; private set; }

    public static Camera SceneCamera { get; private set; }

    internal static IHandlerBase CurrentHandler
    {
        get { return current as IHandlerBase; }
    }

    /// <summary>
    /// Leaves the current scene, drops its popups and loads the named one; its root handler gets
    /// DoDataExchange, then OnEnterScene with param, or with an empty string when there is none.
    /// </summary>
    public static void ChangeTo(string name, object param = null)
    {
        if (current != null)
        {
            current.OnLeaveScene();
        }
        popups.Clear();
        IsBlocked = false;

        Debug.Log("Scene: " + name);
        Application.LoadLevel(name);

        GameObject root = GameObject.Find(name);
        current = root == null ? null : root.GetComponent<IGameScene>();
        SceneCamera = root == null ? null : root.GetComponentInChildren<Camera>();
        if (current != null)
        {
            CurrentHandler.DoDataExchange();
            current.OnEnterScene(param ?? string.Empty);
        }
    }

    public static void ShowPopup(string name, object param = null, Action<object> callback = null)
    {
        Debug.Log("Popup: " + name + " " + param);
        popups.Add(new Popup { gameObject = new GameObject(name), callback = callback });
        IsBlocked = true;
    }

    public static bool IsPopupOpen()
    {
        return popups.Count > 0;
    }

    /// <summary>
    /// Closes the top popup, lifts the block when none is left, then hands the result to the popup's
    /// callback.
    /// </summary>
    public static void ClosePopup(object result = null)
    {
        if (popups.Count == 0)
        {
            return;
        }
        Popup top = popups[popups.Count - 1];
        popups.RemoveAt(popups.Count - 1);
        UnityEngine.Object.Destroy(top.gameObject);
        if (popups.Count == 0)
        {
            IsBlocked = false;
        }
        if (top.callback != null)
        {
            top.callback(result);
        }
        PopupQueue.Flush();
    }

    public static void UnBlock(Camera camera)
    {
        IsBlocked = false;
    }

    public static GameObject FindSceneRoot(GameObject obj)
    {
        Transform root = obj.transform;
        while (root.parent != null)
        {
            root = root.parent;
        }
        return root.gameObject;
    }
}
