/*
 * Checks the title scene: the looping wobble of the play button, and the daily reward and daily
 * present popups driven by saved dates and flags. It also covers the Play, store, rate and contact
 * buttons, the Facebook login and logout popup steps, and how the back key treats each popup. Each
 * test starts with Game.Launch, which lands on this scene, then changes saved prefs or login state
 * and re-enters with Scene.ChangeTo. Effects that leave no object on screen, such as sounds,
 * popups opened by name and opened links, are read from Game.log.
 */
using System;
using UnityEngine;
using Xunit;

public class MainSceneTests
{
    static float Turn
    {
        get { return GameObject.Find("MainScene/btnPlay").transform.localRotation.eulerAngles.z; }
    }

    /// <summary>
    /// Re-enters the title scene and reports whether the named popup exists afterwards. Each call
    /// is a fresh entry, so the saved prefs are read again.
    /// </summary>
    static bool EntryShows(string popup)
    {
        Scene.ChangeTo("MainScene");
        return GameObject.Find(popup) != null;
    }

    static void StartedDaysAgo(string key, int days)
    {
        // Stores a start time the given number of days back, plus one more minute, in the
        // yyyy/MM/dd HH:mm:ss form. The extra minute keeps the gap at no less than that many full
        // days.
        PlayerPrefs.SetString(key, DateTime.Now.AddDays(-days).AddMinutes(-1).ToString("yyyy/MM/dd HH:mm:ss"));
    }

    [Fact]
    public void EnteringWobblesThePlayButtonForeverAndShowsTheFirstDailyReward()
    {
        Game.Launch();

        Assert.NotNull(GameObject.Find("DailyRewardPopup"));
        Assert.True(Scene.IsBlocked);
        // Entering also cancels notifications and saves a reward start date when none was stored.
        Assert.Contains("Notifications: cancelled", Game.log.ToString());
        Assert.NotEqual("none", PlayerPrefs.GetString("dailyRewardStartDate", "none"));
        // The wobble is under way at the first check, and 91 frames later the button is back near
        // level.
        Assert.True(Turn > 1);
        Game.Frames(91);
        Assert.InRange(Turn, -0.5f, 0.5f);
        // Past six seconds the sequence starts again.
        Game.Frames(90);
        // Over the next 15 frames the largest absolute turn must pass one degree, which shows the
        // wobble has started over.
        float most = 0;
        for (int i = 0; i < 15; i++)
        {
            Game.Frames(1);
            most = Math.Max(most, Math.Abs(Turn));
        }
        Assert.True(most > 1);
    }

    [Fact]
    public void DailyRewardShowsEachDayUntilItsFlagIsSet()
    {
        Game.Launch();
        StartedDaysAgo("dailyRewardStartDate", 2);
        // The reward popup keeps showing on each entry until the flag for that day is set.
        Assert.True(EntryShows("DailyRewardPopup"));
        PlayerPrefs.SetInt("dailyReward2", 1);
        Assert.False(EntryShows("DailyRewardPopup"));

        // An unparsable date counts as day one.
        PlayerPrefs.SetString("dailyRewardStartDate", "not a date");
        Assert.True(EntryShows("DailyRewardPopup"));
        PlayerPrefs.SetInt("dailyReward1", 1);
        Assert.False(EntryShows("DailyRewardPopup"));
    }

    [Fact]
    public void AfterDaySixAPresentComesOnceADay()
    {
        Game.Launch();
        StartedDaysAgo("dailyRewardStartDate", 7);
        // Seven days back is past the reward days, so the present popup shows instead, and only
        // once. Moving its own date key back a day lets it show again, and the reward popup stays
        // hidden.
        Assert.True(EntryShows("DailyPresentPopup"));
        Assert.False(EntryShows("DailyPresentPopup"));
        StartedDaysAgo("dailyRewardDateTime", 1);
        Assert.True(EntryShows("DailyPresentPopup"));
        Assert.False(EntryShows("DailyRewardPopup"));
    }

    [Fact]
    public void PlayGoesToThePackageScreenAndButtonsSoundOnlyWithSfxOn()
    {
        Game.Launch();
        Game.Tap("MainScene", "OnClick_Play");
        Assert.Equal("PackageScene", Application.loadedLevelName);
        Assert.Contains("Sound: button_2", Game.log.ToString());

        Game.Root.options.record.sfx = false;
        Scene.ChangeTo("MainScene");
        // The log is cleared first so that the earlier Sound line does not count; with sfx off,
        // the same tap logs no sound.
        Game.log.GetStringBuilder().Clear();
        Game.Tap("MainScene", "OnClick_Play");
        Assert.DoesNotContain("Sound:", Game.log.ToString());
    }

    [Fact]
    public void FacebookLoginTakesTwoStepsThatTheBackKeyCannotClose()
    {
        Game.Launch();
        Scene.ClosePopup();
        Game.Tap("MainScene", "OnClick_FacebookConnect");
        // The back key does not close the first login step.
        Game.Escape();
        Assert.True(Scene.IsPopupOpen());
        Assert.Contains("Popup: FacebookConnectPopup LOGIN_STEP1", Game.log.ToString());

        // Answering yes moves on to the second step, which the back key cannot close either.
        // Answering yes there unblocks the scene.
        Scene.ClosePopup(true);
        Assert.Contains("Popup: FacebookConnectPopup LOGIN_STEP2", Game.log.ToString());
        Game.Escape();
        Assert.True(Scene.IsBlocked);
        Scene.ClosePopup(true);
        Assert.False(Scene.IsBlocked);

        // With nothing open, the back key brings up the exit popup.
        Game.Escape();
        Assert.NotNull(GameObject.Find("ExitPopup"));
    }

    [Fact]
    public void FacebookLogoutEndsOnNoAndGoesOnOnYes()
    {
        Game.Launch();
        Scene.ClosePopup();
        // A logged-in state makes the same button start the logout steps. Answering no at the
        // first step closes everything.
        FB.IsLoggedIn = true;
        Game.Tap("MainScene", "OnClick_FacebookConnect");
        Assert.Contains("Popup: FacebookConnectPopup LOGOUT_STEP1", Game.log.ToString());
        Scene.ClosePopup(false);
        Assert.False(Scene.IsPopupOpen());

        Game.Tap("MainScene", "OnClick_FacebookConnect");
        Scene.ClosePopup(true);
        Assert.Contains("Popup: FacebookConnectPopup LOGOUT_STEP2", Game.log.ToString());
        Game.Escape();
        // The second logout step is closed with no answer given.
        Scene.ClosePopup(null);
        Game.Escape();
        Assert.NotNull(GameObject.Find("ExitPopup"));
    }

    [Fact]
    public void StoreRateAndContactAndTheBackKey()
    {
        Game.Launch();
        // The back key closes the daily reward popup left open by the launch.
        Game.Escape();
        Assert.False(Scene.IsPopupOpen());

        Game.Tap("MainScene", "OnClick_Store");
        Assert.NotNull(GameObject.Find("StorePopup"));
        // The back key closes the store popup and lifts the block.
        Game.Escape();
        Assert.Null(GameObject.Find("StorePopup"));
        Assert.False(Scene.IsBlocked);

        Game.Tap("MainScene", "OnClickRate");
        // Rate opens the review popup with a false argument, as the log shows.
        Assert.Contains("Popup: ReviewPopup False", Game.log.ToString());
        Scene.ClosePopup();

        Game.Tap("MainScene", "OnClickContact");
        // Contact only opens a mail link, so the check reads the log.
        Assert.Contains("OpenURL: mailto:feedback@puzzlestudio.example", Game.log.ToString());

        Game.Escape();
        Assert.NotNull(GameObject.Find("ExitPopup"));
    }
}
