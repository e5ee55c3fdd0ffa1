/*
 * Drives the level select scene through the Game and Scene helpers and checks what it draws. It
 * covers one page per unlocked package, page titles, level button sprites and marks, swiping,
 * tapping, the unlock package popup and the back key. Most tests call Klotski, then edit level
 * records before Scene.ChangeTo builds the scene, because the scene reads those records on entry.
 * Results come back as object paths under the scroll root, sprite names, label text and strings
 * saved to PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class LevelSceneTests
{
    /// <summary>
    /// Scene path of the paged scroll. Page0 adds the first page and a trailing slash, so child
    /// names can be appended directly.
    /// </summary>
    const string Scroll = "LevelScene/Form/AnchorMC/scroll";
    const string Page0 = Scroll + "/Page0/";

    static tk2dUIScrollPage Pager
    {
        // Looked up again on each read, so after a scene change it finds the pager of the current
        // LevelScene.
        get { return GameObject.Find(Scroll).GetComponent<tk2dUIScrollPage>(); }
    }

    /// <summary>
    /// Launches a fresh game, picks the Klotski set and flags packages 0 to unlockedPackages-1 as
    /// unlocked. It returns the set so the caller can edit records before entering the scene.
    /// </summary>
    static Data.Packageset Klotski(int unlockedPackages)
    {
        Game.Launch();
        Data.Packageset klotski = Game.Choose("Klotski");
        for (int i = 0; i < unlockedPackages; i++)
        {
            klotski.packages[i].record.isUnlockedPackage = true;
        }
        return klotski;
    }

    [Fact]
    public void EnteringShowsAPagePerUnlockedPackageOnTheLastPageViewed()
    {
        Data.Packageset klotski = Klotski(2);
        // The set's saved page is 1, so the scene opens on the second package instead of the
        // first.
        klotski.record.pages[0] = 1;
        // These marks sit on the page being entered, so they produce the 3/60 and 1/20 totals
        // checked below.
        klotski.packages[1].levels[0].record.star = 3;
        klotski.packages[1].levels[0].record.crown = true;
        Scene.ChangeTo("LevelScene");

        Assert.True(Game.Shown(Scroll + "/PageIcons"));
        Assert.False(Game.Shown(Scroll + "/Page0"));
        Assert.True(Game.Shown(Scroll + "/Page1"));
        // Only two packages are unlocked, so no third page object exists at all.
        Assert.Null(GameObject.Find(Scroll + "/Page2"));
        // Totals count the current package only: 3 of 60 possible stars and 1 of 20 crowns, both
        // from the single level edited above.
        Assert.Equal("3/60", Game.Text("LevelScene/totalStar"));
        Assert.Equal("1/20", Game.Text("LevelScene/totalCrown"));
        // Entering the scene saves the chosen set's name as the last played package.
        Assert.Equal("Klotski", PlayerPrefs.GetString("LastPlayPackage"));
    }

    [Fact]
    public void WithNoSetChosenTheFirstSetShowsOnePageWithoutIcons()
    {
        // Nothing is chosen here, so the scene falls back to the first set, named Tutorial.
        Game.Launch();
        Scene.ChangeTo("LevelScene");
        Assert.Equal("Tutorial", Game.Root.currentPackageset.name);
        Assert.True(Game.Shown(Page0 + "Level0"));
        // With a single page, the page icons stay hidden.
        Assert.False(Game.Shown(Scroll + "/PageIcons"));
    }

    [Fact]
    public void PagesAreLetteredAndOnlyKlotskiUsesItsOwnTitle()
    {
        Klotski(2);
        Scene.ChangeTo("LevelScene");
        Pager.ChangePage(1, true);
        // Klotski pages show a letter title, B for the second page, and the Set badge in place of
        // the plain title.
        Assert.Equal("B", Game.Text(Scroll + "/Page1/classicTitle"));
        Assert.True(Game.Shown(Scroll + "/Page1/Set"));
        Assert.False(Game.Shown(Scroll + "/Page1/title"));

        // Choosing Rookie switches the current set, and re-entering rebuilds the pages. Rookie's
        // first page uses the plain title, made of its name and a letter, and shows neither the
        // badge nor the letter title.
        Game.Choose("Rookie");
        Scene.ChangeTo("LevelScene");
        Assert.Equal("Rookie A", Game.Text(Page0 + "title"));
        Assert.False(Game.Shown(Page0 + "Set"));
        Assert.False(Game.Shown(Page0 + "classicTitle"));
    }

    [Fact]
    public void LevelButtonsShowLockHardNumberStarsAndCrownAndUnlockAfterTheLevelBefore()
    {
        Data.Packageset klotski = Klotski(1);
        klotski.packages[0].levels[0].record.bestmove = 30;
        klotski.packages[0].levels[0].record.star = 2;
        klotski.packages[0].levels[0].record.crown = true;
        klotski.packages[0].levels[9].record.unlock = true;
        Scene.ChangeTo("LevelScene");

        // Buttons are numbered from 1, so the level at index 0 shows the text 1.
        Assert.Equal("1", Game.Text(Page0 + "Level0/text"));
        Assert.Equal("btn_level_open_idle", Game.Sprite(Page0 + "Level0/baseBlockUp"));
        Assert.True(Game.Shown(Page0 + "Level0/star2"));
        Assert.False(Game.Shown(Page0 + "Level0/star3"));
        Assert.True(Game.Shown(Page0 + "Level0/crown"));

        // A best move on level 0 opens level 1, and that unlock is saved to PlayerPrefs.
        Assert.True(Game.Shown(Page0 + "Level1/text"));
        Assert.False(Game.Shown(Page0 + "Level1/crown"));
        Assert.Contains("\"unlock\":true", PlayerPrefs.GetString("Level1_0_1"));

        // Level 2 follows an unsolved level, so it shows the lock sprite and no number, and its
        // collider is disabled, which blocks taps.
        Assert.False(Game.Shown(Page0 + "Level2/text"));
        Assert.False(GameObject.Find(Page0 + "Level2").GetComponent<Collider>().enabled);
        Assert.Equal("btn_level_lock", Game.Sprite(Page0 + "Level2/baseBlockUp"));
        // While locked, level 4 shows the fire lock sprite. Level 9, flagged unlocked, uses the
        // level02 open sprite instead of the ordinary one.
        Assert.Equal("btn_level_lock_fire", Game.Sprite(Page0 + "Level4/baseBlockUp"));
        Assert.Equal("btn_level02_open_idle", Game.Sprite(Page0 + "Level9/baseBlockUp"));
    }

    [Fact]
    public void APageOpensAfterTheLastLevelOfThePageBefore()
    {
        Data.Packageset klotski = Klotski(2);
        Scene.ChangeTo("LevelScene");
        Pager.ChangePage(1);
        // No level of package 0 is solved yet, so the first level of page 1 stays locked.
        Assert.False(Game.Shown(Scroll + "/Page1/Level0/text"));

        // A best move on level 19, the last level of page 0, opens the first level of page 1. The
        // second ChangePage call redraws the page from the changed record.
        klotski.packages[0].levels[19].record.bestmove = 80;
        Pager.ChangePage(1);
        Assert.True(Game.Shown(Scroll + "/Page1/Level0/text"));
    }

    [Fact]
    public void SwipingShowsThatPagesPackageAndItsTotals()
    {
        Data.Packageset klotski = Klotski(2);
        klotski.packages[1].levels[0].record.star = 2;
        Scene.ChangeTo("LevelScene");
        // Totals start on package 0, which has no stars, so the 2 stars on package 1 are not
        // counted yet.
        Assert.Equal("0/60", Game.Text("LevelScene/totalStar"));

        // Page 5 is past the last of the two pages, and the pager settles on page 1.
        Pager.ChangePage(5, true);
        Assert.False(Game.Shown(Scroll + "/Page0"));
        Assert.True(Game.Shown(Scroll + "/Page1"));
        // The swipe also switches the current package, and the totals then follow it.
        Assert.Same(klotski.packages[1], Game.Root.currentPackage);
        Assert.Equal("2/60", Game.Text("LevelScene/totalStar"));
    }

    [Fact]
    public void TappingALevelPlaysIt()
    {
        Data.Packageset klotski = Klotski(1);
        Scene.ChangeTo("LevelScene");
        // The level button's tap makes that level the current one and loads the play scene.
        Game.Tap(Page0 + "Level0", "OnClick_Self");
        Assert.Equal("PlayScene", Application.loadedLevelName);
        Assert.Same(klotski.packages[0].levels[0], Game.Root.currentLevel);
    }

    [Fact]
    public void UnlockPackageOpensAndSavesTheNextPackageAndShowsTheSwipeTutorialOnce()
    {
        Klotski(1);
        // The second argument opens the scene with the unlock package popup. The swipe tutorial
        // waits until the popup closes.
        Scene.ChangeTo("LevelScene", "UnlockPackage");
        Assert.NotNull(GameObject.Find("UnlockPackagePopup"));
        Assert.False(Game.Shown("LevelScene/tutorial"));

        // Closing the popup unlocks package 1 and moves the saved page to 1. It also saves the
        // package and its first level, then shows the page icons and the tutorial.
        Scene.ClosePopup();
        Assert.True(Game.Shown(Scroll + "/Page1/Level0/text"));
        Assert.True(Game.Shown(Scroll + "/PageIcons"));
        Assert.True(Game.Shown("LevelScene/tutorial"));
        Assert.Equal("{\"pages\":[1]}", PlayerPrefs.GetString("Packageset1"));
        Assert.Contains("\"isUnlockedPackage\":true", PlayerPrefs.GetString("Package1_1"));
        Assert.Contains("\"unlock\":true", PlayerPrefs.GetString("Level1_1_0"));

        Game.Tap("LevelScene", "OnClick_tutorial");
        Assert.False(Game.Shown("LevelScene/tutorial"));

        // A second unlock adds a third page, but the tutorial does not come back once it has been
        // dismissed.
        Scene.ChangeTo("LevelScene", "UnlockPackage");
        Scene.ClosePopup();
        Assert.True(Game.Shown(Scroll + "/Page2"));
        Assert.False(Game.Shown("LevelScene/tutorial"));
    }

    [Fact]
    public void BackKeyClosesAPopupElseLeavesAsBackDoes()
    {
        Klotski(1);
        Scene.ChangeTo("LevelScene", "UnlockPackage");
        // While a popup is open, the first back key only closes it. The second back key leaves for
        // PackageScene, as the Back button does, and the button also plays its sound.
        Game.Escape();
        Assert.False(Scene.IsPopupOpen());
        Assert.Equal("LevelScene", Application.loadedLevelName);
        Game.Escape();
        Assert.Equal("PackageScene", Application.loadedLevelName);

        Scene.ChangeTo("LevelScene");
        Game.Tap("LevelScene", "OnClick_Back");
        Assert.Equal("PackageScene", Application.loadedLevelName);
        Assert.Contains("Sound: button_2", Game.log.ToString());
    }

    [Fact]
    public void PressingLowersTheButtonAndPageClearOpensItAfterHalfASecond()
    {
        Klotski(1);
        Scene.ChangeTo("LevelScene");
        Game.Frames(1);
        // Pressing drops the number label to -0.12, and releasing puts it back at 0.
        Game.Tap(Page0 + "Level0", "OnDown_btn");
        Assert.Equal(-0.12f, Game.Position(Page0 + "Level0/text").y);
        Game.Tap(Page0 + "Level0", "OnUp_btn");
        Assert.Equal(0, Game.Position(Page0 + "Level0/text").y);

        // ShowPageClear first draws level 1 open with its number hidden. After 16 frames, about
        // half a second, the number appears without a crown or a challenge mark.
        Game.Tap(Page0 + "Level1", "ShowPageClear");
        Assert.Equal("btn_level_open_idle", Game.Sprite(Page0 + "Level1/baseBlockUp"));
        Assert.False(Game.Shown(Page0 + "Level1/text"));
        Game.Frames(16);
        Assert.True(Game.Shown(Page0 + "Level1/text"));
        Assert.False(Game.Shown(Page0 + "Level1/crown"));
        Assert.False(Game.Shown(Page0 + "Level1/challenge"));
    }
}
