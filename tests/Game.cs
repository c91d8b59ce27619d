using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// The built host as its own process, with HOME in a folder of the test's: types commands and reads
/// the screens that it prints.
/// </summary>
public sealed class Game : IDisposable
{
    public const int theSeed = 11;

    private readonly Process itsProcess;

    public string Screen { get; private set; }

    public Game(string theHome)
    {
        ProcessStartInfo theStart = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        theStart.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        theStart.ArgumentList.Add(theSeed.ToString());
        theStart.Environment["HOME"] = theHome;
        itsProcess = Process.Start(theStart);
        Screen = ReadScreen();
    }

    public static string NewHome()
    {
        return Directory.CreateTempSubdirectory("game").FullName;
    }

    public static string DataPath(string theHome, string theFile)
    {
        string theFolder = Path.Combine(theHome, ".config", "unity3d", "Host");
        Directory.CreateDirectory(theFolder);
        return Path.Combine(theFolder, theFile);
    }

    /// <summary>
    /// The pixel at the centre of cell (c, r) in a 640x480 window.
    /// </summary>
    public static string At((int c, int r) theCell)
    {
        return $"{44 + 24 * theCell.c} {36 + 24 * theCell.r}";
    }

    public string Do(string theCommand)
    {
        itsProcess.StandardInput.WriteLine(theCommand);
        return Screen = ReadScreen();
    }

    private string ReadScreen()
    {
        StringBuilder theScreen = new StringBuilder();
        string theLine;
        while ((theLine = itsProcess.StandardOutput.ReadLine()) != null && theLine != "------------------")
        {
            theScreen.AppendLine(theLine);
        }
        return theScreen.ToString();
    }

    public string[] Lines => Screen.Split(Environment.NewLine);

    public string Line(string theStart) => Lines.FirstOrDefault(l => l.StartsWith(theStart));

    public char Cell((int c, int r) theCell) => Lines[18 - theCell.r][theCell.c];

    /// <summary>
    /// One of the six numbers: mines, marks, step, mine, total, high.
    /// </summary>
    public int Number(string theName)
    {
        string[] theWords = Line("mines ").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return int.Parse(theWords[Array.IndexOf(theWords, theName) + 1]);
    }

    public IEnumerable<(int c, int r)> CellsShowing(params char[] theChars)
    {
        for (int r = 1; r <= 16; r++)
        {
            for (int c = 1; c <= 16; c++)
            {
                if (theChars.Contains(Cell((c, r))))
                {
                    yield return (c, r);
                }
            }
        }
    }

    /// <summary>
    /// Ends the input and waits for the program to end; its exit code.
    /// </summary>
    public int Exit()
    {
        itsProcess.StandardInput.Close();
        itsProcess.StandardOutput.ReadToEnd();
        itsProcess.WaitForExit();
        return itsProcess.ExitCode;
    }

    public void Dispose()
    {
        if (itsProcess.HasExited == false)
        {
            itsProcess.Kill();
        }
        itsProcess.Dispose();
    }
}

/// <summary>
/// What a player who knows the mines knows: which cells can be clicked, as the game opens them.
/// </summary>
public sealed class Field
{
    private static readonly Lazy<HashSet<(int c, int r)>> itsMines = new Lazy<HashSet<(int c, int r)>>(FindMines);

    public readonly HashSet<(int c, int r)> itsNear = new HashSet<(int c, int r)>();
    public readonly HashSet<(int c, int r)> itsDone = new HashSet<(int c, int r)>();
    public int itsOpened;

    public static HashSet<(int c, int r)> Mines => itsMines.Value;

    public Field()
    {
        for (int i = 1; i <= 16; i++)
        {
            itsNear.UnionWith(new[] { (i, 1), (i, 16), (1, i), (16, i) });
        }
    }

    /// <summary>
    /// Opens the ring's row 1, then row after row, until a mine is stepped on.
    /// </summary>
    public static void StepOnMine(Game theGame)
    {
        for (int r = 1; r <= 15 && theGame.Line("message").Contains("Oops!") == false; r++)
        {
            for (int c = 2; c <= 15 && theGame.Line("message").Contains("Oops!") == false; c++)
            {
                theGame.Do("click " + Game.At((c, r)));
            }
        }
    }

    private static HashSet<(int c, int r)> FindMines()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        StepOnMine(theGame);
        theGame.Do("wait 1.2");
        return theGame.CellsShowing('M', '*').ToHashSet();
    }

    public IEnumerable<(int c, int r)> NearMines => itsNear.Where(p => Mines.Contains(p) && itsDone.Contains(p) == false).ToList();

    /// <summary>
    /// A cell opened or tested makes its four neighbours in the playfield clickable.
    /// </summary>
    public void Reach((int c, int r) theCell)
    {
        itsDone.Add(theCell);
        foreach ((int c, int r) theNext in new[] { (theCell.c - 1, theCell.r), (theCell.c + 1, theCell.r), (theCell.c, theCell.r - 1), (theCell.c, theCell.r + 1) })
        {
            if (1 <= theNext.c && theNext.c <= 16 && 1 <= theNext.r && theNext.r <= 16)
            {
                itsNear.Add(theNext);
            }
        }
    }

    /// <summary>
    /// Opens clickable safe cells, lowest row first, until isEnough or none is left.
    /// </summary>
    public void Open(Game theGame, Func<bool> isEnough)
    {
        while (isEnough() == false)
        {
            (int c, int r) theCell = itsNear.Where(p => Mines.Contains(p) == false && itsDone.Contains(p) == false)
                .OrderBy(p => p.r).ThenBy(p => p.c).DefaultIfEmpty((0, 0)).First();
            if (theCell.c == 0)
            {
                return;
            }
            theGame.Do("click " + Game.At(theCell));
            Reach(theCell);
            itsOpened++;
        }
    }
}
