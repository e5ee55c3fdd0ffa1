/*
 * Lays out the first package of the current packageset as a winding map of level widgets, scrolls
 * the content to the resume level and shows star and crown totals. DoDataExchange sets
 * currentPackage and builds widgets through GenerateLevel; the LevelWidgets list persists, so
 * later calls move existing widgets and create only missing ones. OnEnterScene may show the
 * package-clear popup, positions the content through SetScrollArea, sets the display name and adds
 * the escape handler that OnLeaveScene removes.
 */
using UnityEngine;

public class LevelWorldMapSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public TextMesh totalStar;
    public TextMesh totalCrown;
    public GameObject contentsArea;
    public tk2dTextMesh packageName;
    public tk2dUIScrollableArea scrollView;
    /// <summary>
    /// After GenerateLevel, entry i shows levels[i] and the list holds exactly one widget per
    /// level.
    /// </summary>
    public System.Collections.Generic.List<WorldMapLevelWidgetHandler> LevelWidgets = new System.Collections.Generic.List<WorldMapLevelWidgetHandler>();

    public void DoDataExchange()
    {
        // This scene always shows the first package of the set.
        DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.currentPackageset.packages[0];
        GenerateLevel();
        SetTotalStar();
    }

    public void OnEnterScene(object param)
    {
        int checkPackageClear = PlayerPrefs.GetInt(DataContainer<Data.Root>.Data.currentPackageset.name + "_Clear", 0);
        int lastLevelIndex = DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1;
        //현재 패키지가 완료가 안되 패키지이고, 마지막 레벨이 깨져있으면 패키지완료팝업 호출
        if (checkPackageClear == 0 && DataContainer<Data.Root>.Data.currentPackage.levels[lastLevelIndex].record.bestmove < 9999)
        {
            Scene.ShowPopup("PackageClearPopup", false,
                (object obj) =>
                {
                    // Closing the package-clear popup leaves for PackageScene.
                    Scene.ChangeTo("PackageScene");
                }
            );
        }

        SetScrollArea();

        int packagesetNum = DataContainer<Data.Root>.Data.currentPackageset.num;
        int packageNum = DataContainer<Data.Root>.Data.currentPackage.num;
        int checkView = PlayerPrefs.GetInt(packagesetNum + "_" + packageNum + "_PopupView", 0);
        packageName.text = DataContainer<Data.Root>.Data.currentPackageset.display;
        packageName.Commit();

        InputManager.onEscape += OnMsgEscape;
    }

    public void OnLeaveScene()
    {
        InputManager.onEscape -= OnMsgEscape;
    }

    void SetScrollArea()
    {
        //세로방향 길이
        int ignoreCount = 0;
        float rowHeight = 5f;
        // The packageset with this name uses taller rows, matching its larger start offset in
        // GenerateLevel.
        if (DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Master"))
        {
            rowHeight = 5.25f;
        }
        else
        {
            rowHeight = 5f;
        }

        int currentLineCount = 0;

        // Counts rows of three from the last level down to the resume level, so the content
        // scrolls to the row holding it; with 9 levels and resume level 3, i runs 9 to 4 and finds
        // two rows, giving y = 10 with rowHeight 5.
        for (int i = DataContainer<Data.Root>.Data.currentPackage.levels.Length - ignoreCount; i >= 1; i--)
        {
            if (i % 3 == 0)
            {
                currentLineCount++;
            }

            // resumeLevelNum is zero-based, hence i - 1; if it never matches, every row is
            // counted, so 9 levels give three rows and y = 15.
            if (DataContainer<Data.Root>.Data.currentPackage.record.resumeLevelNum == i - 1)
            {
                break;
            }
        }

        // The content is shifted up by whole rows, so rows below the resume level scroll out of
        // view.
        float newPos = (currentLineCount) * rowHeight;
        Vector3 contentsPos = contentsArea.transform.localPosition;
        contentsPos.y = newPos;
        contentsArea.transform.localPosition = contentsPos;
    }

    void SetTotalStar()
    {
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
        // Denominators follow the level count, three stars and one crown per level, so 30 levels
        // show x/90 and x/30.
        this.totalStar.text = string.Format("{0}/" + (DataContainer<Data.Root>.Data.currentPackage.levels.Length * 3).ToString(), totalStar.ToString());
        this.totalCrown.text = string.Format("{0}/" + DataContainer<Data.Root>.Data.currentPackage.levels.Length.ToString(), totalCrown.ToString());
    }

    void GenerateLevel()
    {
        int ignoreCount = 0;

        // The start offset and content length depend on the set; the set with this name gets about
        // twice the scroll length.
        float startPosY = 0;
        if (DataContainer<Data.Root>.Data.currentPackageset.name.Equals("Master"))
        {
            startPosY = 183f;
            scrollView.ContentLength = 180f;
        }
        else
        {
            startPosY = 90f;
            scrollView.ContentLength = 87f;
        }

        bool isSwitch = false;
        bool isUp = false;
        float rowHeight = 5.5f;
        int lineCount = 1;
        int posX = 0;
        int levelOrder = 0;

        string lineState = string.Empty;

        for (int i = 0; i < DataContainer<Data.Root>.Data.currentPackage.levels.Length - ignoreCount; i++)
        {
            levelOrder++;
            Vector3 pos = Vector3.zero;
            // Every third level starts a new row: posX becomes the index of that row's first level
            // minus one, and the direction flips.
            if (i % 3 == 0 && i > 0)
            {
                posX = lineCount * 3;
                lineCount++;
                if (!isSwitch)
                {
                    isSwitch = true;
                }
                else
                {
                    isSwitch = false;
                }
            }
            // The third level of each row is marked up, so it links to the row above.
            if (levelOrder % 3 == 0)
            {
                isUp = true;
            }
            if (!isSwitch)
            {
                // Rows alternate direction: the first row places levels 0, 1 and 2 at x = -4, 0
                // and 4, and the next row places levels 3, 4 and 5 at 4, 0 and -4.
                pos.x = (i - posX - 1) * 4f;
                if (isUp)
                {
                    lineState = "up";
                }
                else
                {
                    lineState = "right";
                }
            }
            else
            {
                pos.x = (i - posX - 1) * -4f;
                if (isUp)
                {
                    lineState = "up";
                }
                else
                {
                    lineState = "left";
                }
            }

            isUp = false;

            // Each row sits 5.5 above the previous one, so in a set not named Master the first row
            // is at 5.5 - 90 = -84.5.
            pos.y = (lineCount * rowHeight) - startPosY;
            pos.z = -1;

            // Widgets are created only when the list is shorter than the level count; otherwise
            // the existing one is moved and rebound.
            if (LevelWidgets.Count - 1 < i)
            {
                WorldMapLevelWidgetHandler newStageWidget = Widget.Create<WorldMapLevelWidgetHandler>();
                newStageWidget.transform.parent = contentsArea.transform;
                newStageWidget.transform.localPosition = pos;
                newStageWidget.name = "level" + DataContainer<Data.Root>.Data.currentPackage.levels[i].num;
                newStageWidget.SetData(DataContainer<Data.Root>.Data.currentPackage.levels[i]);
                newStageWidget.SetLine(lineState);
                LevelWidgets.Add(newStageWidget);
            }
            else
            {
                LevelWidgets[i].transform.parent = contentsArea.transform;
                LevelWidgets[i].transform.localPosition = pos;
                LevelWidgets[i].name = "level" + DataContainer<Data.Root>.Data.currentPackage.levels[i].num;
                LevelWidgets[i].SetData(DataContainer<Data.Root>.Data.currentPackage.levels[i]);
                LevelWidgets[i].SetLine(lineState);
            }
        }
        // Destroys widgets left over from a longer package shown earlier.
        ClearLevelWidgets(DataContainer<Data.Root>.Data.currentPackage.levels.Length - ignoreCount);

        SetScrollPosition();
    }

    void SetScrollPosition()
    {
    }

    /// <summary>
    /// Destroys every widget from index on and drops it from the list; the default of 0 clears them
    /// all, and index must not exceed Count for RemoveRange to succeed.
    /// </summary>
    void ClearLevelWidgets(int index = 0)
    {
        for (int i = index; i < LevelWidgets.Count; i++)
        {
            Destroy(LevelWidgets[i].gameObject);
        }
        LevelWidgets.RemoveRange(index, LevelWidgets.Count - index);
    }

    public void OnClick_stage(WorldMapLevelWidgetHandler handler)
    {
        DataContainer<Data.Root>.Data.currentLevel = handler.data;

        Scene.ChangeTo("PlayScene");
    }

    void OnClick_Back()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }
        Scene.ChangeTo("PackageScene");
    }

    void OnMsgEscape()
    {
        if (Scene.IsPopupOpen())
        {
            Scene.ClosePopup();
        }
        else
        {
            Scene.ChangeTo("PackageScene");
        }
    }
}
