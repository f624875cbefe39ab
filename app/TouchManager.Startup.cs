/*
 * Sets up the touch editor's interface when the scene starts. Start settles the persisted
 * small-screen layout choice and creates the UIButton objects. It binds each button to its scene
 * transform through parallel arrays indexed 0 to 40, then reads the saved options from
 * PlayerPrefs. On first runs it writes bundled song files to disk, then loads a strip and applies
 * layout, colours and help text. setMainFonts picks a small or large font set from the larger
 * screen dimension and pushes it into several groups of TextMesh renderers. The button-related
 * methods only work after Start has constructed the UIButton instances.
 */
using UnityEngine;

public partial class TouchManager : MonoBehaviour
{
	/// <summary>
	/// Chooses one character size and font pair for every listed text group. The choice comes from
	/// the larger of the screen's width and height. For example, 480x320 gives 480, which is under
	/// 500, so the groups get characterSize 2 with the small fonts. 1024x768 gives 1024, so they
	/// get characterSize 1 with the large fonts.
	/// </summary>
	public virtual void setMainFonts()
    {
        float mainCharacterSize = 1;
        Font sizedfont = largeMainFont;
        Font sizedfont_bold = largeMainFontBold;

        // Taking the larger dimension makes the result independent of orientation: portrait
        // 320x480 and landscape 480x320 both yield 480.
        int maxScreenDim = UnityEngine.Screen.width;
        if (UnityEngine.Screen.height > maxScreenDim) maxScreenDim = UnityEngine.Screen.height;

        // The comparison is strict, so a screen whose larger side is exactly 500 pixels takes the
        // large-font branch.
        if (maxScreenDim < 500)
        {
            mainCharacterSize = 2;
            sizedfont = smallMainFont;
            sizedfont_bold = smallMainFontBold;

        }
        else
        {
            mainCharacterSize = 1;
            sizedfont = largeMainFont;
            sizedfont_bold = largeMainFontBold;
        }
        Renderer fontRenderer;
        TextMesh textMesh;

        // Each renderer in these lists must also have a TextMesh component; otherwise textMesh is null
        // and the assignment throws. The renderer material must be swapped together with the font,
        // or the glyphs render from the old atlas.
        foreach (Renderer replacement in fontReplacements)
        {
            fontRenderer = replacement;
            textMesh = (TextMesh)fontRenderer.gameObject.GetComponent(typeof(TextMesh));
            textMesh.characterSize = mainCharacterSize; ;
            textMesh.font = sizedfont;
            fontRenderer.material = sizedfont.material;
        }
        // The social group gets the same regular font as the main group. Only the group after it
        // switches to the bold variant.
        foreach (Renderer replacement in fontReplacementsSocial)
        {
            fontRenderer = replacement;
            textMesh = (TextMesh)fontRenderer.gameObject.GetComponent(typeof(TextMesh));
            textMesh.characterSize = mainCharacterSize; ;
            textMesh.font = sizedfont;
            fontRenderer.material = sizedfont.material;
        }
        // This is the only group that receives the bold font and its material. Every other loop
        // uses the regular sized font.
        foreach (Renderer replacement in fontReplacementsSocialBold)
        {
            fontRenderer = replacement;
            textMesh = (TextMesh)fontRenderer.gameObject.GetComponent(typeof(TextMesh));
            textMesh.characterSize = mainCharacterSize; ;
            textMesh.font = sizedfont_bold;
            fontRenderer.material = sizedfont_bold.material;
        }
        foreach (Renderer replacement in fontReplacementsAlert)
        {
            fontRenderer = replacement;
            textMesh = (TextMesh)fontRenderer.gameObject.GetComponent(typeof(TextMesh));
            textMesh.characterSize = mainCharacterSize; ;
            textMesh.font = sizedfont;
            fontRenderer.material = sizedfont.material;
        }
        foreach (Renderer replacement in fontReplacementsOptions)
        {
            fontRenderer = replacement;
            textMesh = (TextMesh)fontRenderer.gameObject.GetComponent(typeof(TextMesh));
            textMesh.characterSize = mainCharacterSize; ;
            textMesh.font = sizedfont;
            fontRenderer.material = sizedfont.material;
        }
        foreach (Renderer replacement in fontReplacementsOther)
        {
            fontRenderer = replacement;
            textMesh = (TextMesh)fontRenderer.gameObject.GetComponent(typeof(TextMesh));
            textMesh.characterSize = mainCharacterSize; ;
            textMesh.font = sizedfont;
            fontRenderer.material = sizedfont.material;
        }
     }
	/// <summary>
	/// Walks fileToSave in order and stops at the first song that has no save file yet. It writes
	/// that song to disk, loads it by name and returns true, so later songs in the list are not
	/// written in this call. It returns false when the list is empty or every song already has a
	/// save file. Start relies on that false result to fall back to loading the strip stored in
	/// prefs.
	/// </summary>
	public virtual bool installBuiltInMusic()
    {
       string saveFolder;
       string savePath;

       foreach (TextAsset song in fileToSave)
       {
         saveFolder = string.Empty;
         // On the Mac store build, files go to the app's persistent data path. Elsewhere they go
         // to a MusicBoxComposer folder under the user's Documents. The existence check below
         // takes only song.name, so it must resolve to this same folder.
         if (isMacStore)
            {
                saveFolder = Application.persistentDataPath + "/";
            }
            else
            {
                // The path is built with forward slashes and a trailing slash, so a file name can
                // be appended directly.
                saveFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
            }

           // CreateDirectory also creates any missing parent folders. The check repeats for every
           // song, but only the first pass can find the folder missing.
           if (!(System.IO.Directory.Exists(saveFolder)))
            System.IO.Directory.CreateDirectory(saveFolder);

           // Each song is saved as its asset name plus the .mbc extension, for example a TextAsset
           // named Waltz becomes Waltz.mbc in the chosen folder.
           savePath = saveFolder + song.name + ".mbc";
            if (!audioManager.DoesSaveFileExist(song.name))
            {
                audioManager.saveTextToFile(savePath, song);
                // Loads the song that was just written, so the editor opens on it instead of the
                // strip remembered in prefs.
                audioManager.LoadStripFromFile(song.name,0);
                return true;
            }
        }
        return false;
    }
	/// <summary>
	/// Uses the same folder choice and .mbc naming as installBuiltInMusic, but it does not stop
	/// after one file. Every song in fileToSaveExtras without an existing save file is written.
	/// Nothing is loaded into the editor and no result is returned, so the caller cannot tell how
	/// many files were written.
	/// </summary>
	public virtual void installBuiltInMusicExtras()
    {
        string saveFolder;
        string savePath;


        foreach (TextAsset song in fileToSaveExtras)
        {
            saveFolder = string.Empty;
            if (isMacStore)
            {
                saveFolder = Application.persistentDataPath + "/";
            }
            else
            {
                saveFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/MusicBoxComposer/";
            }

            if (!(System.IO.Directory.Exists(saveFolder)))
                System.IO.Directory.CreateDirectory(saveFolder);
            savePath = saveFolder + song.name + ".mbc";
            // Songs that already exist on disk are left untouched, so running this again never
            // overwrites a user's edited copy of the same name.
            if (!audioManager.DoesSaveFileExist(song.name))
            {
                audioManager.saveTextToFile(savePath, song);
            }
        }
    }
	/// <summary>
	/// Each string is a quoted title, a newline, then the body text shown in help mode. The
	/// assignments dereference every UIButton field, so this can only run after Start has
	/// constructed the buttons. Start calls it only after the buttons are built and coloured.
	/// </summary>
	public virtual void AddHelpTextToButtons()
    {
        UIAddButton.helpText = "'Add Notes Mode'\nCreate notes with this mode - click the Edit strips and a note is created where clicked. Hold the mouse button after note creation to allow adjusting note position. If the Move mode is also Active and you click an existing note, it will be a Move rather than an Add - handy for adjusting when you are in this mode.";
        UISnapButton.helpText = "'Enable Snapping'\nWhen this button is active, notes created or moved will snap to a set interval, making it easy to keep your compositions beat-orderly - use the Options to set the desired snap interval.";
        UIMoveButton.helpText = "'Move Notes Mode'\nThis mode allows you to move individual notes, or multiple notes if already selected. Can be combined with the 'Add' mode.";
        UIDeleteButton.helpText = "'Delete Notes Mode'\nThis mode deletes clicked notes, or all selected notes if one of the selected notes is clicked.";
        UIClearButton.helpText = "'Clear Strip'\nThis button deletes all notes, resets the Strip name, and sets the tempo back to 1.0.";
        UISaveLoadButton.helpText = "'Show Save/Load Flyout'\nTriggers the three I/O related buttons to slide into view.";
        UISaveButton.helpText = "'Save Strip'\nUse this to save the Strip. If the Strip is unnamed it will bring up the Keyboard for naming. The Strip Name reflects the saved name. (Note that entering an empty string will cancel the save.)";
        UISaveAsButton.helpText = "'Save Strip As'\nLike the save button, but always brings up a keyboard for entering a new Strip name to save to.";
        UILoadButton.helpText = "'Load Strip'\nUse this to bring up a list of your saved Strips which can be previewed and/or loaded.";
        UIUndoButton.helpText = "'Undo Button'\nUndoes the last create/move/delete operation.\nFor multiple undo supported.";
        UIRedoButton.helpText = "'Redo Button'\nRedoes any undone operations. Multiple redo supported";
        UIPlayButton.helpText = "'Play'\nPlays the current Strip, at the current tempo, starting from where the scrub bar is currently.";
        UIRewindButton.helpText = "'Rewind then Play'\nPlays the current Strip, at the current tempo, rewinding the scrub bar before playing.";
        UIRecordButton.helpText = "'Record to WAV'\nRecords your composition to a .WAV file. Plays through once from start to finish. The WAV file can be found in your local storage.";
        UIHelpButton.helpText = "'Show Help'\nThis is the help mode.\nExit this mode by clicking the 'X' button at the top right.";
        UIActiveButton.helpText = "'Toggle Note Active State'\nIf you are unsure about a note, but don't want to delete it, you can set it as 'InActive': the note will still be visible greyed back, but will not play. Click notes in this mode to toggle the inactive state.";
        UIRippleButton.helpText = "'Ripple Edit'\nThis tool is ideal for retiming your work - click anywhere, and all notes after the click point are selected - then move your mouse left or right to shift them all in time. If snap is on the shift amount is a multiple of the snap interval.";
        UIFollowButton.helpText = "'Camera Follow Mode'\nThe camera will follow the Scrub bar when playing.";
        UIJustPlayVisSelectButton.helpText = "'Only Play Visible'\nWith this on, if you enter Play Mode the timeline will only play the visible Edit strip, and not the entire piece: use this mode to preview just what you can see in the edit strip. This mode cannot be combined with 'Follow Time'";
        UISelectButton.helpText = "'Select by Rectangle'\nThis mode allows you to click multiple notes to select more than one note at a time, or to drag out a region to select/deselect multiple notes. Dragging left to right to create a region selection will select notes in the region, dragging right to left will deselect notes.\nSelect notes using this Mode before using 'Copy'.";
        UIClearSelectButton.helpText = "'Clear Selection Marquee'\nClears the current note selection, and removes the selection region if there is one.";
        UISpeedDownButton.helpText = "'Play Slower'\nSlows down the playback tempo by 0.1 per click. As an alternative set method, click and drag on the number.";
        UISpeedUpButton.helpText = "'Play Faster'\nSpeeds up the playback tempo by 0.1 per click. As an alternative set method, click and drag on the number.";
        UICopyButton.helpText = "'Copy Selected Notes'\nCopies the currently selected notes, along with the space before/after if a Selection Marquee is used to select the notes.";
        UIPasteButton.helpText = "'Show Paste Flyout'\nTriggers the two paste related buttons to slide into view.";
        UIPastePlainButton.helpText = "'Paste Notes - Simple, just pastes regardless'\nPastes notes that are in the Copy buffer starting at the location of the current Scrub bar location. This paste method ignores existing notes and simply pastes the copied notes regardless of existing notes.";
        UIPasteRippleButton.helpText = "'Paste Notes - Ripple Insert'\nPastes notes that are in the Copy buffer starting at the the current Scrub bar location. This paste method shifts existing notes along the strip to make room for the notes being pasted.";
        UILoopButton.helpText = "'Loop Play'\nWhen active, Play Mode will loop when it gets to the end of the active note area.";
        UIScrubButton.helpText = "'Scrub Bar Handle'\nDrag this back and forwards to set the current time. By default the notes you drag over will be played, this can be disabled in the Options. Hint: Click the button to trigger Play Mode.";
        UIOptionsButton.helpText = "'Show Options'\nThis brings up the Options dialog, where you can turn a number of features on or off, and set the Snap Interval.";
        UITempoButton.helpText = "'Adjust Tempo'\nThis adjusts the speed of the playback - either click and drag to modify the value, or use the two arrow buttons either side.";
        UIShareButton.helpText = "'Show Facebook/Twitter/Email Sharing Dialog'\nThis opens the sharing dialog - where you can post a link to your compositions so friends and family can play them using the browser based player (Windows, OSX), or Music Box Composer on a mobile device.";
        UIPlayerButton.helpText = "'Show 3D Player'\nChanges to Player mode, where you can play your music on a 3d virtual music box. If linking from a webpage for a shared Music Strip, the Player will be loaded.";
        UIUtilsButton.helpText = "'Show Utilities Flyout'\nTriggers the utility buttons to slide into view - 'Record to WAV' and 'Save Strip to PNG'.";
        UIPNGButton.helpText = "'Save Strip to PDF'\nSave strip to a JPG file and then inserts into a PDF: JPG can be printed and punched  - print at 47% scaling (PDF has the scaling set already). Office paper is too thin, either print on (or stick to) light card. 140lb/210gsm (smoother is better) paper works well. Both JPG and PDF can bre found in your local storage.";
        UIURLButton.helpText = "'Load URL'\nLoad a URL pasted from the Music Box Composer online Library.";
        UIUploadButton.helpText = "'Upload Strip'\nUploads strip to online storage and returns a URL you can share with others (requires internet connection).";
        UIMidiButton.helpText = "'Create MIDI file'\nWrites the strip out as a MIDI file.";
        UIExtendStrip.helpText = "'Extend Strip Size'\nExtends the length of the work area of the current strip.";
        UIReduceStrip.helpText = "'Reduce Strip Size'\nReduces the length of the work area of the current strip.";
        UIPianoMode.helpText = "'Piano Mode'\nWhen this is active the top navigation strip is replaced with a piano keyboard which can be used to set notes - use two fingers simultaneously (then back to one) to keep using the piano as a navigation strip.";

    }
	/// <summary>
	/// Unity calls Start once, before the first frame update. The order inside matters. The buttons
	/// must be created before they are indexed, bound, coloured or given help text. The strip must
	/// be loaded before the tempo labels read currentStrip.
	/// </summary>
	public virtual void Start()
    {
        // Stops the device display from dimming or sleeping while the app runs.
        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
        linuxcam.gameObject.SetActive(false);

        // These flags are reset at the start of setup, and isInStartFunction stays true until the
        // last lines of this method.
        isInStartFunction = true;
        statusID = 0;
        isSecondYielding = false;
        
        ShowBackButtonHelp(false);

        // A stored value of -1 (the default) means no choice has been saved yet. Only on that
        // first run is the layout decided from the width, and the result is saved so later runs
        // keep it even if the width changes. For example, width 800 stores 1 (small layout) and
        // width 1280 stores 0.
        useSmalScreenLayout = PlayerPrefs.GetInt("UseSmallScreenLayout", -1);
        if (useSmalScreenLayout == -1)
        {
            if (UnityEngine.Screen.width < 1000)
            {
                PlayerPrefs.SetInt("UseSmallScreenLayout", 1);
                useSmalScreenLayout = 1;
            }
            else
            {
                PlayerPrefs.SetInt("UseSmallScreenLayout", 0);
                useSmalScreenLayout = 0;
            }
        }

        // StartCoroutine runs checkScreenRes synchronously up to its first yield, then resumes on
        // later frames while the rest of Start continues.
        setScreenResState();
        StartCoroutine(checkScreenRes());
		
        // The texture mip bias depends on width alone, unlike setMainFonts, which uses the larger
        // dimension. A 480x800 portrait screen therefore gets -0.5 here, but the large fonts
        // there.
        if (UnityEngine.Screen.width < 500)
            AudioManager.MipBias = -0.5f;
        else
            AudioManager.MipBias = -1;

        // The cached size is used later in Start by the second small-layout check, instead of
        // querying Screen again.
        screenHeight = UnityEngine.Screen.height;
        screenWidth = UnityEngine.Screen.width;

        // The edge offset is taken from the tablet zoom camera before any layout change moves it.
        storedEdgePos=getScreenEdgeOffset(zoomCameraTablet);

        // The zoom target starts at the camera's current position, so there is no camera movement
        // on the first frame.
        zoomCameraTarget = zoomCamera.transform.position;

        RenderSettings.ambientLight = Color.white;

        // Creates all 41 UIButton objects. Every later step that sets isActive, helpText or
        // colours on these fields depends on them existing first.
        UIAddButton = new UIButton();
        UIMoveButton = new UIButton();
        UIDeleteButton = new UIButton();
        UIClearButton = new UIButton();
        UISaveButton = new UIButton();
        UISaveAsButton = new UIButton();
        UILoadButton = new UIButton();
        UIUndoButton = new UIButton();
        UIRedoButton = new UIButton();
        UIPlayButton = new UIButton();
        UIRecordButton = new UIButton();
        UIRewindButton = new UIButton();
        UIRippleButton = new UIButton();
        UISnapButton = new UIButton();
        UIFollowButton = new UIButton();
        UISelectButton = new UIButton();
        UIClearSelectButton = new UIButton();
        UIJustPlayVisSelectButton = new UIButton();
        UISpeedDownButton = new UIButton();
        UISpeedUpButton = new UIButton();
        UIActiveButton = new UIButton();
        UICopyButton = new UIButton();
        UIPasteButton = new UIButton();
        UIOptionsButton = new UIButton();
        UISaveLoadButton = new UIButton();
        UIPastePlainButton = new UIButton();
        UIPasteRippleButton = new UIButton();
        UILoopButton = new UIButton();
        UIHelpButton = new UIButton();
        UIScrubButton = new UIButton();
        UITempoButton = new UIButton();
        UIShareButton = new UIButton();
        UIPlayerButton = new UIButton();
        UIUtilsButton = new UIButton();
        UIPNGButton = new UIButton();
        UIURLButton = new UIButton();
        UIUploadButton = new UIButton();
        UIMidiButton = new UIButton();
        UIExtendStrip = new UIButton();
        UIReduceStrip = new UIButton();
        UIPianoMode = new UIButton();

        // The array index is the link between a logical button and its scene object. The same
        // index must name the same control here and in both transform arrays, for example 29 is
        // the scrub control in all three. numbuttons has to equal 41. The binding loop reads every
        // slot up to numbuttons, and a slot past 40 would be null.
        allButtons = new UIButton[numbuttons];
        allButtons[0] = UIAddButton;
        allButtons[1] = UIMoveButton;
        allButtons[2] = UIDeleteButton;
        allButtons[3] = UIClearButton;
        allButtons[4] = UISaveButton;
        allButtons[5] = UILoadButton;
        allButtons[6] = UIUndoButton;
        allButtons[7] = UIRedoButton;
        allButtons[8] = UIPlayButton;
        allButtons[9] = UIRippleButton;
        allButtons[10] = UISnapButton;
        allButtons[11] = UIFollowButton;
        allButtons[12] = UISelectButton;
        allButtons[13] = UIClearSelectButton;
        allButtons[14] = UIJustPlayVisSelectButton;
        allButtons[15] = UISpeedDownButton;
        allButtons[16] = UISpeedUpButton;
        allButtons[17] = UIActiveButton;
        allButtons[18] = UICopyButton;
        allButtons[19] = UIPasteButton;
        allButtons[20] = UIOptionsButton;
        allButtons[21] = UISaveLoadButton;
        allButtons[22] = UISaveAsButton;
        allButtons[23] = UIPastePlainButton;
        allButtons[24] = UIPasteRippleButton;
        allButtons[25] = UIRecordButton;
        allButtons[26] = UIRewindButton;
        allButtons[27] = UILoopButton;
        allButtons[28] = UIHelpButton;
        allButtons[29] = UIScrubButton;
        allButtons[30] = UITempoButton;
        allButtons[31] = UIShareButton;
        allButtons[32] = UIPlayerButton;
        allButtons[33] = UIUtilsButton;
        allButtons[34] = UIPNGButton;
        allButtons[35] = UIExtendStrip;
        allButtons[36] = UIReduceStrip;
        allButtons[37] = UIPianoMode;
        allButtons[38] = UIURLButton;
        allButtons[39] = UIUploadButton;
        allButtons[40] = UIMidiButton;


        // Tablet-layout transforms, in the same index order as allButtons.
        allButtonTransforms = new UnityEngine.Transform[numbuttons];
        allButtonTransforms[0] = AddButton;
        allButtonTransforms[1] = MoveButton;
        allButtonTransforms[2] = DeleteButton;
        allButtonTransforms[3] = ClearButton;
        allButtonTransforms[4] = SaveButton;
        allButtonTransforms[5] = LoadButton;
        allButtonTransforms[6] = UndoButton;
        allButtonTransforms[7] = RedoButton;
        allButtonTransforms[8] = PlayButton;
        allButtonTransforms[9] = RippleButton;
        allButtonTransforms[10] = SnapButton;
        allButtonTransforms[11] = FollowButton;
        allButtonTransforms[12] = SelectButton;
        allButtonTransforms[13] = ClearSelectButton;
        allButtonTransforms[14] = JustPlayVisButton;
        allButtonTransforms[15] = SpeedDownButton;
        allButtonTransforms[16] = SpeedUpButton;
        allButtonTransforms[17] = ActiveButton;
        allButtonTransforms[18] = CopyButton;
        allButtonTransforms[19] = PasteButton;
        allButtonTransforms[20] = OptionsButton;
        allButtonTransforms[21] = SaveLoadButton;
        allButtonTransforms[22] = SaveAsButton;
        allButtonTransforms[23] = PastePlainButton;
        allButtonTransforms[24] = PasteRippleButton;
        allButtonTransforms[25] = RecordButton;
        allButtonTransforms[26] = RewindButton;
        allButtonTransforms[27] = LoopButton;
        allButtonTransforms[28] = HelpButton;
        allButtonTransforms[29] = ScrubBar;
        allButtonTransforms[30] = TempoSpinner;
        allButtonTransforms[31] = ShareButton;
        allButtonTransforms[32] = PlayerButton;
        allButtonTransforms[33] = UtilsButton;
        allButtonTransforms[34] = PNGButton;
        allButtonTransforms[35] = ExtendStrip;
        allButtonTransforms[36] = ReduceStrip;
        allButtonTransforms[37] = PianoMode;
        allButtonTransforms[38] = URLButton;
        allButtonTransforms[39] = UploadButton;
        allButtonTransforms[40] = MidiButton;

        // Phone-layout transforms in the same order. The scrub bar and the extend and reduce strip
        // controls (indices 29, 35, 36) reuse the tablet objects, because the phone layout has no
        // separate ones.
        allButtonTransforms_phone = new UnityEngine.Transform[numbuttons];
        allButtonTransforms_phone[0] = AddButton_phone;
        allButtonTransforms_phone[1] = MoveButton_phone;
        allButtonTransforms_phone[2] = DeleteButton_phone;
        allButtonTransforms_phone[3] = ClearButton_phone;
        allButtonTransforms_phone[4] = SaveButton_phone;
        allButtonTransforms_phone[5] = LoadButton_phone;
        allButtonTransforms_phone[6] = UndoButton_phone;
        allButtonTransforms_phone[7] = RedoButton_phone;
        allButtonTransforms_phone[8] = PlayButton_phone;
        allButtonTransforms_phone[9] = RippleButton_phone;
        allButtonTransforms_phone[10] = SnapButton_phone;
        allButtonTransforms_phone[11] = FollowButton_phone;
        allButtonTransforms_phone[12] = SelectButton_phone;
        allButtonTransforms_phone[13] = ClearSelectButton_phone;
        allButtonTransforms_phone[14] = JustPlayVisButton_phone;
        allButtonTransforms_phone[15] = SpeedDownButton_phone;
        allButtonTransforms_phone[16] = SpeedUpButton_phone;
        allButtonTransforms_phone[17] = ActiveButton_phone;
        allButtonTransforms_phone[18] = CopyButton_phone;
        allButtonTransforms_phone[19] = PasteButton_phone;
        allButtonTransforms_phone[20] = OptionsButton_phone;
        allButtonTransforms_phone[21] = SaveLoadButton_phone;
        allButtonTransforms_phone[22] = SaveAsButton_phone;
        allButtonTransforms_phone[23] = PastePlainButton_phone;
        allButtonTransforms_phone[24] = PasteRippleButton_phone;
        allButtonTransforms_phone[25] = RecordButton_phone;
        allButtonTransforms_phone[26] = RewindButton_phone;
        allButtonTransforms_phone[27] = LoopButton_phone;
        allButtonTransforms_phone[28] = HelpButton_phone;
        allButtonTransforms_phone[29] = ScrubBar;
        allButtonTransforms_phone[30] = TempoSpinner_phone;
        allButtonTransforms_phone[31] = ShareButton_phone;
        allButtonTransforms_phone[32] = PlayerButton_phone;
        allButtonTransforms_phone[33] = UtilsButton_phone;
        allButtonTransforms_phone[34] = PNGButton_phone;
        allButtonTransforms_phone[35] = ExtendStrip;
        allButtonTransforms_phone[36] = ReduceStrip;
        allButtonTransforms_phone[37] = PianoMode_phone;
        allButtonTransforms_phone[38] = URLButton_phone;
        allButtonTransforms_phone[39] = UploadButton_phone;
        allButtonTransforms_phone[40] = MidiButton_phone;

        // Binds each button both ways: the UIButton learns its tablet transform, and that
        // transform's ButtonConnection learns its UIButton. Every tablet transform must carry a
        // ButtonConnection component, or the lookup yields null and setting uiButton throws. Only
        // the tablet array is bound in this loop.
        for (int i = 0; i < numbuttons; i++)
        {
            allButtons[i].buttonTransform = allButtonTransforms[i];
            ((ButtonConnection)allButtonTransforms[i].GetComponent(typeof(ButtonConnection))).uiButton = allButtons[i];
        }


        // Loop playback starts enabled on every launch. It is not read from prefs.
        UILoopButton.isActive = true;


        useSmalScreenLayout = PlayerPrefs.GetInt("UseSmallScreenLayout", -1);
        if (useSmalScreenLayout == -1)
        {
            if (screenWidth < 1000)
            {
                PlayerPrefs.SetInt("UseSmallScreenLayout", 1);
                useSmalScreenLayout = 1;
            }
            else
            {
                PlayerPrefs.SetInt("UseSmallScreenLayout", 0);
                useSmalScreenLayout = 0;
            }
        }
        // Reads the saved options, using the given defaults on first run. Most are 0/1 flags.
        // snapDivider defaults to 8 and currentStripSize to 15. The piano-30 setting is stored
        // under the key piano30mode.
        allowNonMusicBoxNotes = PlayerPrefs.GetInt("AllowNonMusicBoxNotes", 1);
        highlightIllegalNotes = PlayerPrefs.GetInt("HighlightIllegalNotes", 0);
        playwhilescrubbing = PlayerPrefs.GetInt("playwhilescrubbing", 1);
        playwhilescrolling = PlayerPrefs.GetInt("playwhilescrolling", 0);
        quicksaveon = PlayerPrefs.GetInt("quicksaveon", 0);
        snapDivider = PlayerPrefs.GetInt("snapDivider", 8);
        playAllNotesOnCreateTap = PlayerPrefs.GetInt("playAllNotesOnCreateTap", 0);
        autoMagnifierOn = PlayerPrefs.GetInt("autoMagnifierOn", 0);
        colorSet = PlayerPrefs.GetInt("colorSet", 0);
        enableReverb = PlayerPrefs.GetInt("enableReverb", 0);
        // Reverb always starts disabled here, whatever value was saved.
        enableReverb = 0;
        currentStripSize = PlayerPrefs.GetInt("currentStripSize", 15);
        pianoMode30 = PlayerPrefs.GetInt("piano30mode", 0);
        autoAdvance = PlayerPrefs.GetInt("autoAdvance", 0);
        // Only a stored value of exactly 1 turns piano mode on. Any other value leaves it off.
        if (PlayerPrefs.GetInt("pianoModeActive", 0) == 1)
        { pianoModeActive = true; }
        else
        { pianoModeActive = false; }
        UIPianoMode.isActive = pianoModeActive;

        // Snapping is switched on at every start, and the audio manager's flag is set to match the
        // button.
        UISnapButton.isActive = true;
        audioManager.DoSnap = true;


        // Runs once per installation: the flag is set after one pass whether or not any file was
        // written. Because the extras method skips existing files, a repeated pass would not
        // overwrite anything.
        if (PlayerPrefs.GetInt("HaveInstalledSwanLake", 0) == 0)
        {

            installBuiltInMusicExtras();
            PlayerPrefs.SetInt("HaveInstalledSwanLake", 1);
        }

        // On the first run the flag is still 0. One built-in song is written and loaded, or, if
        // none needed writing, the last strip from prefs is loaded. The flag is set either way, so
        // every later launch goes straight to the else branch.
        if (PlayerPrefs.GetInt("HaveInstalledHappyBday", 0) == 0)
        {
            if (!installBuiltInMusic())
                audioManager.LoadStripFromPrefs(0);
            PlayerPrefs.SetInt("HaveInstalledHappyBday", 1);
        }
        else
            audioManager.LoadStripFromPrefs(0); // Load the last used strip

        // Applies the layout chosen above (1 small, 0 large) as a coroutine, so it may finish over
        // later frames.
        StartCoroutine(setLayout(useSmalScreenLayout));
        

        // Both tempo labels show the loaded strip's beatsPerMinute with one decimal, for example 1
        // becomes "1.0". This must come after a strip has been loaded.
        PlayBackValue.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");
        PlayBackValue_phone.text = audioManager.currentStrip.beatsPerMinute.ToString("0.0");

        // Add and Move start active together, which per the help text turns a click on an existing
        // note into a move rather than an add.
        UIAddButton.isActive = true;
        UIMoveButton.isActive = true;


        touchCamera = myCamera;
        // Each width is the camera's x position minus the world x of the viewport's left edge,
        // sampled at a depth equal to the camera's y height, so it is the horizontal distance from
        // the camera's centre to its left edge. For example, a camera at x 10 whose left edge
        // lands at x 4 gives 6. The zoom value uses the tablet camera's projection with the zoom
        // camera's position.
        phoneCamWidth = PhoneLayoutCamera.transform.position.x - PhoneLayoutCamera.ViewportToWorldPoint(new Vector3(0, 0, PhoneLayoutCamera.transform.position.y)).x;
        tabletCamWidth = TabletLayoutCamera.transform.position.x - TabletLayoutCamera.ViewportToWorldPoint(new Vector3(0, 0, TabletLayoutCamera.transform.position.y)).x;
        zoomtabletCamWidth = zoomCamera.transform.position.x - TabletLayoutCamera.ViewportToWorldPoint(new Vector3(0, 0, zoomCamera.transform.position.y)).x;

        // Camera follow is on at every start.
        UIFollowButton.isActive= true;

        // Colours are applied after the active flags above are set.
        updateButtons();

        // Applies the stored piano state to both the button and the piano display.
        UIPianoMode.isActive = pianoModeActive;
        togglePianoMode(pianoModeActive);
        audioManager.UpdateNoteDisplay();
        AddHelpTextToButtons();

        // If the player camera is enabled, the player view is hidden, so the app opens in the
        // editor.
        if (playerCamera.enabled == true) hidePlayer();

        // Reads a stored URL string. When it is non-empty, whichStrip becomes the number of
        // '?'-separated parts, for example "page?strip" gives 2.
        urlData = PlayerPrefs.GetString("url", string.Empty);
        int whichStrip = 0;
        if (urlData != string.Empty)
        {

            string[] urlDataParts = urlData.Split(new char[] { '?' });
            whichStrip = urlDataParts.Length;

		}

		// Runs after the layout and camera widths above have been set.
		updateVectors();


        
        isInStartFunction = false; // Stop start function from triggering stuff when toggling phone/tablet mode
        // Set only once every setup step above has finished.
        dofocushack = true;
    }
	/// <summary>
	/// Passes each button a pair of colours. Most buttons use baseButtonColor as the first. The
	/// second varies: cyan for Add, Move, Select and Clear Selection; red for Delete, Clear, Undo
	/// and Redo; yellow for the utility buttons; green for most of the rest. Record, Loop, Help,
	/// Extend and Reduce use a different first colour.
	/// </summary>
	public virtual void updateButtons()
    {
        UIAddButton.UpdateColor(baseButtonColor, Color.cyan);
        UIMoveButton.UpdateColor(baseButtonColor, Color.cyan);
        UIDeleteButton.UpdateColor(baseButtonColor, Color.red);
        UIClearButton.UpdateColor(baseButtonColor, Color.red);
        UISaveButton.UpdateColor(baseButtonColor, Color.green);
        UISaveAsButton.UpdateColor(baseButtonColor, Color.green);
        UILoadButton.UpdateColor(baseButtonColor, Color.green);
        UIUndoButton.UpdateColor(baseButtonColor, Color.red);
        UIRedoButton.UpdateColor(baseButtonColor, Color.red);
        UIPlayButton.UpdateColor(baseButtonColor, Color.green);
        UIPlayerButton.UpdateColor(baseButtonColor, Color.green);
        UIRippleButton.UpdateColor(baseButtonColor, Color.blue);
        UISnapButton.UpdateColor(baseButtonColor, Color.green);
        UIFollowButton.UpdateColor(baseButtonColor, Color.green);
        UISelectButton.UpdateColor(baseButtonColor, Color.cyan);
        UIClearSelectButton.UpdateColor(baseButtonColor, Color.cyan);
        UIJustPlayVisSelectButton.UpdateColor(baseButtonColor, Color.green);
        // The Active button's dark red (0.5, 0, 0) is the same colour Record uses as its first
        // argument.
        UIActiveButton.UpdateColor(baseButtonColor, new Color(0.5f,0f,0f));
        UICopyButton.UpdateColor(baseButtonColor, Color.green);
        UIPasteButton.UpdateColor(baseButtonColor, Color.green);
        UIRecordButton.UpdateColor(new Color(0.5f,0f,0f), Color.red);
        UIRewindButton.UpdateColor(baseButtonColor, Color.green);
        UILoopButton.UpdateColor(Color.grey, Color.green);
        UIHelpButton.UpdateColor(Color.yellow, Color.green);
        UISaveLoadButton.UpdateColor(baseButtonColor, Color.green);
        UIShareButton.UpdateColor(baseButtonColor, Color.green);

        UIPasteRippleButton.UpdateColor(baseButtonColor, Color.green);
        UIPastePlainButton.UpdateColor(baseButtonColor, Color.green);
        UIOptionsButton.UpdateColor(baseButtonColor, Color.green);
        UIUtilsButton.UpdateColor(baseButtonColor, Color.yellow);
        UIPNGButton.UpdateColor(baseButtonColor, Color.yellow);
        UIURLButton.UpdateColor(baseButtonColor, Color.yellow);
        UIUploadButton.UpdateColor(baseButtonColor, Color.yellow);
        UIMidiButton.UpdateColor(baseButtonColor, Color.yellow);

        UIExtendStrip.UpdateColor(Color.white, Color.yellow);
        UIReduceStrip.UpdateColor(Color.white, Color.yellow);
        UIPianoMode.UpdateColor(baseButtonColor, Color.green);



    }
}
