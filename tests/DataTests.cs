/*
 * Records of a Rookie level, package and package set are stored through each one's SaveContext.
 * Relaunch, unlike Launch, keeps PlayerPrefs, so the new launch should read these values back. An
 * untouched level should keep its default best move of 9999, and sound effects stay on.
 */
using Xunit;

public class DataTests
{
    [Fact]
    public void ProgressSavedWithSaveContextIsThereAtTheNextLaunch()
    {
        Game.Launch();
        Data.Packageset rookie = Game.Choose("Rookie");
        Data.Level level = rookie.packages[0].levels[3];
        level.record.bestmove = 42;
        level.record.star = 3;
        level.record.crown = true;
        level.record.unlock = true;
        level.SaveContext();
        rookie.packages[1].record.isUnlockedPackage = true;
        rookie.packages[1].SaveContext();
        rookie.record.pages[0] = 1;
        rookie.SaveContext();

        Game.Relaunch();
        // The record is read again from the new root, where the test expects index 2 to be the
        // Rookie set.
        rookie = Game.Root.packagesets[2];
        level = rookie.packages[0].levels[3];
        Assert.Equal(new object[] { 42, 3, true, true }, new object[] { level.record.bestmove, level.record.star, level.record.crown, level.record.unlock });
        Assert.True(rookie.packages[1].record.isUnlockedPackage);
        Assert.Equal(1, rookie.record.pages[0]);
        Assert.Equal(9999, rookie.packages[0].levels[4].record.bestmove);
        Assert.True(Game.Root.options.record.sfx);
    }
}
