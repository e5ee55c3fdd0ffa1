/*
 * Drives a paged level-select screen: DoDataExchange picks the packageset and its starting page,
 * and the tk2dUIScrollPage pager calls back into OnUpdatePage, OnUpdateLevel and OnChangedPage to
 * label each page, unlock and bind each level widget, and keep currentPackage in step. All state
 * is the shared DataContainer<Data.Root>.Data root, whose currentPackageset, currentPackage and
 * currentLevel are read and written here. OnEnterScene adds the escape handler and OnLeaveScene
 * removes it, and a tapped level or the back button switches scene.
 */
using UnityEngine;

public class LevelSceneHandler : MonoBehaviour, IScrollPage, IScrollLevel, IHandlerBase, IGameScene
{
    public tk2dUIScrollPage pager;
    public Camera cam;
    public GameObject curtain;
    public TextMesh totalStar;
    public TextMesh totalCrown;
    public GameObject tutorial;

    private GameObject pageIcons;

    void Start()
    {
    }

    public void DoDataExchange()
    {
        // A null currentPackageset falls back to the first packageset, so every later line may
        // dereference it.
        if (DataContainer<Data.Root>.Data.currentPackageset == null)
        {
            DataContainer<Data.Root>.Data.currentPackageset = DataContainer<Data.Root>.Data.packagesets[0];
        }
        // The pager gets one page per unlocked package, and with one page or none the page
        // indicator is hidden.
        int pageCount = GetPageCount();

        pager.PageCount = pageCount;
        if (pageCount <= 1)
        {
            transform.Find("Form").Find("AnchorMC").Find("scroll").Find("PageIcons").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Form").Find("AnchorMC").Find("scroll").Find("PageIcons").gameObject.SetActive(true);
        }
        // record.pages[0] is the saved page index; the unlock flow in OnEnterScene writes index +
        // 1 there, so the pager reopens on the newly unlocked package.
        int page = DataContainer<Data.Root>.Data.currentPackageset.record.pages[0];
        DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.currentPackageset.packages[page];

        pager.ChangePage(page, false, 0.5f);

        // Runs after currentPackage is set just above, because the totals are read from it.
        SetTotalStar();
    }

    /// <summary>
    /// Counts unlocked packages wherever they sit in the array, so 3 unlocked packages out of 7
    /// give 3 pages.
    /// </summary>
    public int GetPageCount()
    {
        int count = 0;
        for (int i = 0; i < DataContainer<Data.Root>.Data.currentPackageset.packages.Length; i++)
        {
            if (DataContainer<Data.Root>.Data.currentPackageset.packages[i].record.isUnlockedPackage == true)
            {
                count++;
            }
        }
        return count;
    }

    public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        // Keeps currentPackage matched to the visible page and refreshes the totals for it.
        DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex];
        SetTotalStar();
    }

    public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        GameObject classicSet = page.transform.Find("Set").gameObject;
        string titleStr = "A";
        // Page indexes 0 to 6 map to the letters A to G, and any other index falls back to A, so
        // index 2 gives C.
        if (pageIndex == 0)
        {
            titleStr = "A";
        }
        else if (pageIndex == 1)
        {
            titleStr = "B";
        }
        else if (pageIndex == 2)
        {
            titleStr = "C";
        }
        else if (pageIndex == 3)
        {
            titleStr = "D";
        }
        else if (pageIndex == 4)
        {
            titleStr = "E";
        }
        else if (pageIndex == 5)
        {
            titleStr = "F";
        }
        else if (pageIndex == 6)
        {
            titleStr = "G";
        }
        else
        {
            titleStr = "A";
        }
        // The packageset with this name shows the Set object and a title made of the letter alone;
        // every other set shows its name plus the letter.
        if (DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Klotski"))
        {
            classicSet.SetActive(true);
            page.transform.Find("title").gameObject.SetActive(false);
            page.transform.Find("classicTitle").gameObject.SetActive(true);
            tk2dTextMesh classicTitle = page.transform.Find("classicTitle").gameObject.GetComponent<tk2dTextMesh>();
            classicTitle.text = titleStr;
            classicTitle.Commit();
        }
        else
        {
            classicSet.SetActive(false);
            page.transform.Find("title").gameObject.SetActive(true);
            page.transform.Find("classicTitle").gameObject.SetActive(false);
            tk2dTextMesh title = page.transform.Find("title").gameObject.GetComponent<tk2dTextMesh>();
            // For a packageset named Master on page index 1 this gives "Master B".
            title.text = DataContainer<Data.Root>.Data.currentPackageset.name + " " + titleStr;
            title.Commit();
        }
    }

    public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable)
    {
        int packageCount = DataContainer<Data.Root>.Data.currentPackageset.packages.Length;
        // Slots whose page has no package are disabled through the out parameter and get no data.
        if (pageIndex > packageCount - 1)
        {
            enable = false;
        }
        else
        {
            enable = true;

            LevelWidgetHandler levelHandler = level.GetComponent<LevelWidgetHandler>();

            // levelIndex counts across all pages; subtracting this page's offset gives the index
            // inside the package, so with pageIndex 1 and levelIndex equal to LevelsPerPage,
            // targetNum is 0.
            int prefixNum = pageIndex * tk2dUIScrollPage.LevelsPerPage;

            int targetNum = levelIndex - prefixNum;

            int prevTargetNum = targetNum - 1;

            bool setUnlock = false;

            // The first level of a page depends on levels[19] of the previous page; on page 0 the
            // clamp makes it read page 0 itself.
            if (prevTargetNum < 0)
            {
                int prevPageNum = pageIndex - 1;
                if (prevPageNum <= 0)
                {
                    prevPageNum = 0;
                }
                int prevLastBestmove = DataContainer<Data.Root>.Data.currentPackageset.packages[prevPageNum].levels[19].record.bestmove;
                
                // A previous level with bestmove below 9999 unlocks this one.
                if (prevLastBestmove < 9999)
                {
                    setUnlock = true;
                }
            }
            else
            {
                int prevBestmove = DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[prevTargetNum].record.bestmove;
                if (prevBestmove < 9999)
                {
                    setUnlock = true;
                }
            }

            if (setUnlock)
            {
                // Unlock is only ever set to true here and saved at once, so an unlocked level
                // stays unlocked.
                DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[targetNum].record.unlock = true;
                DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[targetNum].SaveContext();
            }

            levelHandler.SetData(DataContainer<Data.Root>.Data.currentPackageset.packages[pageIndex].levels[targetNum]);
        }
    }

    public void OnEnterScene(object _param)
    {
        PlayerPrefs.SetString("LastSeason", "Season1");

        tutorial.SetActive(false);

        InputManager.onEscape += OnMsgEscape;

        // Only a string parameter can trigger the unlock flow; other types go straight to the
        // preference bookkeeping below.
        if (_param.GetType() == typeof(string))
        {
            string _type = (string)_param;
            if (_type.Equals("UnlockPackage") == true)
            {
                Scene.ShowPopup("UnlockPackagePopup", false,
                (object obj) =>
                {
                    // The queued action runs after UnlockPackagePopup closes and advances to the
                    // package after the current one.
                    PopupQueue.Run(() =>
                    {
                        // The swipe tutorial is shown once, because the flag is set before it
                        // appears.
                        if (PlayerPrefs.GetInt("SwipeTutorial", 0) == 0)
                        {
                            PlayerPrefs.SetInt("SwipeTutorial", 1);
                            tutorial.SetActive(true);
                        }

                        // If currentPackage is not in the array, IndexOf returns -1 and index + 1
                        // selects the first package.
                        int index = System.Array.IndexOf(DataContainer<Data.Root>.Data.currentPackageset.packages, DataContainer<Data.Root>.Data.currentPackage);
                        DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.currentPackageset.packages[index + 1];

                        // Saving the new index as the page makes the next DoDataExchange open on
                        // this package.
                        DataContainer<Data.Root>.Data.currentPackageset.record.pages[0] = index + 1;
                        DataContainer<Data.Root>.Data.currentPackageset.SaveContext();

                        DataContainer<Data.Root>.Data.currentPackage.record.isUnlockedPackage = true;
                        DataContainer<Data.Root>.Data.currentPackage.SaveContext();

                        // The first level of the new package is unlocked and saved, so the package
                        // has a playable level.
                        DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[0];
                        DataContainer<Data.Root>.Data.currentLevel.record.unlock = true;
                        DataContainer<Data.Root>.Data.currentLevel.SaveContext();
                    }
                    );
                }
                );
            }
        }

        // Records per packageset name that this scene has been visited; the stored value is 1
        // afterwards whatever it was before.
        if (PlayerPrefs.GetInt(DataContainer<Data.Root>.Data.currentPackageset.name + "_PackageScene", 0) == 0)
        {
            PlayerPrefs.SetInt(DataContainer<Data.Root>.Data.currentPackageset.name + "_PackageScene", 1);
        }
        PlayerPrefs.SetString("LastPlayPackage", DataContainer<Data.Root>.Data.currentPackageset.name);
    }

    public void OnLeaveScene()
    {
        // Removing the handler that OnEnterScene added keeps re-entries from stacking escape
        // callbacks.
        InputManager.onEscape -= OnMsgEscape;
    }

    public void OnClick_stage(LevelWidgetHandler handler)
    {
        // PlayScene is expected to read the level from currentLevel.
        DataContainer<Data.Root>.Data.currentLevel = handler.data;

        Scene.ChangeTo("PlayScene");
    }

    void OnClick_Scroll(tk2dUIItem item)
    {

    }

    void OnClick_tutorial()
    {
        tutorial.SetActive(false);
    }

    void SetTotalStar()
    {
        // Sums star and crown counts over the current package's levels; the denominators 60 and 20
        // are fixed text.
        int totalStar = 0;
        int totalCrown = 0;
        for (int i = 0; i < DataContainer<Data.Root>.Data.currentPackage.levels.Length; i++)
        {
            totalStar += DataContainer<Data.Root>.Data.currentPackage.levels[i].record.star;
            if (DataContainer<Data.Root>.Data.currentPackage.levels[i].record.crown == true)
            {
                totalCrown++;
            }
        }
        this.totalStar.text = string.Format("{0}/60", totalStar.ToString());
        this.totalCrown.text = string.Format("{0}/20", totalCrown.ToString());
    }

    void OnMsgEscape()
    {
        // Escape closes an open popup first and leaves only when none is open.
        if (Scene.IsPopupOpen())
        {
            Scene.ClosePopup();
        }
        else
        {
            Scene.ChangeTo("PackageScene");
        }
    }

    void OnClick_Back()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }
        Scene.ChangeTo("PackageScene");
    }
}
