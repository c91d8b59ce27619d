// The host, a stand-in for the Unity engine's player: it builds the scene, runs the frames, takes
// mouse and button input as typed commands and prints the screen as text.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Reads one command per line, steps frames for it, and prints the screen after each command it
    /// understands.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// One character per cell sprite index, so the order must match MainScene.itsCellSprites.
        /// </summary>
        private const string theBoardChars = "0123456#F*XM";
        /// <summary>
        /// Set through Application.quitting. It stops both the frame loop in Run and the input loop
        /// in Main.
        /// </summary>
        private static bool isQuit;

        /// <summary>
        /// dotnet run --project host [-- SEED]; one command a line on standard input.
        /// </summary>
        public static int Main(string[] theArgs)
        {
            // Invariant culture makes float.Parse expect "." as the decimal mark and makes Draw
            // print "." on any machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Console.OutputEncoding = Encoding.UTF8;
            if (0 < theArgs.Length)
            {
                // The same seed gives the same UnityEngine.Random sequence, so runs can be
                // repeated.
                UnityEngine.Random.InitState(int.Parse(theArgs[0]));
            }
            Application.quitting += () => isQuit = true;
            MainScene theScene = new MainScene();
            PlayerLoop.Begin();
            // One frame runs before the first draw, so the first screen already shows what that
            // frame set up.
            Run(1);
            Console.Write(Draw(theScene));
            string theLine;
            // Ends on quit or at the end of standard input.
            while (isQuit == false && (theLine = Console.ReadLine()) != null)
            {
                string[] theWords = theLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (Command(theScene, theWords) == false)
                    {
                        Console.WriteLine("unknown command: " + theLine);
                        continue;
                    }
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("can't read: " + theLine);
                    continue;
                }
                Console.Write(Draw(theScene));
            }
            return 0;
        }

        private static bool Command(MainScene theScene, string[] theWords)
        {
            // An empty or blank line becomes "", matches no case, and is reported as an unknown
            // command.
            switch (theWords.Length == 0 ? "" : theWords[0])
            {
                case "move":
                    Input.mousePosition = new Vector3(float.Parse(theWords[1]), float.Parse(theWords[2]), 0);
                    Run(1);
                    return true;
                case "click":
                case "rclick":
                    // Button 0 is left and 1 is right. The press needs its own frame, because
                    // SetMouseButton marks the down for the following frame, and the release needs
                    // a second frame. A click therefore costs two frames.
                    int theButton = theWords[0] == "click" ? 0 : 1;
                    Input.mousePosition = new Vector3(float.Parse(theWords[1]), float.Parse(theWords[2]), 0);
                    Input.SetMouseButton(theButton, true);
                    Run(1);
                    Input.SetMouseButton(theButton, false);
                    Run(1);
                    return true;
                case "press":
                    // A failed press is still followed by a frame and a draw.
                    if (EventSystem.Press(theWords[1]) == false)
                    {
                        Console.WriteLine(theWords[1] + " can't be pressed");
                    }
                    Run(1);
                    return true;
                case "slide":
                    // Only works while the settings controls are active. Setting the value fires
                    // onValueChanged, and ChangeAudioVolume runs during the frame while the button
                    // is held.
                    if (theScene.itsVolume.gameObject.activeInHierarchy == false)
                    {
                        Console.WriteLine("Volume can't be slid");
                    }
                    else
                    {
                        Input.SetMouseButton(0, true);
                        theScene.itsVolume.value = float.Parse(theWords[1]);
                        Run(1);
                        Input.SetMouseButton(0, false);
                    }
                    Run(1);
                    return true;
                case "size":
                    // Always windowed. The size is written through PlayerPrefs, so it lasts into
                    // the next run.
                    Screen.SetResolution(int.Parse(theWords[1]), int.Parse(theWords[2]), false);
                    Run(1);
                    return true;
                case "wait":
                    // Converts seconds into whole frames. With a deltaTime of 0.02, "wait 1" gives
                    // ceil(50 - 0.001) = 50. The 0.001 keeps a float quotient such as 50.0000001
                    // from costing an extra frame.
                    Run((int)Math.Ceiling(float.Parse(theWords[1]) / Time.deltaTime - 0.001));
                    return true;
            }
            return false;
        }

        private static void Run(int theFrames)
        {
            // Stops early once quitting has fired.
            for (int i = 0; i < theFrames && isQuit == false; i++)
            {
                PlayerLoop.Step();
            }
        }

        private static string Draw(MainScene theScene)
        {
            StringBuilder theText = new StringBuilder();
            Rect theRect = theScene.itsMainCamera.rect;
            theText.AppendLine($"time {Time.time:0.00}  window {Screen.width}x{Screen.height}{(Screen.fullScreen ? " full screen" : "")}"
                + $"  camera rect {theRect.x:0.###} {theRect.y:0.###} {theRect.width:0.###} {theRect.height:0.###}"
                + $"  back camera {(theScene.itsBackCamera.enabled ? "on" : "off")}  cursor {(Cursor.texture ? Cursor.texture.name : "system")}");
            // An 18x18 grid printed top row first, so row 0 is at the bottom. Column 3 of row 12
            // is looked up as "FieldCell_0312".
            for (int r = 17; 0 <= r; r--)
            {
                for (int c = 0; c < 18; c++)
                {
                    GameObject theCell = GameObject.Find("FieldCell_" + c.ToString("D2") + r.ToString("D2"));
                    // A missing cell, or a sprite not in itsCellSprites (IndexOf gives -1), prints
                    // as a space.
                    int theIndex = theCell ? Array.IndexOf(theScene.itsCellSprites, theCell.GetComponent<SpriteRenderer>().sprite) : -1;
                    theText.Append(theIndex < 0 ? ' ' : theBoardChars[theIndex]);
                }
                theText.AppendLine();
            }
            string[] theNumberNames = { "mines", "marks", "step", "mine", "total", "high" };
            for (int i = 0; i < 6; i++)
            {
                theText.Append($"{theNumberNames[i]} {theScene.itsNumbers[i].text}  ");
            }
            theText.AppendLine();
            theText.AppendLine($"message \"{theScene.itsMessage.text}\"  version \"{theScene.itsVersion.text.Trim()}\"");
            theText.Append("buttons");
            foreach (UnityEngine.UI.Button theButton in theScene.itsButtons)
            {
                // Only interactable button names are listed.
                theText.Append(theButton.interactable ? " " + theButton.gameObject.name : "");
            }
            theText.AppendLine();
            AudioSource theSound = theScene.itsSound;
            theText.AppendLine($"sound {(theSound.lastOneShot ? theSound.lastOneShot.name : "none")} {theSound.lastOneShotVolume:0.##}"
                + $"  listener {AudioListener.volume:0.##}  test sound {(theScene.itsTestSound.isPlaying ? "on" : "off")} {theScene.itsTestSound.volume:0.##}"
                + $"  explosions {ParticleSystem.playCount}");
            // The settings section appears only while its canvas is enabled, and the controls'
            // details only while the controls are active.
            if (theScene.itsSettingCanvas.enabled)
            {
                theText.Append($"setting alpha {theScene.itsSettingBack.color.a:0.##}");
                if (theScene.itsSettingControls.activeInHierarchy)
                {
                    theText.Append($"  volume {theScene.itsVolume.value}");
                    foreach (UnityEngine.UI.Toggle theToggle in theScene.itsToggles)
                    {
                        theText.Append($"  {theToggle.gameObject.name} {(theToggle.isOn ? "on" : "off")}{(theToggle.interactable ? "" : " locked")}");
                    }
                    theText.Append($"  message \"{theScene.itsSettingMessage.text}\"");
                }
                theText.AppendLine();
            }
            if (theScene.itsHelpCanvas.enabled)
            {
                theText.Append($"help alpha {theScene.itsHelpBack.color.a:0.##}");
                if (theScene.itsHelpControls.activeInHierarchy)
                {
                    // Lists, after "locked", the page buttons that are not interactable.
                    theText.Append($"  cursor x {theScene.itsPageCursor.position.x:0.##}  locked");
                    foreach (UnityEngine.UI.Button theButton in theScene.itsPageButtons)
                    {
                        theText.Append(theButton.interactable ? "" : " " + theButton.gameObject.name);
                    }
                    theText.AppendLine();
                    theText.Append(theScene.itsHelpText.text.TrimEnd());
                }
                theText.AppendLine();
            }
            // An 18-character rule closes each screen, as wide as the board.
            theText.AppendLine("------------------");
            return theText.ToString();
        }
    }
}
