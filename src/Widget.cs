using UnityEngine;

public static class Widget
{
    /// <summary>
    /// A widget made from its prefab, which is named after its script.
    /// </summary>
    public static T Create<T>() where T : Component
    {
        GameObject widget = (GameObject)Object.Instantiate(Resources.Load(typeof(T).Name));
        return widget.GetComponent<T>();
    }
}
