using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own pager (not a 2D Toolkit class): pages of 20 level buttons, filled in by the
/// IScrollPage and IScrollLevel of eventListener.
/// </summary>
public class tk2dUIScrollPage : MonoBehaviour
{
    public GameObject eventListener;
    public GameObject pagePrefab;
    public GameObject levelPrefab;

    public const int LevelsPerPage = 20;

    private List<GameObject> pages = new List<GameObject>();
    private int currentPage = -1;

    /// <summary>
    /// Makes or removes pages, named Page0, Page1, ..., each holding Level0 to Level19.
    /// </summary>
    public int PageCount
    {
        get { return pages.Count; }
        set
        {
            while (pages.Count < value)
            {
                GameObject page = (GameObject)Instantiate(pagePrefab);
                page.name = "Page" + pages.Count;
                page.transform.parent = transform;
                for (int i = 0; i < LevelsPerPage; i++)
                {
                    GameObject level = (GameObject)Instantiate(levelPrefab);
                    level.name = "Level" + i;
                    level.transform.parent = page.transform;
                }
                pages.Add(page);
            }
            while (pages.Count > value)
            {
                Destroy(pages[pages.Count - 1]);
                pages.RemoveAt(pages.Count - 1);
            }
        }
    }

    /// <summary>
    /// Shows that page alone and has the listener fill it; levelIndex counts across pages.
    /// </summary>
    public void ChangePage(int index, bool withAnimation = false, float duration = 0.5f)
    {
        index = System.Math.Max(0, System.Math.Min(index, pages.Count - 1));
        for (int i = 0; i < pages.Count; i++)
        {
            pages[i].SetActive(i == index);
        }
        GameObject page = pages[index];
        IScrollPage pageListener = eventListener.GetComponent<IScrollPage>();
        IScrollLevel levelListener = eventListener.GetComponent<IScrollLevel>();

        pageListener.OnUpdatePage(this, page, index);
        for (int i = 0; i < LevelsPerPage; i++)
        {
            bool enable;
            GameObject level = page.transform.Find("Level" + i).gameObject;
            levelListener.OnUpdateLevel(this, level, index, index * LevelsPerPage + i, out enable);
            level.SetActive(enable);
        }

        if (index != currentPage)
        {
            currentPage = index;
            pageListener.OnChangedPage(this, page, index);
        }
    }
}
