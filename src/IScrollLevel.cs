using UnityEngine;

/// <summary>
/// The pager's listener for the level buttons of a page; enable says whether the button shows.
/// </summary>
public interface IScrollLevel
{
    void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}
