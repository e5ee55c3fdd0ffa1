/*
 * Drives one level button in a level list. SetData stores the level record, and DoDataExchange
 * draws it as locked or unlocked with hard-level art, the level number, stars, crown and click
 * collider. Start caches the resting local positions of the label, challenge mark, stars and crown
 * icon; OnDown_btn shifts them down and OnUp_btn restores them so the button looks pressed. A
 * click plays a sound when effects are on and hands this widget to the LevelSceneHandler on the
 * scene root. ShowPageClear plays a short unlock animation.
 */
using UnityEngine;
using System.Collections;

public class LevelWidgetHandler : MonoBehaviour,IHandlerBase, IWidget
{
	public Data.Level data;

	public GameObject[] star;

    [SerializeField]
    GameObject challenge;

    [SerializeField]
    tk2dSprite baseBlockUp;

	[SerializeField]
    tk2dSprite baseBlockDown;    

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
    tk2dTextMesh text;

    /// <summary>
    /// Working copies of the positions; only their y changes on press.
    /// </summary>
    Vector3 textPos = Vector3.zero;
    Vector3 challengePos = Vector3.zero;
    Vector3 star1Pos = Vector3.zero;
    Vector3 star2Pos = Vector3.zero;
    Vector3 star3Pos = Vector3.zero;
    Vector3 crownIconPos = Vector3.zero;

    /// <summary>
    /// Resting positions captured in Start. The press offset is always measured from these.
    /// </summary>
    Vector3 startTextPos = Vector3.zero;
    Vector3 startChallengePos = Vector3.zero;
    Vector3 startStar1Pos = Vector3.zero;
    Vector3 startStar2Pos = Vector3.zero;
    Vector3 startStar3Pos = Vector3.zero;
    Vector3 startCrownIconPos = Vector3.zero;

    void Start()
    {
        textPos = text.gameObject.transform.localPosition;
        challengePos = challenge.transform.localPosition;
        star1Pos = star1.gameObject.transform.localPosition;
        star2Pos = star2.gameObject.transform.localPosition;
        star3Pos = star3.gameObject.transform.localPosition;
        crownIconPos = crownIcon.transform.localPosition;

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
        baseBlockUp.SetSprite("btn_level_lock");
        DoDataExchange();
    }

    public void ShowPageClear()
    {
        StartCoroutine(UnlockLevel());
    }

    /// <summary>
    /// Swaps to the open sprite at once, then half a second later shows the number and hides the
    /// challenge mark. The collider and stars keep whatever DoDataExchange last set.
    /// </summary>
    IEnumerator UnlockLevel()
    {
        baseBlockUp.SetSprite("btn_level_open_idle");

        yield return new WaitForSeconds(0.5f);

        text.gameObject.SetActive(true);
        challenge.SetActive(false);
    }

    public void DoDataExchange()
    {
        if (data.record.unlock)
        {
            if (data.isHard == 1)
            {
                baseBlockUp.SetSprite("btn_level02_open_idle");                
                baseBlockDown.SetSprite("btn_level02_open_hover");                
            }
            else
            {
                baseBlockUp.SetSprite("btn_level_open_idle");
                baseBlockDown.SetSprite("btn_level_open_hover");
            }
            text.gameObject.SetActive(true);
            // num is zero-based, so level 0 is labelled 1. Commit applies the new text to the
            // mesh.
            text.text = (data.num + 1).ToString();                        
            text.Commit();
            // Only unlocked levels accept clicks.
            collider.enabled = true;
            challenge.SetActive(true);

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
        }
        else
        {
            if (data.isHard == 1)
            {
                baseBlockUp.SetSprite("btn_level_lock_fire");
                baseBlockDown.SetSprite("btn_level_lock_fire");
            }
            else
            {
                baseBlockUp.SetSprite("btn_level_lock");
                baseBlockDown.SetSprite("btn_level_lock");
            }

            text.gameObject.SetActive(false);
            collider.enabled = false;
            challenge.SetActive(false);
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
        }

        // The crown follows the record in both states, even on a locked level.
        crown.SetActive(data.record.crown);
    }

    void OnClick_Self()
    {
		if(DataContainer<Data.Root>.Data.options.record.sfx == true )
		{
			Sound.Play("button_2", 1, 1, false);
		}

        // Expects the scene root above the parent to carry a LevelSceneHandler.
        LevelSceneHandler handler = Scene.FindSceneRoot(this.transform.parent.gameObject).GetComponent<LevelSceneHandler>();
        handler.OnClick_stage(this);        
    }

    private void OnDown_btn()
    {
        // Each press offsets the cached resting y by 0.12, not the current y. A resting 0.50
        // becomes 0.38 on every press, so repeated presses do not sink further.
        textPos.y = startTextPos.y - 0.12f;
        challengePos.y = startChallengePos.y - 0.12f;
        star1Pos.y = startStar1Pos.y - 0.12f;
        star2Pos.y = startStar2Pos.y - 0.12f;
        star3Pos.y = startStar3Pos.y - 0.12f;
        crownIconPos.y = startCrownIconPos.y - 0.12f;

        text.gameObject.transform.localPosition = textPos;
        challenge.transform.localPosition = challengePos;
        star1.gameObject.transform.localPosition = star1Pos;
        star2.gameObject.transform.localPosition = star2Pos;
        star3.gameObject.transform.localPosition = star3Pos;
        crownIcon.transform.localPosition = crownIconPos;
    }

    private void OnUp_btn()
    {
        text.gameObject.transform.localPosition = startTextPos;
        challenge.transform.localPosition = startChallengePos;
        star1.gameObject.transform.localPosition = startStar1Pos;
        star2.gameObject.transform.localPosition = startStar2Pos;
        star3.gameObject.transform.localPosition = startStar3Pos;
        crownIcon.transform.localPosition = startCrownIconPos;
    }
}
