/*
 * Drives the game host with text commands such as press, wait, slide, size, move and click, then
 * checks its screen text or a named line of it. Each test starts from a fresh home from
 * Game.NewHome. Two tests open a second Game on the same home to check what the first one saved.
 * One test skips the host and works with UnityEngine cameras and ScreenManagerCamera in process.
 */
using Xunit;

/// <summary>
/// The overlays, the window, the cursor and quitting, through the host as a player uses them.
/// </summary>
public class ScreenTests
{
    [Fact]
    public void VolumeSlidePlaysTheTestSoundAndIsSavedOnClose()
    {
        string theHome = Game.NewHome();
        using (Game theGame = new Game(theHome))
        {
            // The listener value before any change, compared against the reloaded value at the
            // end.
            Assert.Contains("listener 0.39", theGame.Screen);
            theGame.Do("press Setting");
            theGame.Do("wait 0.5");
            Assert.Contains("volume 800", theGame.Line("setting"));
            // The slide plays the test sound, which is reported off again after a one-second wait.
            theGame.Do("slide 500");
            Assert.Contains("listener 0.09  test sound on", theGame.Screen);
            theGame.Do("wait 1");
            Assert.Contains("test sound off", theGame.Screen);
            theGame.Do("press CloseSetting");
            theGame.Do("wait 1");
            Assert.Null(theGame.Line("setting"));
        }
        // A second game on the same home shows 0.09, so the slid volume was saved when the setting
        // overlay closed.
        using (Game theGame = new Game(theHome))
        {
            Assert.Contains("listener 0.09", theGame.Screen);
        }
    }

    [Fact]
    public void WindowSizesFullScreenAndResetFromTheSettings()
    {
        string theHome = Game.NewHome();
        using (Game theGame = new Game(theHome))
        {
            theGame.Do("press Setting");
            theGame.Do("wait 0.5");
            // The selected size button is shown on and locked, and the other size buttons are
            // shown off.
            Assert.Contains("Size640 on locked  Size800 off ", theGame.Line("setting"));
            theGame.Do("press Size800");
            theGame.Do("wait 1");
            Assert.Contains("window 800x600  camera rect 0 0 1 1  back camera off", theGame.Screen);
            Assert.Contains("Size640 off  Size800 on locked ", theGame.Line("setting"));
            // 700x500 matches no size button, so the setting line reports it in a message.
            theGame.Do("size 700 500");
            theGame.Do("wait 1");
            Assert.Contains("message \"設定外 700×500\"", theGame.Line("setting"));
            theGame.Do("press FullScreen");
            theGame.Do("wait 1");
            Assert.Contains("window 1440x1080 full screen", theGame.Screen);
            Assert.Contains("FullScreen on locked", theGame.Line("setting"));
            theGame.Do("press ResetWindow");
            theGame.Do("wait 1");
            Assert.Contains("window 640x480  camera", theGame.Screen);
            // 300 is under 320 and 200 is under 240, so the next start resets the window.
            theGame.Do("size 300 200");
            theGame.Do("wait 1");
            Assert.Contains("window 300x200", theGame.Screen);
        }
        // Under half of 640x480 at start, the window is reset.
        using (Game theGame = new Game(theHome))
        {
            Assert.Contains("window 640x480", theGame.Screen);
        }
    }

    [Fact]
    public void WiderWindowIsLetterboxed()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("size 800 480");
        theGame.Do("wait 0.2");
        // The 640x480 view is 4/3 wide and an 800x480 window is 5/3 wide. The camera width is
        // (4/3)/(5/3) = 0.8, centred at x (1 - 0.8) / 2 = 0.1, and the back camera fills the bars.
        Assert.Contains("window 800x480  camera rect 0.1 0 0.8 1  back camera on", theGame.Screen);
    }

    [Fact]
    public void DestroyedCamerasLeaveTheLetterboxTable()
    {
        // In process, as a reloaded scene would: ten cameras come and go, then an eleventh wakes.
        UnityEngine.PlayerLoop.Begin();
        UnityEngine.Camera theCamera = null;
        // Only the last camera is kept, so theCamera ends as the one live camera.
        for (int i = 0; i < 11; i++)
        {
            UnityEngine.GameObject theObject = new UnityEngine.GameObject("Camera");
            theCamera = theObject.AddComponent<UnityEngine.Camera>();
            theObject.AddComponent<ScreenManagerCamera>();
            theObject.SetActive(true);
            if (i < 10)
            {
                UnityEngine.Object.Destroy(theObject);
            }
        }
        // For an argument of 2 the expected rect is half the width, centred at (1 - 0.5) / 2 =
        // 0.25.
        ScreenManagerCamera.ChangeAllAspect(2f);
        Assert.Equal(new UnityEngine.Rect(0.25f, 0, 0.5f, 1), theCamera.rect);
    }

    [Fact]
    public void HelpPagesSwitchTextAndCursor()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("press Help");
        theGame.Do("wait 0.5");
        Assert.Equal("help alpha 0.95  cursor x -8.75  locked Page1", theGame.Line("help"));
        Assert.Contains("(1/4)", theGame.Screen);
        theGame.Do("press Page3");
        // The cursor moves 3.75 per page, so -8.75 + 2 × 3.75 = -1.25.
        Assert.Equal("help alpha 0.95  cursor x -1.25  locked Page3", theGame.Line("help"));
        Assert.Contains("(3/4)", theGame.Screen);
        theGame.Do("press CloseHelp");
        theGame.Do("wait 0.5");
        Assert.Null(theGame.Line("help"));
    }

    [Fact]
    public void QuitSaysByeDisablesTheButtonsAndEnds()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("press Quit");
        theGame.Do("wait 1");
        Assert.Contains("message \"Bye\"", theGame.Screen);
        // The buttons line has nothing after its label once quitting has begun.
        Assert.Equal("buttons", theGame.Line("buttons"));
        Assert.Equal(0, theGame.Exit());
    }

    [Fact]
    public void CursorFollowsWhatCanBeClicked()
    {
        using Game theGame = new Game(Game.NewHome());
        theGame.Do("wait 0.5");
        // Game.At turns the cell (5, 1) into the screen point used to hover it.
        theGame.Do("move " + Game.At((5, 1)));
        Assert.EndsWith("cursor cell", theGame.Lines[0]);
        theGame.Do("click " + Game.At((5, 1)));
        Assert.EndsWith("cursor arrow", theGame.Lines[0]);
        theGame.Do("move 548 240");
        Assert.EndsWith("cursor button", theGame.Lines[0]);
        // Same x as the enabled button, 72 lower, over a disabled one.
        theGame.Do("move 548 312");
        Assert.EndsWith("cursor disabled", theGame.Lines[0]);
    }
}
