using UnityEngine;

/// <summary>
/// The pager's listener for its pages.
/// </summary>
public interface IScrollPage
{
    void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);

    void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}
