/*
 * Checks the world map scene, which lays out one package's levels as tiles along a path that
 * snakes back and forth. It covers tile positions and connecting line sprites, the scroll offset,
 * star and crown totals, and tile lock, hard, fire and reverse marks. It also covers the package
 * clear popup, tapping, the back key and the pressed look. Master picks a package, tests edit its
 * level records, and then Scene.ChangeTo builds the map. Positions and sprites are read back
 * through paths under contentsArea.
 */
using UnityEngine;
using Xunit;

public class WorldMapTests
{
    const string Map = "LevelWorldMapScene/contentsArea/";

    /// <summary>
    /// Launches the game, chooses the Master set and returns its first package. Master stays the
    /// current set for the next scene change.
    /// </summary>
    static Data.Package Master()
    {
        Game.Launch();
        return Game.Choose("Master").packages[0];
    }

    [Fact]
    public void EnteringLaysOutTheFirstPackageAsASnakeScrolledToTheResumeLevel()
    {
        Data.Package package = Master();
        package.record.resumeLevelNum = 9;
        package.levels[0].record.bestmove = 20;
        package.levels[0].record.star = 3;
        // Resume level 9 decides the scroll offset of 15.75 checked below, and the 3 stars on
        // level 0 give the 3/60 total.
        Scene.ChangeTo("LevelWorldMapScene");

        // Rows run three tiles wide and turn at each end. Level 0 sits at x -4 and level 2 at 4,
        // then level 3 steps up 5.5 to -172, and that row runs back to level 5 at -4.
        Assert.Equal(new[] { -4f, -177.5f }, new[] { Game.Position(Map + "level0").x, Game.Position(Map + "level0").y });
        Assert.Equal(4f, Game.Position(Map + "level2").x);
        Assert.Equal(new[] { 4f, -172f }, new[] { Game.Position(Map + "level3").x, Game.Position(Map + "level3").y });
        Assert.Equal(-4f, Game.Position(Map + "level5").x);
        // Lines follow the snake: right lines inside a row, an up line on the turning tile, a left
        // line on the way back, and no line after the last level.
        Assert.Equal("level_line01", Game.Sprite(Map + "level0/lineRight"));
        Assert.Equal("level_line04", Game.Sprite(Map + "level2/lineUp"));
        Assert.False(Game.Shown(Map + "level2/lineRight"));
        Assert.Equal("level_line02", Game.Sprite(Map + "level3/lineLeft"));
        Assert.False(Game.Shown(Map + "level19/lineRight"));

        Assert.Equal(15.75f, Game.Position("LevelWorldMapScene/contentsArea").y);
        Assert.Equal("3/60", Game.Text("LevelWorldMapScene/totalStar"));
        Assert.Equal("0/20", Game.Text("LevelWorldMapScene/totalCrown"));
        Assert.Equal("Master", Game.Text("LevelWorldMapScene/packageName"));
    }

    [Fact]
    public void OtherSetsStartHigherWithShorterRows()
    {
        Game.Launch();
        Game.Choose("Rookie");
        Scene.ChangeTo("LevelWorldMapScene");
        // Rookie starts level 0 at y -84.5 instead of -177.5, with a content offset of 30 and a
        // content length of 87.
        Assert.Equal(-84.5f, Game.Position(Map + "level0").y);
        Assert.Equal(30f, Game.Position("LevelWorldMapScene/contentsArea").y);
        Assert.Equal(87f, GameObject.Find("LevelWorldMapScene/scrollView").GetComponent<tk2dUIScrollableArea>().ContentLength);
    }

    [Fact]
    public void TilesShowLockHardFireReverseStarsAndCrown()
    {
        Data.Package package = Master();
        package.levels[0].record.star = 2;
        package.levels[0].record.crown = true;
        package.levels[9].record.unlock = true;
        Scene.ChangeTo("LevelWorldMapScene");

        // Only a best move counts as solving. Level 0 has stars and a crown but no best move, so
        // level 1 stays locked and its collider is off.
        Assert.False(Game.Shown(Map + "level0/lockBG"));
        Assert.True(Game.Shown(Map + "level0/star2"));
        Assert.False(Game.Shown(Map + "level0/star3"));
        Assert.True(Game.Shown(Map + "level0/crown"));
        Assert.True(Game.Shown(Map + "level1/lockBG"));
        Assert.False(Game.Shown(Map + "level1/crown"));
        Assert.False(GameObject.Find(Map + "level1").GetComponent<Collider>().enabled);
        // Level 4 shows fire while locked. Level 9, flagged unlocked, shows the hard title without
        // fire.
        Assert.True(Game.Shown(Map + "level4/fire"));
        Assert.True(Game.Shown(Map + "level9/hardTitleBG"));
        Assert.False(Game.Shown(Map + "level9/fire"));

        // Level 7's thumbnail is turned 180 degrees and shifted to x 0.83, and it shows the
        // reverse icon; level 0 shows neither.
        Assert.True(Game.Shown(Map + "level7/reverseIconUp"));
        Assert.Equal(180f, GameObject.Find(Map + "level7/thumbnail").transform.rotation.eulerAngles.z);
        Assert.Equal(0.83f, Game.Position(Map + "level7/thumbnail").x);
        Assert.False(Game.Shown(Map + "level0/reverseIconUp"));
        Assert.Null(GameObject.Find(Map + "level0/mesh").GetComponent<MeshFilter>().mesh);
    }

    [Fact]
    public void ClearingTheLastLevelShowsPackageClearUntilTheSetIsMarkedClear()
    {
        Data.Package package = Master();
        package.levels[19].record.bestmove = 40;
        // A best move on level 19, the last level, makes entry show the package clear popup, and
        // closing it returns to the package screen. Setting the Master_Clear flag stops the popup.
        Scene.ChangeTo("LevelWorldMapScene");
        Assert.NotNull(GameObject.Find("PackageClearPopup"));
        Scene.ClosePopup();
        Assert.Equal("PackageScene", Application.loadedLevelName);

        PlayerPrefs.SetInt("Master_Clear", 1);
        Scene.ChangeTo("LevelWorldMapScene");
        Assert.False(Scene.IsPopupOpen());
    }

    [Fact]
    public void TappingATilePlaysIt()
    {
        Data.Package package = Master();
        Scene.ChangeTo("LevelWorldMapScene");
        Game.Tap(Map + "level3", "OnClick_Self");
        Assert.Equal("PlayScene", Application.loadedLevelName);
        Assert.Same(package.levels[3], Game.Root.currentLevel);
    }

    [Fact]
    public void BackKeyClosesAPopupElseLeavesAsBackDoes()
    {
        Master().levels[19].record.bestmove = 40;
        Scene.ChangeTo("LevelWorldMapScene");
        // With the clear popup open, the back key still ends on PackageScene, since closing that
        // popup leaves the map. With the flag set and no popup, the back key leaves as well.
        Game.Escape();
        Assert.Equal("PackageScene", Application.loadedLevelName);

        PlayerPrefs.SetInt("Master_Clear", 1);
        Scene.ChangeTo("LevelWorldMapScene");
        Game.Escape();
        Assert.Equal("PackageScene", Application.loadedLevelName);

        Scene.ChangeTo("LevelWorldMapScene");
        Game.Tap("LevelWorldMapScene", "OnClick_Back");
        Assert.Equal("PackageScene", Application.loadedLevelName);
    }

    [Fact]
    public void PressingLowersTheTile()
    {
        Master();
        Scene.ChangeTo("LevelWorldMapScene");
        Game.Frames(1);
        // Pressing lowers the thumbnail from -0.907 to about -1.027 and the number from 0 to
        // -0.12, the same 0.12 drop for both; releasing restores them.
        Game.Tap(Map + "level0", "OnDown_btn");
        Assert.Equal(-1.027f, Game.Position(Map + "level0/thumbnail").y, 3);
        Assert.Equal(-0.12f, Game.Position(Map + "level0/text").y);
        Game.Tap(Map + "level0", "OnUp_btn");
        Assert.Equal(-0.907f, Game.Position(Map + "level0/thumbnail").y);
        Assert.Equal(0, Game.Position(Map + "level0/text").y);
    }
}
