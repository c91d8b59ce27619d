/*
 * Each test starts the host in its own process with a fresh home folder and the fixed seed, so
 * every run deals the same 25 mines. The test then drives the host with wait, move, click, rclick
 * and press commands and reads the printed screen. A round opens half a second in, which is why
 * nearly every test waits 0.5 first. Field gives the mine positions, learned once from a separate
 * run that steps on a mine and reads the revealed field. Across the tests, step starts at 768 and
 * loses 3 per opened cell, each Test adds the net hit count times itself with its sign to mine,
 * and total, the two summed, shows 0 when that sum is negative.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// A round, played through the host as a player plays it.
/// </summary>
public class RoundTests
{
    [Fact]
    public void RoundStartsAfterHalfASecondWithAClosedField()
    {
        using Game theGame = new Game(Game.NewHome());
        // The first screen, read before any wait, already carries the score header.
        Assert.StartsWith("mines   marks", theGame.Line("mines"));
        theGame.Do("wait 0.5");
        // 768 is the starting step score; with nothing opened or marked, total equals it.
        Assert.Equal(new[] { 25, 0, 768, 0, 768 }, new[] { "mines", "marks", "step", "mine", "total" }.Select(theGame.Number));
        Assert.Equal(256, theGame.CellsShowing('#').Count());
        Assert.Contains("version \"Version 1.0\"", theGame.Screen);
    }

    [Fact]
    public void OpeningACellShowsItsCountAndMakesItsNeighboursClickable()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        // Cell (5, 2) lies inside the ring of edge cells, so before anything is opened it is not
        // clickable and the pointer is an arrow; At gives "164 84" for it, from 44 + 24·5 and 36 +
        // 24·2.
        theGame.Do("move " + Game.At((5, 2)));
        Assert.EndsWith("cursor arrow", theGame.Lines[0]);
        theGame.Do("click " + Game.At((5, 1)));
        // One opened cell costs 3 from step, so 768 - 3 = 765, and total follows.
        Assert.Equal(765, theGame.Number("step"));
        Assert.Equal(765, theGame.Number("total"));
        Assert.True(char.IsDigit(theGame.Cell((5, 1))));
        Assert.StartsWith("sound step", theGame.Line("sound"));
        theGame.Do("move " + Game.At((5, 2)));
        // Opening (5, 1) made its neighbour (5, 2) clickable, so the same point now shows the cell
        // cursor.
        Assert.EndsWith("cursor cell", theGame.Lines[0]);
    }

    [Fact]
    public void SteppingOnAMineEndsTheRoundUntilRestart()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        Field.StepOnMine(theGame);
        Assert.Contains("message \"Oops!\"", theGame.Screen);
        // Stepping on a mine zeroes total and counts that mine off, 25 to 24, and it shows as the
        // only '*'.
        Assert.Equal(0, theGame.Number("total"));
        Assert.Equal(24, theGame.Number("mines"));
        Assert.Single(theGame.CellsShowing('*'));
        theGame.Do("wait 1.2");
        // Within the 1.2 seconds waited, the other 24 mines are revealed as 'M' and Test gives way
        // to Restart.
        Assert.Equal(24, theGame.CellsShowing('M').Count());
        Assert.Equal("buttons Restart Setting Help Quit", theGame.Line("buttons"));
        theGame.Do("press Restart");
        theGame.Do("wait 0.5");
        // Restart deals a new round that again opens after half a second, with the message cleared
        // and the field closed.
        Assert.Contains("message \"\"", theGame.Screen);
        Assert.Equal(25, theGame.Number("mines"));
        Assert.Equal(256, theGame.CellsShowing('#').Count());
        Assert.Equal("buttons Test Setting Help Quit", theGame.Line("buttons"));
    }

    [Fact]
    public void RightClickMarksAndUnmarks()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        theGame.Do("rclick " + Game.At((3, 1)));
        Assert.Equal(1, theGame.Number("marks"));
        Assert.Equal('F', theGame.Cell((3, 1)));
        theGame.Do("wait 1");
        theGame.Do("rclick " + Game.At((3, 1)));
        Assert.Equal(0, theGame.Number("marks"));
        Assert.Equal('#', theGame.Cell((3, 1)));
        // A right press just after a left press on the marked cell is no double click: it unmarks.
        theGame.Do("wait 1");
        // Marks the cell again so that the following left press falls on a marked cell.
        theGame.Do("rclick " + Game.At((3, 1)));
        theGame.Do("click " + Game.At((3, 1)));
        theGame.Do("rclick " + Game.At((3, 1)));
        // The right press after the left one unmarks, leaving no marks and the cell closed.
        Assert.Equal(0, theGame.Number("marks"));
        Assert.Equal('#', theGame.Cell((3, 1)));
    }

    [Fact]
    public void TestButtonScoresNetHitsSquaredAndShowsWrongMarks()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        Field theField = new Field();
        // Opens safe cells until some mine becomes clickable; that mine is then marked as a hit.
        theField.Open(theGame, () => theField.NearMines.Any());
        (int c, int r) theMine = theField.NearMines.First();
        // (16, 16) must still be closed for the right click to mark it; the screen later shows it
        // as 'X', a wrong mark.
        Assert.DoesNotContain((16, 16), theField.itsDone);
        theGame.Do("rclick " + Game.At(theMine));
        theGame.Do("rclick " + Game.At((16, 16)));
        theGame.Do("press Test");
        // One hit and one miss net to 0, so mine gains 0·0 = 0; the hit counts off a mine, 25 to
        // 24, and both marks are cleared.
        Assert.Equal(new[] { 24, 0, 0 }, new[] { "mines", "marks", "mine" }.Select(theGame.Number));
        Assert.Equal('*', theGame.Cell(theMine));
        Assert.Equal('X', theGame.Cell((16, 16)));
        Assert.EndsWith("explosions 4", theGame.Line("sound"));
        theGame.Do("click " + Game.At((16, 16)));
        // A wrongly marked cell is left closed and can still be opened.
        Assert.True(char.IsDigit(theGame.Cell((16, 16))));

        // Treating the hit mine as reached lets Open carry on past it to the next clickable mine.
        theField.Reach(theMine);
        theField.Open(theGame, () => theField.NearMines.Any());
        theGame.Do("rclick " + Game.At(theField.NearMines.First()));
        theGame.Do("press Test");
        // A single hit nets 1, adding 1·1 = 1 to mine.
        Assert.Equal(1, theGame.Number("mine"));
        Assert.StartsWith("sound mine", theGame.Line("sound"));
    }

    [Fact]
    public void TotalStaysAtZeroWhileMissesOutweighTheSteps()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        foreach (int c in Enumerable.Range(1, 16))
        {
            theGame.Do("rclick " + Game.At((c, 1)));
            theGame.Do("rclick " + Game.At((c, 16)));
        }
        theGame.Do("rclick " + Game.At((1, 2)));
        theGame.Do("press Test");
        // The 32 cells of rows 1 and 16 plus (1, 2) make 33 marks, none a mine with this seed, so
        // the net is -33 and mine gets -33·33 = -1089, keeping the sign; step stays 768 as nothing
        // was opened, and total, 768 - 1089 below zero, shows 0.
        Assert.Equal(new[] { 768, -33 * 33, 0 }, new[] { "step", "mine", "total" }.Select(theGame.Number));
        Assert.StartsWith("sound fail", theGame.Line("sound"));
    }

    [Fact]
    public void ClearingTheRoundKeepsTheHighScoreForTheNextRun()
    {
        string theHome = Game.NewHome();
        int theExpected = 768;
        using (Game theGame = new Game(theHome))
        {
            theGame.Do("wait 0.5");
            Field theField = new Field();
            // Each pass opens every reachable safe cell, marks every mine now clickable and
            // presses Test, until all 25 mines are marked.
            while (theField.itsDone.Count(Field.Mines.Contains) < 25)
            {
                theField.Open(theGame, () => false);
                (int c, int r)[] theMines = theField.NearMines.ToArray();
                foreach ((int c, int r) theMine in theMines)
                {
                    theGame.Do("rclick " + Game.At(theMine));
                    theField.Reach(theMine);
                }
                theGame.Do("press Test");
                // Every mark in a pass is a hit, so each Test adds their count squared; 3 mines
                // add 9.
                theExpected += theMines.Length * theMines.Length;
            }
            // Each opened cell took 3 from the starting 768.
            theExpected -= 3 * theField.itsOpened;
            Assert.Equal(0, theGame.Number("mines"));
            Assert.Equal(theExpected, theGame.Number("total"));
            theGame.Do("wait 1.2");
            // Once the round ends, the high score takes the round's total.
            Assert.Equal(theExpected, theGame.Number("high"));
            Assert.Contains("Restart", theGame.Line("buttons"));
        }
        using (Game theGame = new Game(theHome))
        {
            // A new process with the same home reads that high score back.
            Assert.Equal(theExpected, theGame.Number("high"));
        }
    }

    [Fact]
    public void HighScoreRecordTakesAnOldPrefsScoreAndRejectsOtherLengths()
    {
        string theHome = Game.NewHome();
        // An old prefs entry supplies the high score when the game has no record of its own.
        File.WriteAllText(Game.DataPath(theHome, "prefs"), "UserPrefs_ScoreRecord=1234\n");
        using (Game theGame = new Game(theHome))
        {
            Assert.Equal(1234, theGame.Number("high"));
        }
        File.Delete(Game.DataPath(theHome, "prefs"));
        using (Game theGame = new Game(theHome))
        {
            // The score outlives deleting the prefs file, so the first run stored it elsewhere.
            Assert.Equal(1234, theGame.Number("high"));
        }

        File.WriteAllBytes(Game.DataPath(theHome, "UserData.dat"), new byte[] { 255, 255, 255 });
        using (Game theGame = new Game(theHome))
        {
            // A three-byte record is rejected: high reads 0, and the file is rewritten as two zero
            // bytes.
            Assert.Equal(0, theGame.Number("high"));
        }
        Assert.Equal(new byte[2], File.ReadAllBytes(Game.DataPath(theHome, "UserData.dat")));
    }

    [Fact]
    public void MessageClearsTenSecondsAfterItWasSet()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        Field theField = new Field();
        // Opens safe cells until a mine is clickable, so that the next click steps on it.
        theField.Open(theGame, () => theField.NearMines.Any());
        theGame.Do("click " + Game.At(theField.NearMines.First()));
        Assert.Contains("message \"Oops!\"", theGame.Screen);
        // At 9.9 seconds after the click the message is still shown; it clears on reaching 10.
        theGame.Do("wait 9.9");
        Assert.Contains("message \"Oops!\"", theGame.Screen);
        theGame.Do("wait 0.1");
        Assert.Contains("message \"\"", theGame.Screen);
    }
}
