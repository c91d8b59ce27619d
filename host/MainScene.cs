// Stand-in for the Unity scene, which can't be had here: the objects, components and inspector
// values that the scene would hold, wired as the scene would wire them. Art, sounds and cursors
// are blank named placeholders.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the game's objects, components and inspector values in its constructor, and keeps as
    /// read-only fields the components that Program reads to draw the screen and to drive input.
    /// </summary>
    public class MainScene
    {
        /// <summary>
        /// The cell sprites: counts 0 to 6, closed, mark, mine, wrong mark, revealed mine.
        /// </summary>
        public readonly Sprite[] itsCellSprites = new Sprite[12];
        public readonly Camera itsMainCamera;
        public readonly Camera itsBackCamera;
        public readonly AudioSource itsSound;
        public readonly Text[] itsNumbers = new Text[6];
        public readonly Text itsMessage;
        public readonly Text itsVersion;
        public readonly Button[] itsButtons = new Button[5];

        public readonly Canvas itsSettingCanvas;
        public readonly Image itsSettingBack;
        public readonly GameObject itsSettingControls;
        public readonly Slider itsVolume;
        public readonly Toggle[] itsToggles = new Toggle[5];
        public readonly Text itsSettingMessage;
        public readonly AudioSource itsTestSound;

        public readonly Canvas itsHelpCanvas;
        public readonly Image itsHelpBack;
        public readonly GameObject itsHelpControls;
        public readonly Text itsHelpText;
        public readonly RectTransform itsPageCursor;
        public readonly Button[] itsPageButtons = new Button[4];

        public MainScene()
        {
            // Both cameras sit at z -10, in front of the board (z 0) and the overlays (z -1 to
            // -3). The "MainCamera" tag is what lets Camera.main find this one.
            GameObject theMainCamera = Make("Main Camera", null, 0, 0, -10);
            theMainCamera.tag = "MainCamera";
            itsMainCamera = theMainCamera.AddComponent<Camera>();
            // A vertical half-height of 10 world units. At 640x480 with a full camera rect the
            // view spans x -13.33 to 13.33 and y -10 to 10. So the Test button at (9.5, 6) sits at
            // pixel ((9.5/13.33+1)/2*640, (6/10+1)/2*480), which is about (548, 384).
            itsMainCamera.orthographicSize = 10;
            theMainCamera.AddComponent<ScreenManagerCamera>();
            GameObject theBackCamera = Make("Back Camera", null, 0, 0, -10);
            itsBackCamera = theBackCamera.AddComponent<Camera>();
            theBackCamera.AddComponent<ScreenManager>().itsStandardSize = new Vector2Int(640, 480);

            // The game master with its scores, mouse system and texts.
            GameObject theMaster = Make("GameMaster", null, 0, 0, 0);
            GameMasterController theGame = theMaster.AddComponent<GameMasterController>();
            itsSound = theMaster.AddComponent<AudioSource>();
            MouseClickDispatcher theDispatcher = theMaster.AddComponent<MouseClickDispatcher>();
            MouseCursorManager theCursors = theMaster.AddComponent<MouseCursorManager>();
            // The names at indexes 1 and 3 are "button" and "disabled", which are the indexes that
            // every switcher built here uses for its on and off cursor.
            theCursors.itsCursorM = new[] { Blank<Texture2D>("arrow"), Blank<Texture2D>("button"), Blank<Texture2D>("cell"), Blank<Texture2D>("disabled") };
            // Both cursor sets share one array, and all four hotspots are zero vectors.
            theCursors.itsCursorW = theCursors.itsCursorM;
            theCursors.itsHotspot = new Vector2[4];
            theDispatcher.itsMouseCursorManager = theCursors;
            GameScoreManager theScore = theMaster.AddComponent<GameScoreManager>();
            theMaster.AddComponent<UserDataManager>();
            // The order must match Program.Draw, which reads itsNumbers by index and labels the
            // entries mines, marks, step, mine, total and high.
            string[] theNumberNames = { "MineRemain", "MarkCount", "StepScore", "MineScore", "TotalScore", "HighScore" };
            for (int i = 0; i < 6; i++)
            {
                itsNumbers[i] = Make(theNumberNames[i], theMaster.transform, 0, 0, 0).AddComponent<Text>();
            }
            theGame.itsMineRemainDisplay = itsNumbers[0];
            theGame.itsMarkCountDisplay = itsNumbers[1];
            theScore.itsStepScoreDisplay = itsNumbers[2];
            theScore.itsMineScoreDisplay = itsNumbers[3];
            theScore.itsTotalScoreDisplay = itsNumbers[4];
            theScore.itsHighScoreDisplay = itsNumbers[5];
            GameObject theMessage = Make("MessageField", theMaster.transform, 0, 0, 0);
            itsMessage = theMessage.AddComponent<Text>();
            theGame.itsMessageField = theMessage.AddComponent<MessageFieldController>();
            GameObject theVersion = Make("VersionField", theMaster.transform, 0, 0, 0);
            itsVersion = theVersion.AddComponent<Text>();
            // The version text is read at construction from Version.txt beside the executable. If
            // the file is absent, File.ReadAllText throws and no scene is built.
            theVersion.AddComponent<VersionFieldController>().itsVersionText = Asset("Version.txt");
            theGame.itsBeepSndClip = Blank<AudioClip>("beep");
            theGame.itsBeepSndVolume = 0.5f;
            theGame.itsStepSndClip = Blank<AudioClip>("step");
            theGame.itsStepSndVolume = 0.4f;
            theGame.itsMarkSndClip = Blank<AudioClip>("mark");
            theGame.itsMarkSndVolume = 0.4f;
            theGame.itsMineSndClip = Blank<AudioClip>("mine");
            theGame.itsMineSndVolume1 = 0.7f;
            theGame.itsMineSndVolume2 = 1f;
            theGame.itsFailSndClip = Blank<AudioClip>("fail");
            theGame.itsFailSndVolume = 0.6f;

            // The cell prefab, kept under an inactive holder so that it takes no part in the frames.
            GameObject thePrefabs = Make("Prefabs", null, 0, 0, 0);
            // The holder is made inactive before the cell goes under it. The cell is then not
            // active in the hierarchy, so Physics2D.Raycast never hits its box.
            thePrefabs.SetActive(false);
            GameObject theCell = Make("FieldCell", thePrefabs.transform, 0, 0, 0);
            for (int i = 0; i < 12; i++)
            {
                // Sprite indexes 0 to 11 line up with Program's board characters "0123456#F*XM".
                // Draw turns a cell's sprite into the character at the same index.
                itsCellSprites[i] = Blank<Sprite>("cell" + i);
            }
            theCell.AddComponent<FieldCellController>().itsSprites = itsCellSprites;
            theCell.AddComponent<SpriteRenderer>().sprite = itsCellSprites[0];
            // Only the cell prefab enables right clicks. Every other receiver built here keeps its
            // default.
            theCell.AddComponent<MouseClickReceiver>().isRightClickEnable = true;
            // The box keeps its default 1x1 size, so a point hits a cell only within half a unit
            // of its centre.
            theCell.AddComponent<BoxCollider2D>();
            for (int i = 0; i < 3; i++)
            {
                // Three particle systems per cell. Draw prints one total of plays across every
                // particle system.
                Make("MineExplosion" + i, theCell.transform, 0, 0, 0).AddComponent<ParticleSystem>();
            }
            theGame.itsFieldCell = theCell;

            // The right-hand panel; the buttons wait for the game to enable them.
            UnityAction[] theActions = { theGame.MineTest, theGame.RetartGame, theGame.GameSetting, theGame.ShowHelp, theGame.QuitGame };
            string[] theButtonNames = { "Test", "Restart", "Setting", "Help", "Quit" };
            for (int i = 0; i < 5; i++)
            {
                // The buttons stand at x 9.5 and y 6, 3, 0, -3, -6. Each one is 4x2, so they are 3
                // units apart with a 1 unit gap.
                itsButtons[i] = AddButton(theButtonNames[i], null, 9.5f, 6 - 3 * i, 0, theActions[i]);
                // Every button starts non-interactable. Draw lists only interactable buttons, so
                // the list stays empty until the game enables them.
                itsButtons[i].interactable = false;
            }
            theGame.itsTestButton = itsButtons[0].GetComponent<UiButtonSwitcher>();
            theGame.itsRestartButton = itsButtons[1].GetComponent<UiButtonSwitcher>();
            theGame.itsSettingButton = itsButtons[2].GetComponent<UiButtonSwitcher>();
            theGame.itsHelpButton = itsButtons[3].GetComponent<UiButtonSwitcher>();
            theGame.itsQuitButton = itsButtons[4].GetComponent<UiButtonSwitcher>();

            // The settings overlay.
            GameObject theSetting = Overlay("SettingScreen", out itsSettingCanvas, out itsSettingBack, out itsSettingControls);
            SettingScreenController theSettingScreen = theSetting.AddComponent<SettingScreenController>();
            AudioVolumeManager theVolume = theSetting.AddComponent<AudioVolumeManager>();
            theVolume.itsPrefsKey = "AudioVolume";
            // The default of 800 is on the slider's 0 to 1000 scale, which is set below.
            theVolume.itsDefaultPosition = 800;
            theSetting.AddComponent<LoopAudio>();
            itsTestSound = theSetting.AddComponent<AudioSource>();
            itsTestSound.clip = Blank<AudioClip>("test");
            itsTestSound.volume = 0.5f;
            theGame.itsSettingScreen = theSettingScreen;
            theSettingScreen.itsCanvas = itsSettingCanvas;
            theSettingScreen.itsBackImage = itsSettingBack;
            theSettingScreen.itsSettingControlls = itsSettingControls;
            // The same Text goes to both the controller and the field. It is placed under the
            // overlay root, not under the controls holder, so it stays active when the controls
            // are hidden.
            theSettingScreen.itsMessageText = itsSettingMessage = Make("SettingMessage", theSetting.transform, 0, -6, -2).AddComponent<Text>();
            itsVolume = Make("Volume", itsSettingControls.transform, 0, 6, -2).AddComponent<Slider>();
            itsVolume.maxValue = 1000;
            // With wholeNumbers set, the host's "slide" values act on a whole-number slider.
            itsVolume.wholeNumbers = true;
            itsVolume.onValueChanged.AddListener(theSettingScreen.ChangeAudioVolume);
            theSettingScreen.itsAudioVolumeSlider = itsVolume;
            string[] theToggleNames = { "Size640", "Size800", "Size1020", "Size1280", "FullScreen" };
            for (int i = 0; i < 5; i++)
            {
                // Each closure needs its own copy. The loop variable i is shared by the whole for
                // loop and would be 5 by the time a toggle fires.
                int theIndex = i;
                // The toggles stand at x -10, -5, 0, 5, 10 on y 2. Each 4x2 box leaves a 1 unit
                // gap.
                GameObject theToggle = Control(theToggleNames[i], itsSettingControls.transform, 5 * i - 10, 2, -2);
                itsToggles[i] = theToggle.AddComponent<Toggle>();
                // The first four toggles call ResizeWindow with their index 0 to 3, and the fifth
                // calls FullScreenWindow. Neither uses the new isOn value.
                itsToggles[i].onValueChanged.AddListener(i < 4 ? (bool isOn) => theSettingScreen.ResizeWindow(theIndex) : (bool isOn) => theSettingScreen.FullScreenWindow());
                UiToggleSwitcher theSwitcher = theToggle.AddComponent<UiToggleSwitcher>();
                theSwitcher.itsOnCursor = 1;
                theSwitcher.itsOffCursor = 3;
                // The controller gets the switchers, not the toggles. It can then set them through
                // SetIsOn without firing the listeners added above.
                theSettingScreen.itsWindowSizeToggle[i] = theSwitcher;
            }
            AddButton("ResetWindow", itsSettingControls.transform, -5, -2, -2, theSettingScreen.ResetWindow);
            AddButton("CloseSetting", itsSettingControls.transform, 5, -2, -2, theSettingScreen.CloseSetting);

            // The help overlay.
            GameObject theHelp = Overlay("HelpScreen", out itsHelpCanvas, out itsHelpBack, out itsHelpControls);
            HelpScreenController theHelpScreen = theHelp.AddComponent<HelpScreenController>();
            theGame.itsHelpScreen = theHelpScreen;
            theHelpScreen.itsCanvas = itsHelpCanvas;
            theHelpScreen.itsBackImage = itsHelpBack;
            theHelpScreen.itsHelpControlls = itsHelpControls;
            for (int i = 0; i < 4; i++)
            {
                // Help1.txt to Help4.txt fill itsHelpText[0] to [3] from the executable's folder.
                theHelpScreen.itsHelpText[i] = Asset("Help" + (i + 1) + ".txt");
            }
            theHelpScreen.itsHelpField = itsHelpText = Make("HelpText", theHelp.transform, 0, 2, -2).AddComponent<Text>();
            // The cursor is built directly with a RectTransform added, rather than through Make.
            // It starts at x -8.75, the Page1 button's x, and Draw prints its x.
            GameObject theCursor = new GameObject("PageCursor");
            itsPageCursor = theCursor.AddComponent<RectTransform>();
            itsPageCursor.SetParent(theHelp.transform);
            itsPageCursor.position = new Vector3(-8.75f, -7.375f, -2);
            theHelpScreen.itsPageCursor = itsPageCursor;
            UnityAction[] thePageActions = { theHelpScreen.PageMove1, theHelpScreen.PageMove2, theHelpScreen.PageMove3, theHelpScreen.PageMove4 };
            for (int i = 0; i < 4; i++)
            {
                // Page buttons sit at x -8.75, -5, -1.25, 2.5 on y -7.375. At z -3 they are nearer
                // the camera than the overlay's cover box at -1, so a raycast picks them first.
                itsPageButtons[i] = AddButton("Page" + (i + 1), itsHelpControls.transform, i * 3.75f - 8.75f, -7.375f, -3, thePageActions[i]);
                theHelpScreen.itsPageButton[i] = itsPageButtons[i].GetComponent<UiButtonSwitcher>();
            }
            AddButton("CloseHelp", itsHelpControls.transform, 9.5f, -7.375f, -3, theHelpScreen.CloseHelp);
        }

        /// <summary>
        /// Parenting comes before the world position is set, so the given coordinates are world
        /// coordinates whatever the parent is. A null parent leaves a root object.
        /// </summary>
        private static GameObject Make(string theName, Transform theParent, float theX, float theY, float theZ)
        {
            GameObject theObject = new GameObject(theName);
            theObject.transform.SetParent(theParent);
            theObject.transform.position = new Vector3(theX, theY, theZ);
            return theObject;
        }

        /// <summary>
        /// A control that the mouse system sees: a receiver and a 4x2 box.
        /// </summary>
        private static GameObject Control(string theName, Transform theParent, float theX, float theY, float theZ)
        {
            // A box centred on the object's position, so a point hits it within 2 units across and
            // 1 unit up or down.
            GameObject theControl = Make(theName, theParent, theX, theY, theZ);
            theControl.AddComponent<MouseClickReceiver>();
            theControl.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
            return theControl;
        }

        /// <summary>
        /// A button with its switcher: cursor 1 while it can be clicked, 3 while it can't.
        /// </summary>
        private static Button AddButton(string theName, Transform theParent, float theX, float theY, float theZ, UnityAction theAction)
        {
            // The listener is added before the switcher, and every button gets cursor 1 when
            // clickable and 3 when not.
            GameObject theControl = Control(theName, theParent, theX, theY, theZ);
            Button theButton = theControl.AddComponent<Button>();
            theButton.onClick.AddListener(theAction);
            UiButtonSwitcher theSwitcher = theControl.AddComponent<UiButtonSwitcher>();
            theSwitcher.itsOnCursor = 1;
            theSwitcher.itsOffCursor = 3;
            return theButton;
        }

        /// <summary>
        /// An overlay: a box over the whole view in front of the board (off until shown), a hidden
        /// canvas, a backdrop and an inactive holder for the controls.
        /// </summary>
        private static GameObject Overlay(string theName, out Canvas theCanvas, out Image theBack, out GameObject theControls)
        {
            // The overlay sits at z -1. Once its cover box is enabled, Physics2D.Raycast's
            // lowest-z rule makes the cover win over board cells at 0, while the overlay's
            // controls at -2 or -3 still win over the cover.
            GameObject theOverlay = Make(theName, null, 0, 0, -1);
            BoxCollider2D theCover = theOverlay.AddComponent<BoxCollider2D>();
            // At 30x20 the cover is wider than the 26.67x20 view at 4:3, so it covers every board
            // point while enabled.
            theCover.size = new Vector2(30, 20);
            theCover.enabled = false;
            theCanvas = theOverlay.AddComponent<Canvas>();
            theCanvas.enabled = false;
            theBack = Make(theName + "Back", theOverlay.transform, 0, 0, -1).AddComponent<Image>();
            // The backdrop starts fully transparent. Draw prints its alpha as the overlay's
            // "alpha".
            theBack.color = new Color(1, 1, 1, 0);
            theControls = Make(theName + "Controls", theOverlay.transform, 0, 0, -2);
            theControls.SetActive(false);
            return theOverlay;
        }

        /// <summary>
        /// Works for any engine object type with a parameterless constructor. It only sets the
        /// name, which Draw prints for sounds and cursors.
        /// </summary>
        private static T Blank<T>(string theName) where T : UnityEngine.Object, new()
        {
            return new T { name = theName };
        }

        private static TextAsset Asset(string theFile)
        {
            // Files are resolved against AppContext.BaseDirectory rather than the working
            // directory, and the asset is named after the file.
            return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, theFile))) { name = theFile };
        }
    }
}
