/*
 * Each test starts from a fresh launch, chooses a package set, builds one block through
 * Widget.Create and SetData, and checks what BlockBoxHandler then shows or does. The tests cover
 * the sprite and move badge picked for each shape, move type and set; the direction arrows; how
 * the block's cells follow a target point; and how a destroyed block falls over the following
 * frames.
 */
using PriveLio;
using UnityEngine;
using Xunit;

public class BlockBoxTests
{
    /// <summary>
    /// The set is chosen first because, as the asserts show, the same shape gets different sprites
    /// in Klotski and Moves. The ints are read as x,y pairs, so 0,0,0,1 gives the cells (0,0) and
    /// (0,1); an odd last int is dropped by the integer division.
    /// </summary>
    static BlockBoxHandler Block(string set, bool clear, int moveType, params int[] xy)
    {
        Game.Choose(set);
        Point[] cells = new Point[xy.Length / 2];
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = new Point(xy[2 * i], xy[2 * i + 1]);
        }
        BlockBoxHandler block = Widget.Create<BlockBoxHandler>();
        block.SetData(cells, clear, moveType);
        return block;
    }

    /// <summary>
    /// Lists the cells as "x,y", separated by spaces and trimmed, for example "3,0 3,1 4,0 4,1" for
    /// a 2x2 block at column 3.
    /// </summary>
    static string Cells(BlockBoxHandler block)
    {
        string cells = "";
        foreach (Point point in block.currentPoint)
        {
            cells += point.x + "," + point.y + " ";
        }
        return cells.Trim();
    }

    [Fact]
    public void ShapeMoveTypeAndSetChooseTheSpriteAndBadge()
    {
        Game.Launch();
        Assert.Equal("block_green", Block("Klotski", false, 0, 0, 0).boxImage.spriteName);
        Assert.Equal("hinder", Block("Klotski", false, 3, 0, 0).boxImage.spriteName);
        Assert.Equal("block_blue", Block("Klotski", false, 0, 0, 0, 0, 1).boxImage.spriteName);
        BlockBoxHandler klotski = Block("Klotski", true, 1, 0, 0, 1, 0);
        Assert.Equal("block_red", klotski.boxImage.spriteName);
        Assert.False(klotski.objMoveType.activeSelf);

        // A two-cell Moves piece with move type 1 is expected to show its badge at x 2.5 and half
        // scale, with a collider one unit wide centred at 0.5.
        BlockBoxHandler pair = Block("Moves", false, 1, 0, 0, 1, 0);
        Assert.Equal("block_yellow", pair.boxImage.spriteName);
        Assert.Equal("yellow_leftright", pair.moveTypeImage.spriteName);
        Assert.True(pair.objMoveType.activeSelf && pair.moveTypeImage.gameObject.activeSelf);
        Assert.Equal(2.5f, pair.moveTypeImage.transform.localPosition.x);
        Assert.Equal(0.5f, pair.moveTypeImage.transform.localScale.x);
        Assert.Equal(new[] { 1f, 0.5f }, new[] { pair.collider.GetComponent<BoxCollider>().size.x, pair.GetComponent<BoxCollider>().center.x });

        BlockBoxHandler small = Block("Moves", true, 2, 0, 0);
        Assert.Equal("block_red_small", small.boxImage.spriteName);
        Assert.Equal("red_updown", small.moveTypeImage.spriteName);
        Assert.Equal("block_red_updown", Block("Moves", true, 1, 0, 0, 0, 1).boxImage.spriteName);
        // A 2x2 red piece keeps the badge at full scale, unlike the half-scale badge on the
        // two-cell yellow piece.
        BlockBoxHandler big = Block("Moves", true, 1, 0, 0, 0, 1, 1, 0, 1, 1);
        Assert.Equal("block_red", big.boxImage.spriteName);
        Assert.Equal(1f, big.moveTypeImage.transform.localScale.x);
        Assert.False(Block("Moves", false, 3, 0, 0).moveTypeImage.gameObject.activeSelf);
    }

    [Fact]
    public void OneDirectionArrowShowsAtATime()
    {
        Game.Launch();
        BlockBoxHandler block = Block("Klotski", false, 0, 0, 0);
        block.SetDirectionImage(3);
        Assert.Equal(new[] { false, false, true, false }, new[] { block.objUp.activeSelf, block.objDown.activeSelf, block.objLeft.activeSelf, block.objRight.activeSelf });
        block.SetDirectionImage(1);
        Assert.True(block.objUp.activeSelf && !block.objLeft.activeSelf);
        block.SetDirectionImage(0);
        Assert.False(block.objUp.activeSelf);
    }

    [Fact]
    public void CellsMoveByShapeAndMoveType()
    {
        Game.Launch();
        BlockBoxHandler big = Block("Klotski", false, 0, 0, 0, 0, 1, 1, 0, 1, 1);
        // SetPointLR takes only x from the point and SetPointUD only y: (3,9) moves the 2x2 block
        // from x 0 to 3 and leaves y at 0, then (9,2) moves y to 2 and keeps x at 3.
        big.SetPointLR(new Point(3, 9));
        Assert.Equal("3,0 3,1 4,0 4,1", Cells(big));
        big.SetPointUD(new Point(9, 2));
        Assert.Equal("3,2 3,3 4,2 4,3", Cells(big));

        BlockBoxHandler yellow = Block("Klotski", false, 0, 0, 0, 1, 0);
        yellow.SetPointUD(new Point(9, 5));
        Assert.Equal("0,5 1,5", Cells(yellow));
        BlockBoxHandler blue = Block("Klotski", false, 0, 0, 0, 0, 1);
        blue.SetPointLR(new Point(4, 9));
        Assert.Equal("4,0 4,1", Cells(blue));

        // SetCurrentPoint follows moveType: UpDown takes y (7,2 gives 4,2 4,3), LeftRight takes x
        // (1,9 gives 1,2 1,3), and All leaves the cells where they were.
        blue.moveType = BlockBoxHandler.eMoveType.UpDown;
        blue.SetCurrentPoint(new Point(7, 2));
        Assert.Equal("4,2 4,3", Cells(blue));
        blue.moveType = BlockBoxHandler.eMoveType.LeftRight;
        blue.SetCurrentPoint(new Point(1, 9));
        Assert.Equal("1,2 1,3", Cells(blue));
        blue.moveType = BlockBoxHandler.eMoveType.All;
        blue.SetCurrentPoint(new Point(5, 5));
        Assert.Equal("1,2 1,3", Cells(blue));
    }

    [Fact]
    public void ADestroyedPieceTumblesOffAndRisesOnAReversedLevel()
    {
        Game.Launch();
        Data.Package package = Game.Choose("Klotski").packages[0];
        Game.Root.currentLevel = package.levels[0];
        BlockBoxHandler block = Block("Klotski", false, 0, 0, 0);
        block.isDestory = true;
        // 62 frames of 1/30 s last about 2.07 s. The turn is checked to two decimals and by size
        // alone, since its direction is random.
        Game.Frames(62);
        Assert.Equal(800f, System.Math.Abs(block.transform.localRotation.eulerAngles.z), 2);
        Assert.Equal(-30f, block.transform.localPosition.z);
        Assert.Equal(-1.3f, block.boxImage.transform.localPosition.x);
        Game.Frames(30);
        float stopped = block.transform.position.y;
        Assert.True(stopped < -20);
        Game.Frames(5);
        Assert.Equal(stopped, block.transform.position.y);

        // Pieces tumble either way.
        System.Collections.Generic.HashSet<float> turns = new System.Collections.Generic.HashSet<float>();
        // Each piece is destroyed after two frames so it stops running during later frames; two
        // different signs among the 30 turns show that pieces spin both ways.
        for (int i = 0; i < 30; i++)
        {
            BlockBoxHandler piece = Block("Klotski", false, 0, 0, 0);
            piece.isDestory = true;
            Game.Frames(2);
            turns.Add(System.Math.Sign(piece.transform.localRotation.eulerAngles.z));
            Object.Destroy(piece.gameObject);
        }
        Assert.Equal(2, turns.Count);

        Game.Root.currentLevel = package.levels[7];
        BlockBoxHandler rising = Block("Klotski", false, 0, 0, 0);
        rising.isDestory = true;
        Game.Frames(60);
        Assert.True(rising.transform.position.y > 20);
    }
}
