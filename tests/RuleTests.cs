using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Game;

// The rules that the jobs rest on.
public class RuleTests
{
    [Theory]
    // A pair in a row, and a third that can slide in at either end.
    [InlineData(false, 3, 3, 4, 3, 2, 2)]
    [InlineData(false, 3, 3, 4, 3, 2, 4)]
    [InlineData(false, 3, 3, 4, 3, 1, 3)]
    [InlineData(false, 3, 3, 4, 3, 5, 2)]
    [InlineData(false, 3, 3, 4, 3, 5, 4)]
    [InlineData(false, 3, 3, 4, 3, 6, 3)]
    // A pair in a column.
    [InlineData(false, 3, 3, 3, 4, 2, 2)]
    [InlineData(false, 3, 3, 3, 4, 4, 2)]
    [InlineData(false, 3, 3, 3, 4, 3, 1)]
    [InlineData(false, 3, 3, 3, 4, 2, 5)]
    [InlineData(false, 3, 3, 3, 4, 4, 5)]
    [InlineData(false, 3, 3, 3, 4, 3, 6)]
    // A gap in a row or a column, filled from the side.
    [InlineData(false, 3, 3, 5, 3, 4, 2)]
    [InlineData(false, 3, 3, 5, 3, 4, 4)]
    [InlineData(false, 3, 3, 3, 5, 2, 4)]
    [InlineData(false, 3, 3, 3, 5, 4, 4)]
    // Pairs at the edges with nothing to complete them, and a third too far off.
    [InlineData(true, 0, 0, 1, 0, 0, 1)]
    [InlineData(true, 0, 0, 0, 1, 1, 3)]
    [InlineData(true, 3, 3, 4, 3, 6, 4)]
    public void ADeadBoardHasNoSwapThatMakesALine(bool dead, int ax, int ay, int bx, int by, int cx, int cy) {
        Play(0, true);
        Assert.True(Board.CheckDeadBoard());
        Set(5, ax, ay, bx, by, cx, cy);
        Assert.Equal(dead, Board.CheckDeadBoard());
    }

    [Fact]
    public void ASwapThatLeavesADeadBoardRefillsIt() {
        Play(0, true);
        UnityEngine.Random.InitState(0);
        Match(4);
        Assert.False(Board.CheckDeadBoard());
        // Eco and Oil, no more than four before, are dealt all over again.
        var tiles = Enumerable.Range(0, 64).Select(i => At(i % 8, i / 8));
        Assert.True(tiles.Count(t => t.type >= 4) > 8);
        // The flips of the matched tiles, under way when the board is refilled, keep off its sprites.
        Assert.All(tiles, t => Assert.Equal(Board.types[t.type], t.GetComponent<SpriteRenderer>().sprite));
    }

    [Theory]
    // The tile slides into 3,3 from dx,dy; the two tiles it lines up with stand at p and q. The
    // slide from above next to two on the left is the jobs' own case.
    [InlineData(true, 1, 0, -1, 0, -2, 0)]
    [InlineData(true, -1, 0, 1, 0, 2, 0)]
    [InlineData(true, 0, 1, 0, -1, 0, -2)]
    [InlineData(true, 0, -1, 0, 1, 0, 2)]
    [InlineData(true, 1, 0, 0, 1, 0, 2)]
    [InlineData(true, 1, 0, 0, -1, 0, -2)]
    [InlineData(true, 1, 0, 0, 1, 0, -1)]
    [InlineData(true, 0, 1, 1, 0, 2, 0)]
    [InlineData(true, 0, 1, 1, 0, -1, 0)]
    // Behind the sliding tile its own cell does not count.
    [InlineData(false, 1, 0, 2, 0, 2, 0)]
    public void ASwapMatchesInEachDirection(bool matched, int dx, int dy, int px, int py, int qx, int qy) {
        Play();
        Set(4, 3 + dx, 3 + dy, 3 + px, 3 + py, 3 + qx, 3 + qy);
        Click(3 + dx, 3 + dy);
        Click(3, 3);
        Assert.Equal(matched ? 24 : 25, Tile.MovesLeft);
        Assert.Equal(matched ? 0 : -1, Tile.indices[4]);
    }

    [Theory]
    // Level 1 allows two Oil matches; level 2 a bar within 45 degrees.
    [InlineData(true, 1, 1, 0f)]
    [InlineData(false, 1, 0, 0f)]
    [InlineData(true, 2, -1, 50f)]
    [InlineData(false, 2, -1, 40f)]
    public void AThirdOilMatchOrATiltedBarLosesTheTerm(bool lost, int level, int oil, float angle) {
        Play(level);
        Tile.indices[5] = oil;
        GameObject.Find("ProgressBar").GetComponent<ProgressBar>().angle = angle;
        Assert.StartsWith(lost ? "== End" : "== Play", Match(5));
        Assert.Equal(-1, Data.win);
    }

    [Fact]
    public void AMatchOfFiveMakesASpecialThreeToken() {
        Play();
        Set(4, 4, 1, 5, 1);
        Match(4);
        Assert.Equal(Board.SpecialTypes[4 + 6], At(3, 1).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(4, At(3, 1).special);
        Assert.Equal(4, At(3, 1).type);
    }

    [Fact]
    public void TheBoardShrinksToFiveByFiveAtMostAndGrowsWhileThereIsRoom() {
        Play();
        for (int i = 0; i < 4; i++)
            Board.ShrinkBoard();
        Assert.Equal(new[] { 5, 5 }, new[] { Board.boardWidth, Board.boardHeight });
        Assert.Equal(-2, At(5, 0).type);
        Assert.Null(At(0, 5).GetComponent<SpriteRenderer>().sprite);
        Play();
        Board.ExpandBoard();
        Assert.Equal(new[] { 9, 9 }, new[] { Board.boardWidth, Board.boardHeight });
        for (int i = 0; i < 9; i++) {
            Assert.Equal(Board.types[At(8, i).type], At(8, i).GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(Board.types[At(i, 8).type], At(i, 8).GetComponent<SpriteRenderer>().sprite);
        }
        // At its full height only a column is added, and the top row stays in play.
        var top = Enumerable.Range(0, 9).Select(i => (At(i, 8).type, At(i, 8).GetComponent<SpriteRenderer>().sprite)).ToArray();
        Board.ExpandBoard();
        Assert.Equal(new[] { 10, 9 }, new[] { Board.boardWidth, Board.boardHeight });
        Assert.Equal(top, Enumerable.Range(0, 9).Select(i => (At(i, 8).type, At(i, 8).GetComponent<SpriteRenderer>().sprite)));
    }

    [Fact]
    public void TheScoreDividesWholeNumbersAndThePenaltySquaresUpToItsCap() {
        Play();
        var bar = GameObject.Find("ProgressBar").GetComponent<ProgressBar>();
        var penalty = GameObject.Find("SM").GetComponent<TextMeshProUGUI>();
        bar.UpdateMoves();
        Tile.dmTaken = 1;
        bar.UpdateSM();
        Assert.Equal("-1.12%", penalty.text);
        bar.UpdateSM();
        Assert.Equal("-1.25%", penalty.text);
        Tile.dmTaken = 30;
        bar.UpdateSM();
        Assert.Equal("-40%", penalty.text);
        Tile.dmTaken = 0;
        Tile.MovesLeft = 3;
        Tile.dmExposed = 2;
        Tile.dmCreated = 4;
        Tile.indices[4] = 5;
        bar.UpdateMoves();
        // 3 * 150 + 6 / 4 * 5, where 6 / 4 is 1.
        Assert.Equal(455, Data.win);
    }
}
