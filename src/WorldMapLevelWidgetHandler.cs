/*
 * Drives one level node on a world map. DoDataExchange loads the level's thumbnail mesh, writes
 * its number, and shows it locked or unlocked with hard-title, fire, star, crown and
 * lock-background art. SetLine draws the connector from this node, except on the package's last
 * level. Pressing shifts cached positions down by 0.12, and a click passes this node to the
 * LevelWorldMapSceneHandler on the scene root. Each time data is applied, SetThumbnailPosition
 * resets the thumbnail's resting position, so the press offset follows the thumbnail's
 * orientation.
 */
using UnityEngine;

public class WorldMapLevelWidgetHandler : MonoBehaviour, IHandlerBase, IWidget
{
    public Data.Level data;

    public GameObject[] star;

    [SerializeField]
    tk2dSprite star1;
    [SerializeField]
    tk2dSprite star2;
    [SerializeField]
    tk2dSprite star3;

    [SerializeField]
    GameObject crown;
    [SerializeField]
    GameObject crownIcon;

    [SerializeField]
    TextMesh text;

    [SerializeField]
    GameObject lockBG;

    [SerializeField]
    GameObject fire;

    [SerializeField]
    tk2dSprite lineLeft;
    [SerializeField]
    tk2dSprite lineRight;
    [SerializeField]
    tk2dSprite lineUp;
    [SerializeField]
    tk2dSprite lineDown;

    public GameObject thumbnail;
    public GameObject mesh;

    public GameObject hardTitleBG;
    public GameObject reverseIconUp;
    public GameObject reverseIconDown;

    /// <summary>
    /// Working copies of the positions; only their y changes on press.
    /// </summary>
    Vector3 hardTitleBgPos = Vector3.zero;
    Vector3 thumbnailPos = Vector3.zero;
    Vector3 textPos = Vector3.zero;
    Vector3 challengePos = Vector3.zero;
    Vector3 star1Pos = Vector3.zero;
    Vector3 star2Pos = Vector3.zero;
    Vector3 star3Pos = Vector3.zero;
    Vector3 crownIconPos = Vector3.zero;

    /// <summary>
    /// Resting positions. The thumbnail's entry is rewritten by SetThumbnailPosition each time data
    /// is applied.
    /// </summary>
    Vector3 startHardTitleBgPos = Vector3.zero;
    Vector3 startThumbnailPos = Vector3.zero;
    Vector3 startTextPos = Vector3.zero;
    Vector3 startChallengePos = Vector3.zero;
    Vector3 startStar1Pos = Vector3.zero;
    Vector3 startStar2Pos = Vector3.zero;
    Vector3 startStar3Pos = Vector3.zero;
    Vector3 startCrownIconPos = Vector3.zero;

    /// <summary>
    /// If SetData ran before Start, the thumbnail position read here is the one
    /// SetThumbnailPosition placed, so both orders end with the same resting spot.
    /// </summary>
    void Start()
    {
        hardTitleBgPos = hardTitleBG.transform.localPosition;
        thumbnailPos = thumbnail.transform.localPosition;
        textPos = text.gameObject.transform.localPosition;
        star1Pos = star1.gameObject.transform.localPosition;
        star2Pos = star2.gameObject.transform.localPosition;
        star3Pos = star3.gameObject.transform.localPosition;
        crownIconPos = crownIcon.transform.localPosition;

        startHardTitleBgPos = hardTitleBgPos;
        startThumbnailPos = thumbnailPos;
        startTextPos = textPos;
        startChallengePos = challengePos;
        startStar1Pos = star1Pos;
        startStar2Pos = star2Pos;
        startStar3Pos = star3Pos;
        startCrownIconPos = crownIconPos;
    }

    public void SetData(Data.Level _data)
    {
        data = _data;
        DoDataExchange();
    }

    /// <summary>
    /// Hides all four connectors first, so at most one is visible after the call.
    /// </summary>
    public void SetLine(string direction)
    {
        lineLeft.gameObject.SetActive(false);
        lineRight.gameObject.SetActive(false);
        lineUp.gameObject.SetActive(false);
        lineDown.gameObject.SetActive(false);

        // The last level of the current package gets no line.
        int levelCount = DataContainer<Data.Root>.Data.currentPackage.levels.Length;

        if (levelCount - 1 == data.num)
        {
            return;
        }

        if (direction.Contains("left"))
        {
            lineLeft.gameObject.SetActive(true);

            if (data.record.bestmove < 9999)
            {
                lineLeft.SetSprite("level_line01");
            }
            else
            {
                lineLeft.SetSprite("level_line02");
            }
        }
        else if (direction.Contains("right"))
        {
            lineRight.gameObject.SetActive(true);

            if (data.record.bestmove < 9999)
            {
                lineRight.SetSprite("level_line01");
            }
            else
            {
                lineRight.SetSprite("level_line02");
            }
        }
        else if (direction.Contains("up"))
        {
            lineUp.gameObject.SetActive(true);

            if (data.record.bestmove < 9999)
            {
                lineUp.SetSprite("level_line03");
            }
            else
            {
                lineUp.SetSprite("level_line04");
            }
        }
        else if (direction.Contains("down"))
        {
            lineDown.gameObject.SetActive(true);

            if (data.record.bestmove < 9999)
            {
                lineDown.SetSprite("level_line03");
            }
            else
            {
                lineDown.SetSprite("level_line04");
            }
        }
    }

    public void DoDataExchange()
    {
        // The thumbnail is refreshed on every data pass, locked or not.
        SetThumbnailPosition();

        // The label is set even on locked levels; num 0 shows as 1.
        text.text = (data.num + 1).ToString();

        if (data.record.unlock)
        {
            // Unlocked levels show the hard title only when hard, never the fire, and enable
            // clicks.
            if (data.isHard == 1)
            {
                hardTitleBG.SetActive(true);
            }
            else
            {
                hardTitleBG.SetActive(false);
            }
            fire.SetActive(false);
            collider.enabled = true;

            // Star values 1 to 3 light that many icons. A value of 0 or above 3 shows none.
            if (data.record.star == 3)
            {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
            }
            else if (data.record.star == 2)
            {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(false);
            }
            else if (data.record.star == 1)
            {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
            }
            else
            {
                star1.gameObject.SetActive(false);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
            }

            lockBG.SetActive(false);
        }
        else
        {
            // Locked hard levels show both the fire and the hard title. Locked levels cannot be
            // clicked and show the lock background.
            if (data.isHard == 1)
            {
                fire.SetActive(true);
                hardTitleBG.SetActive(true);
            }
            else
            {
                fire.SetActive(false);
                hardTitleBG.SetActive(false);
            }

            collider.enabled = false;
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);

            lockBG.SetActive(true);
        }

        // The crown follows the record in both states.
        crown.SetActive(data.record.crown);
    }

    /// <summary>
    /// Scales the thumbnail to 0.165. For reverse levels it also turns the thumbnail 180 degrees
    /// about z, shows both reverse icons and moves it to its own offset. Non-reverse levels get no
    /// rotation and the other offset. Then it loads the mesh for this level.
    /// </summary>
    private void SetThumbnailPosition()
    {
        string number = DataContainer<Data.Root>.Data.currentPackageset.num.ToString();
        string name = DataContainer<Data.Root>.Data.currentPackage.name;
        string levelNumber = data.num.ToString();

        thumbnail.transform.localScale = Vector3.one * 0.165f;

        if (data.isReverse == 1)
        {
            reverseIconUp.SetActive(true);
            reverseIconDown.SetActive(true);

            thumbnail.transform.rotation = Quaternion.Euler(0, 0, 180);
            thumbnail.transform.localPosition = new Vector3(0.83f, 1.17f, -1f);
        }
        else
        {
            reverseIconUp.SetActive(false);
            reverseIconDown.SetActive(false);
            thumbnail.transform.rotation = Quaternion.identity;
            thumbnail.transform.localPosition = new Vector3(-0.834f, -0.907f, -1f);
        }

        // Records the new spot as the resting position so presses offset from where the thumbnail
        // now sits.
        thumbnailPos = thumbnail.transform.localPosition;
        startThumbnailPos = thumbnailPos;

        MeshFilter meshFilter = mesh.GetComponent<MeshFilter>();
        // The path is thumb/lv_thumb_ plus the package name, set num and unshifted level num
        // joined by underscores, e.g. package Alpha, set 2, level 0 loads
        // thumb/lv_thumb_Alpha_2_0. Resources.Load returns null when nothing exists at the path,
        // and the as-cast yields null for a non-mesh asset; either way the filter gets null.
        meshFilter.mesh = Resources.Load("thumb/lv_thumb_" + name + "_" + number + "_" + levelNumber) as Mesh;
    }

    void OnClick_Self()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx == true)
        {
            Sound.Play("button_2", 1, 1, false);
        }

        // Expects the scene root above the parent to carry a LevelWorldMapSceneHandler.
        LevelWorldMapSceneHandler handler = Scene.FindSceneRoot(this.transform.parent.gameObject).GetComponent<LevelWorldMapSceneHandler>();
        handler.OnClick_stage(this);
    }

    /// <summary>
    /// Offsets each cached resting y by 0.12, including the hard title and thumbnail, so repeated
    /// presses do not drift.
    /// </summary>
    private void OnDown_btn()
    {
        hardTitleBgPos.y = startHardTitleBgPos.y - 0.12f;
        thumbnailPos.y = startThumbnailPos.y - 0.12f;
        textPos.y = startTextPos.y - 0.12f;
        challengePos.y = startChallengePos.y - 0.12f;
        star1Pos.y = startStar1Pos.y - 0.12f;
        star2Pos.y = startStar2Pos.y - 0.12f;
        star3Pos.y = startStar3Pos.y - 0.12f;
        crownIconPos.y = startCrownIconPos.y - 0.12f;

        hardTitleBG.transform.localPosition = hardTitleBgPos;
        thumbnail.transform.localPosition = thumbnailPos;
        text.gameObject.transform.localPosition = textPos;
        star1.gameObject.transform.localPosition = star1Pos;
        star2.gameObject.transform.localPosition = star2Pos;
        star3.gameObject.transform.localPosition = star3Pos;
        crownIcon.transform.localPosition = crownIconPos;
    }

    /// <summary>
    /// Puts every pressed element back at its resting position.
    /// </summary>
    private void OnUp_btn()
    {
        hardTitleBG.transform.localPosition = startHardTitleBgPos;
        thumbnail.transform.localPosition = startThumbnailPos;
        text.gameObject.transform.localPosition = startTextPos;
        star1.gameObject.transform.localPosition = startStar1Pos;
        star2.gameObject.transform.localPosition = startStar2Pos;
        star3.gameObject.transform.localPosition = startStar3Pos;
        crownIcon.transform.localPosition = startCrownIconPos;
    }
}
