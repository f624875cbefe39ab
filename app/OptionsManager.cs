/*
 * Runs the options screen. InitUI copies the static settings held on TouchManager into this
 * component's own int fields and shows them as tick or cross materials, sprite-sheet offsets and a
 * highlighted colour swatch. While touchManager.isOptioning is set and help is not showing, Update
 * turns a press and release on the same button into an edit of those local copies only. Accept
 * writes every local copy back to TouchManager and sets TouchManager.alertResult. Local edits stay
 * in these fields until InitUI reloads them.
 */
using UnityEngine;

[System.Serializable]
public class OptionsManager:MonoBehaviour
{
    public RaycastHit[] hits;
    public RaycastHit hit;
    public Touch evt;
    private Ray ray;
    private Ray rayMain;
    public TouchManager touchManager;
    public Camera optionsCamera;
    /// <summary>
    /// Button under the pointer when the current press began. Update clears it on each press and
    /// acts on release only when the button released over has the same buttonName.
    /// </summary>
    public OptionsButtonScript startHitObject;
    /// <summary>
    /// Most recent button found by a raycast. It is taken from the hit collider's parent first,
    /// then from the collider itself.
    /// </summary>
    public OptionsButtonScript hitscript;
    public OptionsButtonScript optionsButtonScript;
    public Vector3 startMovingPos;
    public Vector3 movePos;
    public Vector3 SmovePos;
    public Vector3 slideStartPos;
    /// <summary>
    /// World z of the options camera's top edge, taken from the w component of
    /// getScreenEdgePosition in InitUI.
    /// </summary>
    public float screenTop;
    /// <summary>
    /// World z of the bottom edge, taken from the y component of getScreenEdgePosition.
    /// </summary>
    public float screenBottom;
    /// <summary>
    /// Each of these renderers shows one setting. InitUI and Update give it the tick material when
    /// the matching flag is 1 and the cross material otherwise.
    /// </summary>
    public Renderer useSmalScreenLayoutRend;
    public Renderer allowNonMusicBoxNotesRend;
    /// <summary>
    /// This pair is swapped as a unit. At strip size 30 the normal renderer is hidden and the grey
    /// one shown, and Update then ignores the allowIllegal button.
    /// </summary>
    public MeshRenderer allowNonMusicBoxNotesMRend;
    public MeshRenderer allowNonMusicBoxNotesGreyMRend;
    public Renderer highlightIllegalNotesRend;
    public Renderer PlayScrubRend;
    public Renderer PlayScrollRend;
    public Renderer enableReverbRend;
    public Renderer quicksaveonRend;
    public Renderer pianoMode30Rend;
    public Renderer playAllNotesOnCreateTapRend;
    public Renderer autoAdvanceRend;
    public Renderer autoMagnifierOnRend;
    /// <summary>
    /// Shows the snap divider by vertical texture offset: 2 gives 0.75, 4 gives 0.5, 8 gives 0.25
    /// and 16 gives 0.
    /// </summary>
    public Renderer snapDividerRend;
    /// <summary>
    /// Shows the strip size by vertical texture offset: 15 gives 0.75, 20 gives 0.5 and 30 gives
    /// 0.25.
    /// </summary>
    public Renderer stripTypeRend;
    /// <summary>
    /// Local, editable copies of TouchManager's static settings. The on/off ones use 1 for on.
    /// Every test compares with 1, so any other value reads as off and the next toggle turns it
    /// into 1.
    /// </summary>
    public int useSmalScreenLayout;
    public int allowNonMusicBoxNotes = 1;
    public int highlightIllegalNotes = 1;
    public int playwhilescrubbing = 1;
    public int playwhilescrolling = 1;
    public int quicksaveon;
    /// <summary>
    /// Update cycles this through 8, 16, 2 and 4, and any other value becomes 8 on the next tap.
    /// InitUI leaves the divider texture unchanged for a value outside those four.
    /// </summary>
    public int snapDivider = 8;
    public int playAllNotesOnCreateTap;
    public int autoMagnifierOn;
    /// <summary>
    /// Index into colorEdges of the highlighted swatch. The cycleColors button wraps it through 0
    /// to 4.
    /// </summary>
    public int colorSet;
    /// <summary>
    /// Only 15, 20 and 30 move the strip texture, and 30 also disables the allowIllegal toggle.
    /// </summary>
    public int currentStripSize = 15;
    public int enableReverb;
    public int pianoMode30;
    public int autoAdvance;
    /// <summary>
    /// Swatch outlines. setColorEdging indexes this array with colorSet, so it needs at least five
    /// entries for cycleColors and the color0 to color4 buttons to stay in range.
    /// </summary>
    public VecButton[] colorEdges;
    /// <summary>
    /// InitUI calls each entry's DoTrigger first, before any material or offset is set.
    /// </summary>
    public TriggerVectorRedraw[] vectorButtonList;
    public int i;
    public float lowerRange = 28.27729f;
    public float upperRange = 28.27729f;
    /// <summary>
    /// Material for a setting that is on. The cross material is used when it is off.
    /// </summary>
    public Material tick;
    public Material cross;
    /// <summary>
    /// 1 while the left mouse button is held or in the frame it is released, otherwise 0. At 0,
    /// Update does nothing further.
    /// </summary>
    public int numTouches;

    /// <summary>
    /// Highlights swatch which by widening its outline, then rebuilds every outline. All widths are
    /// reset to 1 first, so only one swatch stays thick. The chosen width starts at 4. Retina-class
    /// devices get 5, non-retina devices in small-screen layout get 3, and screens narrower than
    /// 500 pixels get 3. The width test runs last and overrides the others. Example: a retina
    /// device 480 pixels wide goes 4, then 5, then 3.
    /// </summary>
    public virtual void  setColorEdging(int which)
    {
        int index = 0;
        VecButton[] edges = colorEdges;
        int count = edges.Length;
        for (; index < count; index++)
        {
            edges [index].lineWidthx = 1;
            edges [index].lineWidthy = 1;
        }
        colorEdges [which].lineWidthx = 4;
        colorEdges [which].lineWidthy = 4;
        if (TouchManager.IsRetinaClass)
        {
            colorEdges [which].lineWidthx = 5;
            colorEdges [which].lineWidthy = 5;
        }
        if (!TouchManager.IsRetinaClass && TouchManager.useSmalScreenLayout == 1)
        {
            colorEdges [which].lineWidthx = 3;
            colorEdges [which].lineWidthy = 3;
        }
        if (Screen.width < 500)
        {
            colorEdges [which].lineWidthx = 3;
            colorEdges [which].lineWidthy = 3;
        }
        // MakeLine runs on every edge, not just the chosen one, because the loop above also reset
        // the other widths.
        int lineIndex = 0;
        VecButton[] lines = colorEdges;
        int lineCount = lines.Length;
        for (; lineIndex < lineCount; lineIndex++)
            lines [lineIndex].MakeLine();
    }

    /// <summary>
    /// Reloads the screen from TouchManager's static settings, overwriting any local edits made
    /// since the last Accept. It then redraws every indicator, the snap and strip textures and the
    /// swatch highlight from those copies.
    /// </summary>
    public virtual void  InitUI()
    {
        // Only the y (bottom) and w (top) components are kept here. The x values are ignored.
        Vector4 screenEdges = getScreenEdgePosition();
        screenTop = screenEdges.w;
        screenBottom = screenEdges.y;
        useSmalScreenLayout = TouchManager.useSmalScreenLayout;
        allowNonMusicBoxNotes = TouchManager.allowNonMusicBoxNotes;
        highlightIllegalNotes = TouchManager.highlightIllegalNotes;
        playwhilescrubbing = TouchManager.playwhilescrubbing;
        playwhilescrolling = TouchManager.playwhilescrolling;
        quicksaveon = TouchManager.quicksaveon;
        snapDivider = TouchManager.snapDivider;
        playAllNotesOnCreateTap = TouchManager.playAllNotesOnCreateTap;
        autoMagnifierOn = TouchManager.autoMagnifierOn;
        currentStripSize = TouchManager.currentStripSize;
        enableReverb = TouchManager.enableReverb;
        pianoMode30 = TouchManager.pianoMode30;
        autoAdvance = TouchManager.autoAdvance;
        colorSet = TouchManager.colorSet;
        int snapValue;
        int stripSize;
        int index = 0;
        TriggerVectorRedraw[] redrawList = vectorButtonList;
        int count = redrawList.Length;
        for (; index < count; index++)
            redrawList [index].DoTrigger();
        // Indicators are set from the values just copied, using the same rule as the toggles in
        // Update: 1 is on.
        if (useSmalScreenLayout == 1)
            useSmalScreenLayoutRend.material = tick;
        else
            useSmalScreenLayoutRend.material = cross;
        if (playAllNotesOnCreateTap == 1)
            playAllNotesOnCreateTapRend.material = tick;
        else
            playAllNotesOnCreateTapRend.material = cross;
        if (autoMagnifierOn == 1)
            autoMagnifierOnRend.material = tick;
        else
            autoMagnifierOnRend.material = cross;
        if (allowNonMusicBoxNotes == 1)
            allowNonMusicBoxNotesRend.material = tick;
        else
            allowNonMusicBoxNotesRend.material = cross;
        if (highlightIllegalNotes == 1)
            highlightIllegalNotesRend.material = tick;
        else
            highlightIllegalNotesRend.material = cross;
        if (playwhilescrubbing == 1)
            PlayScrubRend.material = tick;
        else
            PlayScrubRend.material = cross;
        if (playwhilescrolling == 1)
            PlayScrollRend.material = tick;
        else
            PlayScrollRend.material = cross;
        if (enableReverb == 1)
            enableReverbRend.material = tick;
        else
            enableReverbRend.material = cross;
        if (quicksaveon == 1)
            quicksaveonRend.material = tick;
        else
            quicksaveonRend.material = cross;
        if (pianoMode30 == 1)
            pianoMode30Rend.material = tick;
        else
            pianoMode30Rend.material = cross;
        if (autoAdvance == 1)
            autoAdvanceRend.material = tick;
        else
            autoAdvanceRend.material = cross;
        // Only dividers of 2, 4, 8 and 16 are handled. Any other value leaves the texture offset
        // as it was.
        snapValue = snapDivider;
        float snap2Y;
        Vector2 snap2Offset;
        float snap4Y;
        Vector2 snap4Offset;
        float snap8Y;
        Vector2 snap8Offset;
        int snap16Y;
        Vector2 snap16Offset;
        float strip15Y;
        Vector2 strip15Offset;
        float strip20Y;
        Vector2 strip20Offset;
        float strip30Y;
        Vector2 strip30Offset;
        if (snapValue == 2)
        {
            snap2Y = 0.75f;
            // The current offset is read and only its y is replaced, so the material's horizontal
            // offset is kept. _AlphaTex gets the same y with x set to 0.
            snap2Offset = snapDividerRend.material.mainTextureOffset;
            snap2Offset.y = snap2Y;
            snapDividerRend.material.mainTextureOffset = snap2Offset;
            snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.75f));
        }
        else
        if (snapValue == 4)
        {
            snap4Y = 0.5f;
            snap4Offset = snapDividerRend.material.mainTextureOffset;
            snap4Offset.y = snap4Y;
            snapDividerRend.material.mainTextureOffset = snap4Offset;
            snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.5f));
        }
        else
        if (snapValue == 8)
        {
            snap8Y = 0.25f;
            snap8Offset = snapDividerRend.material.mainTextureOffset;
            snap8Offset.y = snap8Y;
            snapDividerRend.material.mainTextureOffset = snap8Offset;
            snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.25f));
        }
        else
        if (snapValue == 16)
        {
            snap16Y = 0;
            snap16Offset = snapDividerRend.material.mainTextureOffset;
            snap16Offset.y = snap16Y;
            snapDividerRend.material.mainTextureOffset = snap16Offset;
            snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0));
        }
        // The stored colorSet must be a valid index into colorEdges.
        setColorEdging(colorSet);
        stripSize = currentStripSize;
        // Same offset scheme as the divider, for strip sizes 15, 20 and 30. Other sizes leave the
        // texture alone.
        if (stripSize == 15)
        {
            strip15Y = 0.75f;
            strip15Offset = stripTypeRend.material.mainTextureOffset;
            strip15Offset.y = strip15Y;
            stripTypeRend.material.mainTextureOffset = strip15Offset;
            stripTypeRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.75f));
        }
        else
        if (stripSize == 20)
        {
            strip20Y = 0.5f;
            strip20Offset = stripTypeRend.material.mainTextureOffset;
            strip20Offset.y = strip20Y;
            stripTypeRend.material.mainTextureOffset = strip20Offset;
            stripTypeRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.5f));
        }
        else
        if (stripSize == 30)
        {
            strip30Y = 0.25f;
            strip30Offset = stripTypeRend.material.mainTextureOffset;
            strip30Offset.y = strip30Y;
            stripTypeRend.material.mainTextureOffset = strip30Offset;
            stripTypeRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.25f));
        }
        // Reads the static value, which equals currentStripSize after the copy above. A 30-note
        // strip greys out the allowIllegal indicator.
        if (TouchManager.currentStripSize == 30)
        {
            allowNonMusicBoxNotesMRend.enabled = false;
            allowNonMusicBoxNotesGreyMRend.enabled = true;
        }
        else
        {
            allowNonMusicBoxNotesMRend.enabled = true;
            allowNonMusicBoxNotesGreyMRend.enabled = false;
        }
    }

    /// <summary>
    /// Turns off rendering from the options camera, then fills the indicators from the stored
    /// settings.
    /// </summary>
    public virtual void  Start()
    {
        optionsCamera.enabled = false;
        InitUI();
    }

    /// <summary>
    /// Handles one press and release while the options screen is active. On press, a ray from the
    /// main camera checks for the help button, and a ray from the options camera records which
    /// option button was pressed. On release a second options ray must land on a button with the
    /// same buttonName before its action is applied. Because buttons act on release, moving off a
    /// button before letting go cancels the tap.
    /// </summary>
    public virtual void  Update()
    {
        // Compared with touchManager.timelinePlaying in the reverb handler.
        bool playingState = true;
        if (!touchManager.isOptioning)
            return;
        // Returns at once while help is showing, so taps meant for the help overlay never reach
        // the option buttons.
        if (touchManager.isHelping)
            return;
        // GetMouseButtonUp is included because actions fire in the release frame, when
        // GetMouseButton alone is false.
        if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
            numTouches = 1;
        else
            numTouches = 0;
        if (numTouches == 1)
        {
            Vector3 mousePos = Input.mousePosition;
            // Both rays start from the same screen point. The options camera ray finds option
            // buttons, and the main camera ray finds the help button.
            ray = optionsCamera.ScreenPointToRay(mousePos);
            rayMain = Camera.main.ScreenPointToRay(mousePos);
            if (Input.GetMouseButtonDown(0))
            {
                // A press that misses every button leaves this null, so the release that follows
                // does nothing.
                startHitObject = null;
                // The help check uses no layer mask and runs separately from the button check. The
                // next raycast overwrites hit.
                if (Physics.Raycast(rayMain, out hit, 200f) && hit.collider.name == "Mode_help")
                {
                    StartCoroutine(touchManager.flashHelpButton());
                    StartCoroutine(touchManager.showHelp());
                }
                // 16384 is a layer mask with only bit 14 set, so only colliders on that layer
                // within 200 units count as buttons.
                if (Physics.Raycast(ray, out hit, 200f, 16384))
                {
                    // The script is looked up on the collider's parent first, then on the collider
                    // itself. A button's collider may therefore be a child object or the button
                    // object.
                    hitscript = (OptionsButtonScript)(hit.collider.transform.parent.gameObject.GetComponent(typeof(OptionsButtonScript)));
                    if (!((bool)hitscript))
                        hitscript = (OptionsButtonScript)(hit.collider.gameObject.GetComponent(typeof(OptionsButtonScript)));
                    if ((bool)hitscript)
                        startHitObject = hitscript;
                }
            }
            // startHitObject is cleared on each press, so only a button the press started on can
            // match here.
            if (Input.GetMouseButtonUp(0) && Physics.Raycast(ray, out hit, 200f, 16384))
            {
                hitscript = (OptionsButtonScript)(hit.collider.transform.parent.gameObject.GetComponent(typeof(OptionsButtonScript)));
                if (!((bool)hitscript))
                    hitscript = (OptionsButtonScript)(hit.collider.gameObject.GetComponent(typeof(OptionsButtonScript)));
                // Both ends of the tap must resolve to scripts with equal buttonName. Names are
                // compared, not objects, so two buttons sharing a name also match.
                if ((bool)hitscript && (bool)startHitObject && hitscript.buttonName == startHitObject.buttonName)
                    if (hitscript.buttonName == "allowIllegal")
                    {
                        // The allowIllegal toggle is ignored while the local strip size is 30,
                        // which matches the greyed indicator.
                        if (currentStripSize != 30)
                        {
                            // Each toggle flips between 0 and 1, then sets the tick or cross
                            // material from the new value.
                            if (allowNonMusicBoxNotes == 1)
                                allowNonMusicBoxNotes = 0;
                            else
                                allowNonMusicBoxNotes = 1;
                            if (allowNonMusicBoxNotes == 1)
                                allowNonMusicBoxNotesRend.material = tick;
                            else
                                allowNonMusicBoxNotesRend.material = cross;
                        }
                    }
                    else
                    if (hitscript.buttonName == "highlightIllegal")
                    {
                        if (highlightIllegalNotes == 1)
                            highlightIllegalNotes = 0;
                        else
                            highlightIllegalNotes = 1;
                        if (highlightIllegalNotes == 1)
                            highlightIllegalNotesRend.material = tick;
                        else
                            highlightIllegalNotesRend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "useSmallScreen")
                    {
                        if (useSmalScreenLayout == 1)
                            useSmalScreenLayout = 0;
                        else
                            useSmalScreenLayout = 1;
                        if (useSmalScreenLayout == 1)
                            useSmalScreenLayoutRend.material = tick;
                        else
                            useSmalScreenLayoutRend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "playnoteswhenscrubbing")
                    {
                        if (playwhilescrubbing == 1)
                            playwhilescrubbing = 0;
                        else
                            playwhilescrubbing = 1;
                        if (playwhilescrubbing == 1)
                            PlayScrubRend.material = tick;
                        else
                            PlayScrubRend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "playnoteswhenscrolling")
                    {
                        if (playwhilescrolling == 1)
                            playwhilescrolling = 0;
                        else
                            playwhilescrolling = 1;
                        if (playwhilescrolling == 1)
                            PlayScrollRend.material = tick;
                        else
                            PlayScrollRend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "quicksaveon")
                    {
                        if (quicksaveon == 1)
                            quicksaveon = 0;
                        else
                            quicksaveon = 1;
                        if (quicksaveon == 1)
                            quicksaveonRend.material = tick;
                        else
                            quicksaveonRend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "fix30notes")
                    {
                        if (pianoMode30 == 1)
                            pianoMode30 = 0;
                        else
                            pianoMode30 = 1;
                        if (pianoMode30 == 1)
                            pianoMode30Rend.material = tick;
                        else
                            pianoMode30Rend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "autoAdvance")
                    {
                        if (autoAdvance == 1)
                            autoAdvance = 0;
                        else
                            autoAdvance = 1;
                        if (autoAdvance == 1)
                            autoAdvanceRend.material = tick;
                        else
                            autoAdvanceRend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "playAllNotesOnCreateTap")
                    {
                        if (playAllNotesOnCreateTap == 1)
                            playAllNotesOnCreateTap = 0;
                        else
                            playAllNotesOnCreateTap = 1;
                        if (playAllNotesOnCreateTap == 1)
                            playAllNotesOnCreateTapRend.material = tick;
                        else
                            playAllNotesOnCreateTapRend.material = cross;
                    }
                    else
                    if (hitscript.buttonName == "enableReverb")
                    {
                        if (enableReverb == 1)
                            enableReverb = 0;
                        else
                            enableReverb = 1;
                        if (enableReverb == 1)
                            enableReverbRend.material = tick;
                        else
                            enableReverbRend.material = cross;
                        // Reverb is applied to touchManager.reverb at once only while the timeline
                        // is playing. Otherwise only the local flag changes, and it reaches
                        // TouchManager on Accept.
                        if (touchManager.timelinePlaying == playingState)
                            if (enableReverb == 1)
                                touchManager.reverb.enabled = true;
                            else
                                touchManager.reverb.enabled = false;
                    }
                    else
                    if (hitscript.buttonName == "enableMagnifier")
                    {
                        if (autoMagnifierOn == 1)
                            autoMagnifierOn = 0;
                        else
                            autoMagnifierOn = 1;
                        if (autoMagnifierOn == 1)
                            autoMagnifierOnRend.material = tick;
                        else
                            autoMagnifierOnRend.material = cross;
                    }
                    else
                    {
                        int snapValue;
                        float strip15Y;
                        Vector2 strip15Offset;
                        float strip20Y;
                        Vector2 strip20Offset;
                        float strip30Y;
                        Vector2 strip30Offset;
                        float snap2Y;
                        Vector2 snap2Offset;
                        float snap4Y;
                        Vector2 snap4Offset;
                        float snap8Y;
                        Vector2 snap8Offset;
                        int snap16Y;
                        Vector2 snap16Offset;
                        // As in InitUI, these strip and snap handlers move the _AlphaTex
                        // offset with mainTextureOffset.
                        if (hitscript.buttonName == "currentStripSize15")
                        {
                            // Choosing 15 or 20 shows the normal allowIllegal indicator again, and
                            // 30 greys it out. In both cases allowNonMusicBoxNotes keeps its
                            // value.
                            currentStripSize = 15;
                            strip15Y = 0.75f;
                            strip15Offset = stripTypeRend.material.mainTextureOffset;
                            strip15Offset.y = strip15Y;
                            stripTypeRend.material.mainTextureOffset = strip15Offset;
                            stripTypeRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.75f));
                            allowNonMusicBoxNotesMRend.enabled = true;
                            allowNonMusicBoxNotesGreyMRend.enabled = false;
                        }
                        else
                        if (hitscript.buttonName == "currentStripSize20")
                        {
                            currentStripSize = 20;
                            strip20Y = 0.5f;
                            strip20Offset = stripTypeRend.material.mainTextureOffset;
                            strip20Offset.y = strip20Y;
                            stripTypeRend.material.mainTextureOffset = strip20Offset;
                            stripTypeRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.5f));
                            allowNonMusicBoxNotesMRend.enabled = true;
                            allowNonMusicBoxNotesGreyMRend.enabled = false;
                        }
                        else
                        if (hitscript.buttonName == "currentStripSize30")
                        {
                            // With 30 selected, allowIllegal taps are ignored until 15 or 20 is
                            // chosen again.
                            currentStripSize = 30;
                            strip30Y = 0.25f;
                            strip30Offset = stripTypeRend.material.mainTextureOffset;
                            strip30Offset.y = strip30Y;
                            stripTypeRend.material.mainTextureOffset = strip30Offset;
                            stripTypeRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.25f));
                            allowNonMusicBoxNotesMRend.enabled = false;
                            allowNonMusicBoxNotesGreyMRend.enabled = true;
                        }
                        else
                        if (hitscript.buttonName == "snapvalue")
                        {
                            // Cycles 8, 16, 2, 4 and back to 8. Example: from 16, one tap gives 2,
                            // which moves the divider texture to offset 0.75.
                            if (snapDivider == 8)
                                snapDivider = 16;
                            else
                            if (snapDivider == 16)
                                snapDivider = 2;
                            else
                            if (snapDivider == 2)
                                snapDivider = 4;
                            else
                            if (snapDivider == 4)
                                snapDivider = 8;
                            else
                                snapDivider = 8;
                            snapValue = snapDivider;
                            if (snapValue == 2)
                            {
                                snap2Y = 0.75f;
                                snap2Offset = snapDividerRend.material.mainTextureOffset;
                                snap2Offset.y = snap2Y;
                                snapDividerRend.material.mainTextureOffset = snap2Offset;
                                snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.75f));
                            }
                            else
                            if (snapValue == 4)
                            {
                                snap4Y = 0.5f;
                                snap4Offset = snapDividerRend.material.mainTextureOffset;
                                snap4Offset.y = snap4Y;
                                snapDividerRend.material.mainTextureOffset = snap4Offset;
                                snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.5f));
                            }
                            else
                            if (snapValue == 8)
                            {
                                snap8Y = 0.25f;
                                snap8Offset = snapDividerRend.material.mainTextureOffset;
                                snap8Offset.y = snap8Y;
                                snapDividerRend.material.mainTextureOffset = snap8Offset;
                                snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0.25f));
                            }
                            else
                            if (snapValue == 16)
                            {
                                snap16Y = 0;
                                snap16Offset = snapDividerRend.material.mainTextureOffset;
                                snap16Offset.y = snap16Y;
                                snapDividerRend.material.mainTextureOffset = snap16Offset;
                                snapDividerRend.material.SetTextureOffset("_AlphaTex", new Vector2(0, 0));
                            }
                        }
                        else
                        if (hitscript.buttonName == "cycleColors")
                        {
                            // Wraps after 4, so from 4 the next tap gives 0.
                            colorSet++;
                            if (colorSet >= 5)
                                colorSet = 0;
                            setColorEdging(colorSet);
                        }
                        else
                        if (hitscript.buttonName == "color0")
                        {
                            // The direct swatch buttons set colorSet to a fixed index instead of
                            // stepping.
                            colorSet = 0;
                            setColorEdging(colorSet);
                        }
                        else
                        if (hitscript.buttonName == "color1")
                        {
                            colorSet = 1;
                            setColorEdging(colorSet);
                        }
                        else
                        if (hitscript.buttonName == "color2")
                        {
                            colorSet = 2;
                            setColorEdging(colorSet);
                        }
                        else
                        if (hitscript.buttonName == "color3")
                        {
                            colorSet = 3;
                            setColorEdging(colorSet);
                        }
                        else
                        if (hitscript.buttonName == "color4")
                        {
                            colorSet = 4;
                            setColorEdging(colorSet);
                        }
                        else
                        if (hitscript.buttonName == "Accept")
                        {
                            // Accept is the only path that writes local edits back to
                            // TouchManager's static settings. A Cancel tap only sets alertResult,
                            // so nothing is stored.
                            TouchManager.useSmalScreenLayout = useSmalScreenLayout;
                            TouchManager.allowNonMusicBoxNotes = allowNonMusicBoxNotes;
                            TouchManager.highlightIllegalNotes = highlightIllegalNotes;
                            TouchManager.playwhilescrubbing = playwhilescrubbing;
                            TouchManager.playwhilescrolling = playwhilescrolling;
                            TouchManager.quicksaveon = quicksaveon;
                            TouchManager.snapDivider = snapDivider;
                            TouchManager.playAllNotesOnCreateTap = playAllNotesOnCreateTap;
                            TouchManager.autoMagnifierOn = autoMagnifierOn;
                            TouchManager.colorSet = colorSet;
                            TouchManager.currentStripSize = currentStripSize;
                            TouchManager.enableReverb = enableReverb;
                            TouchManager.pianoMode30 = pianoMode30;
                            TouchManager.autoAdvance = autoAdvance;
                            // Set after every setting has been copied. It receives the button's
                            // name.
                            TouchManager.alertResult = hitscript.buttonName;
                        }
                        else
                        if (hitscript.buttonName == "Cancel")
                            TouchManager.alertResult = hitscript.buttonName;
                    }
            }
        }
    }

    /// <summary>
    /// Returns the world positions of the options camera's view corners as (left x, bottom z, right
    /// x, top z). Both viewport corners are projected at a depth equal to the camera's y position.
    /// For a camera looking straight down, the points then land on the y = 0 plane, and world z
    /// serves as the screen's vertical direction.
    /// </summary>
    public virtual Vector4 getScreenEdgePosition()
    {
        float cameraHeight = optionsCamera.transform.position.y;
        Vector3 bottomLeft = optionsCamera.ViewportToWorldPoint(new Vector3(0, 0, cameraHeight));
        Vector3 topRight = optionsCamera.ViewportToWorldPoint(new Vector3(1, 1, cameraHeight));
        return new Vector4(bottomLeft.x, bottomLeft.z, topRight.x, topRight.z);
    }

    /// <summary>
    /// Empty; nothing in this file calls it.
    /// </summary>
    public virtual void  Main()
    {
    }
}
