using UnityEngine;
using System.Collections.Generic;
using System;

// ReSharper disable once CheckNamespace
[Serializable]
public partial class TouchManager : MonoBehaviour {

    public static string version = "1.0.3";
    [HideInInspector] public Transform ScrubBar;
    public Camera linuxcam;

    public int screenHeight;
    public int screenWidth;

    private FlyOut saveflyout;
    private FlyOut pasteflyout;
    private FlyOut Utilsflyout;
    public float DualTouchDelay = 0.15f;
    public float MarqueeDelay = 0.02f;
    public hb isenabled;
    public static int screenResState;
    public KeyboardEntryManagerTest keyboardentrymanagertest;
    public bool isMacStore;
    public static bool IsRetinaClass;
    public KeyCode[] validKeyCodes;
    public int ki;
    public int kj;
    public string currentkeys;

    public Font largeMainFont;
    public Font smallMainFont;

    public Font largeMainFontBold;
    public Font smallMainFontBold;

    public Renderer[] fontReplacements;
    public Renderer[] fontReplacementsSocial;
    public Renderer[] fontReplacementsSocialBold;

    public Renderer[] fontReplacementsAlert;
    public Renderer[] fontReplacementsOptions;
    public Renderer[] fontReplacementsOther;

    public TextAsset[] fileToSave;
    public TextAsset[] fileToSaveExtras;
    
    public FlyOut[] flyOuts;
    public FlyOut[] flyOuts_phone;

    public float storedEdgePos;

    public float zoomtransitionSpeed = 0.1f;
    public bool isZoomCamStarting;
    public bool isInStartFunction = false;

    public string urlData;

    public float phoneCamWidth;
    public float tabletCamWidth;
    public float zoomtabletCamWidth;
    int numbuttons = 41;
    [HideInInspector] public UIButton UIAddButton;
    UIButton UIMoveButton;
    UIButton UIDeleteButton;
    UIButton UIClearButton;
    UIButton UISaveButton;
    UIButton UILoadButton;
    UIButton UIUndoButton;
    UIButton UIRedoButton;
    UIButton UIPlayButton;
    UIButton UIRippleButton;
    UIButton UISnapButton;
    UIButton UIFollowButton;
    UIButton UIJustPlayVisSelectButton;
    UIButton UISpeedDownButton;
    UIButton UISpeedUpButton;
    UIButton UIActiveButton;
    UIButton UICopyButton;
    UIButton UIPasteButton;
    UIButton UIOptionsButton;
    UIButton UISaveLoadButton;
    UIButton UISaveAsButton;
    UIButton UIPastePlainButton;
    UIButton UIPasteRippleButton;
    UIButton UIRecordButton;
    UIButton UIRewindButton;
    UIButton UILoopButton;
    UIButton UIHelpButton;
    UIButton UIScrubButton;
    UIButton UITempoButton;
    UIButton UIShareButton;
    UIButton UIPlayerButton;
    UIButton UIUtilsButton;
    UIButton UIPNGButton;
    UIButton UIURLButton;
    UIButton UIUploadButton;
    UIButton UIMidiButton;
    UIButton UIExtendStrip;
    UIButton UIReduceStrip;
    UIButton UIPianoMode;
    
    public UIButton  UISelectButton;
    public UIButton  UIClearSelectButton;
    

    UIButton[] allButtons;
    Transform[] allButtonTransforms;
    Transform[] allButtonTransforms_phone;

    [HideInInspector] public Transform AddButton;
    [HideInInspector] public Transform MoveButton;
    [HideInInspector] public Transform DeleteButton;
    [HideInInspector] public Transform SelectButton;
    [HideInInspector] public Transform ClearSelectButton;

    [HideInInspector] public Transform PlayButton;
    [HideInInspector] public Transform SaveButton;
    [HideInInspector] public Transform LoadButton;
    [HideInInspector] public Transform UndoButton;
    [HideInInspector] public Transform RedoButton;
    [HideInInspector] public Transform ClearButton;
    [HideInInspector] public Transform RippleButton;
    [HideInInspector] public Transform SnapButton;
    [HideInInspector] public Transform FollowButton;
    [HideInInspector] public Transform JustPlayVisButton;
    [HideInInspector] public Transform SaveAsButton;
    [HideInInspector] public Transform SaveLoadButton;
    [HideInInspector] public Transform PastePlainButton;
    [HideInInspector] public Transform PasteRippleButton;
    [HideInInspector] public Transform CopyButton;
    [HideInInspector] public Transform PasteButton;
    [HideInInspector] public Transform OptionsButton;
    [HideInInspector] public Transform ActiveButton;
    [HideInInspector] public Transform HelpButton;
    [HideInInspector] public Transform RecordButton;
    [HideInInspector] public Transform RewindButton;
    [HideInInspector] public Transform LoopButton;

    [HideInInspector] public Transform AddButton_phone;
    [HideInInspector] public Transform MoveButton_phone;
    [HideInInspector] public Transform DeleteButton_phone;
    [HideInInspector] public Transform SelectButton_phone;
    [HideInInspector] public Transform ClearSelectButton_phone;

    [HideInInspector] public Transform SaveButton_phone;
    [HideInInspector] public Transform LoadButton_phone;
    [HideInInspector] public Transform UndoButton_phone;
    [HideInInspector] public Transform RedoButton_phone;
    [HideInInspector] public Transform ClearButton_phone;
    [HideInInspector] public Transform RippleButton_phone;
    [HideInInspector] public Transform SnapButton_phone;
    
    [HideInInspector] public Transform SaveAsButton_phone;
    [HideInInspector] public Transform SaveLoadButton_phone;
    [HideInInspector] public Transform PastePlainButton_phone;
    [HideInInspector] public Transform PasteRippleButton_phone;
    [HideInInspector] public Transform CopyButton_phone;
    [HideInInspector] public Transform PasteButton_phone;
    [HideInInspector] public Transform OptionsButton_phone;
    [HideInInspector] public Transform ActiveButton_phone;
    [HideInInspector] public Transform PlayButton_phone;
    [HideInInspector] public Transform JustPlayVisButton_phone;
    [HideInInspector] public Transform SpeedDownButton_phone;
    [HideInInspector] public Transform SpeedUpButton_phone;
    [HideInInspector] public Transform FollowButton_phone;
    [HideInInspector] public Transform HelpButton_phone;
    [HideInInspector] public Transform TempoSpinner;
    [HideInInspector] public Transform TempoSpinner_phone;
    
    [HideInInspector] public Transform ShareButton;
    [HideInInspector] public Transform ShareButton_phone;
    public Transform PlayerButton = null;
    public Transform PlayerButton_phone = null;
    public Transform PianoMode = null;
    public Transform PianoMode_phone = null;
    
    
    
    
    [HideInInspector] public Transform RecordButton_phone;
    [HideInInspector] public Transform RewindButton_phone;
    [HideInInspector] public Transform LoopButton_phone;

    [HideInInspector] public Transform UtilsButton = null;
    [HideInInspector] public Transform UtilsButton_phone = null;
    public Transform PNGButton = null;
    public Transform PNGButton_phone = null;
    public Transform URLButton = null; // URL button
    public Transform URLButton_phone = null; // URL button

    public Transform UploadButton = null; // Upload button
    public Transform UploadButton_phone = null; // Upload button
    public Transform MidiButton = null; // Midi button
    public Transform MidiButton_phone = null; // Midi button
    public Transform ExtendStrip = null; // Extend Strip button
    public Transform ReduceStrip = null; // Reduce Strip button
    
    [HideInInspector] public Transform SpeedDownButton;
    [HideInInspector] public Transform SpeedUpButton;
    [HideInInspector] public Transform playSpeedDot;

    
    public AudioManager audioManager;
    public ManageLoaderStrips manageLoaderStrips;
    

    public int numTouches = 0;
    public RaycastHit[] hits;
    public Touch evt;

    public int pageZoomFingerID0;
    public int pageZoomFingerID1;
    public Vector3 pageZoomStartPos0;
    public Vector3 pageZoomStartPos1;
    public float pageZoomStartDist;
    public float pageZoomDist;
    public Vector2 pageZoomCenter;
    public Vector3 pageZoomCenterWorld;
    public Touch evt0;
    public Touch evt1;

    public Vector3 mousePos;
    public Vector3 startMoveTouchPos;
    public Vector3 currentMoveTouchPos;
    public Vector3 moveStripOffset;
    public Vector3 startTouchPos;
    public Vector3 startZoomPos;

    public Camera myCamera;
    public Camera zoomCamera;
    public Camera zoomCameraPhone;
    public Transform zoomCameraPhoneObjects;
    public Camera zoomCameraSecondary;
    public Camera zoomCameraTablet;
    public Transform zoomCameraTabletObjects;
    public Camera stripCamera;
    public Camera stripCamera_tablet;
    
    public Transform strip;
    public Transform stripEdges;

    Ray ray;
    Ray rayPiano;
    public bool MoveTimeline = false;
    public bool MoveStrip = false;
    public bool MoveStripB = false;
    public bool NotesTouch = false;
    public Transform timeLineTarget;

    public Transform selectionStart;
    public Transform selectionEnd;
    public Transform selectionMiddle;

    public bool AddMode;
    public bool DeleteMode;
    public bool SelectMode;
    public bool MoveMode;

    public static float screenRatio = -1;

    int motionTypeValue = 0;

    public static int allowNonMusicBoxNotes = 1;
    public static int highlightIllegalNotes = 1;
    public static int playwhilescrubbing = 1;

    public static int playwhilescrolling;
    public static int quicksaveon;
    public static int playAllNotesOnCreateTap;

    public static int autoMagnifierOn;
    public static int enableReverb = 0;
    public static int pianoMode30 = 0;
    public static int autoAdvance;

    public static bool pianoModeActive = false;
    bool doingRipple;
    Note addedNote;
    List<Note> addedNotes;
    Note movedNote;
    List<Note> movedNotes;
    List<Note> deleteArray;
    public Vector3 notePos;
    public bool didAddNote = false;
    public bool didGrabNote = false;

    public static int snapDivider = 8;
    public static int currentStripSize = 15;

    public bool miniStripMode = false;

    public bool AdjustPlaybackSpeed;
    public Transform flyoutBase;
    public Transform flyoutExtended;
    public TextMesh PlayBackValue;
    public TextMesh PlayBackValue_phone;

    int i;
	RaycastHit hit;
    RaycastHit linuxhit;
    string hitName;
    float originalBeatsValue = 0;
    
    Camera touchCamera;

    public Color baseButtonColor = Color.grey;
    
    public bool RightSelectionHandleBegan = false;
    public bool LeftSelectionHandleBegan = false;
    public bool MiddleSelectionHandleBegan = false;
	public bool pianoKeyboardInteractionEnabled;
	public bool donePianoStuff = false;
    public bool wasSelected = false;

    public bool doingDelete = false;
    public bool selectionActionIsValidNow = false;
    Vector3 mouseBeginPos;
    Vector3 SelectionModeWorldEndPoint;
    public float stationeryTimer;
    public bool doActiveButtonOperation;
    public int stripIndex;

    public GameObject hitKey;
    public PianoKeyData pianoData;
    public Vector3 touchPosAtMouseDown;
    public float timelinemoverepeatdelaytimer;
    public float notemoverepeatdelaytimer;

    public string titleStringEdit;
    public Rect textRectTitle;
    public bool dofocushack = false;
    public int keyCount;
    public TextMesh feedbacktext;

    public Vector3 lastMousePos;
    public bool needsScrubTest;

    public Camera statusCamera;
    public Transform statusPlane;
    public TextMesh statusText;
    public bool isStatussing;
    public Transform statusOffscreen;
    public Transform statusOnscreen;
    public float zoomMatchSpeed = 7;
    public static int statusID;

    public float beginTouchTime;
    public float beginTouchTimeSingle;
    public float beginTouchTimeSecondTouch;
    float scrubOnScreenOffset = 2;
    public float stripPosTemp;
    public Vector3 origstartTouchPos;
    public Vector3 zoomCameraTarget;
    public Vector3 SelectionModeStartPoint;
    public Vector3 SelectionModeEndPoint;
    public float SelectionModeMiddleOffsetStart;
    public float SelectionModeMiddleOffsetEnd;
    public Vector3 SelectionModeMiddlePoint;
    public int SelectionModeCurrentStep;
    public bool didMouseDownOnStripTip;

    public undoObject ActiveUndoObject;

    public Transform saveaud;
    public bool isWaitingForRecord = false;

    public float stripEndPosition = 106.6275f;
    public bool timelinePlaying;
    public bool timelinePreviewPlaying;
    public bool doTimelinePlay = false;
    public bool doTimelinePreviewPlay = false;

    public URLHandler urlhandler;
    public bool isSavingMidi = false;
    public bool doRecord = false;
    public bool isRecording = false;
    public bool isSavingPNG = false;
    public PlayerCameraScript playerCameraScript;
    [HideInInspector] public string keyboardOutput;
    public bool isKeyboardYielding = false;
    public bool isSecondYielding = false;
    public GameObject backbuttonhelpmessage;

    public bool dontEditText;

    public bool isSecondnameYielding;
    public bool isKeyboardnameYielding;
    public GameObject uiTabletMode;
    public GameObject uiPhoneMode;
    public Camera stripCamera_phone;
    public Transform stripLocator_tablet;
    public Transform stripLocator_phone;

    public Transform alertDialog;
    public Transform optionsDialog;
    public Transform socialDialog;
    
    public TriggerVectorRedraw[] vectorButtonList;
    public SetVColor[] mainStripBG;
    public SetVColor[] smallStripBG;
    public SetVColor[] zoomStripBG;
    public SetVColor[] selectionMasks;
    public Material colorType;
    public Material colorTypeCondensed;
    public Texture2D lineBlack;
    public Texture2D lineWhite;
    public MeshRenderer[] lineSections;
    public MeshRenderer[] lineSectionsBlack;
    public SetVColor[] letterStripBGs;
    public Renderer[] timeLines;
    public Material whiteTimeline;
    public Material blackTimeline;
    public Texture2D lines15_white;
    public Texture2D lines15_black;
    public Material[] lineSectionsForBiasSetting;
    public StickToEdge[] edgeScripts;
    public Material holematerial;
    public Texture2D holeWhite;
    public Texture2D holeNonWhite;
    public PianoManager pianoManager;
    public bool haveShownTwoFingerAlert=false;
    public Transform LoadDialog;
    public Camera PhoneLayoutCamera;
    public Camera TabletLayoutCamera;

    public float dialogScaleValue = 1;

    //collisions 
    public int defaultLayer = 0;
    public int zoomAndMain = 11;
    public int zoomCam = 10;
    public int zoomAndTop = 24;
    public int mainAndTop = 23;
    public int mainOnly = 26;
    public int stripCameraLayer = 8;
    public int zoomStripLayer = 28;
    public int superZoom= 15;

    public GameObject[] stripBorders;
    public GameObject[] stripBordersTop;
    public GameObject[] stripBordersBottom;
    
    public GameObject[] ForZoomCam;
    public GameObject PaperStrip_15;
    public GameObject PaperStrip_20;
    public GameObject PaperStrip_30;
    
    public GameObject PaperStrip_15EdgeHinges;
    public GameObject PaperStrip_20EdgeHinges;
    public GameObject PaperStrip_30EdgeHinges;
    public GameObject[] PaperStrip_30Letters_Old;
    public GameObject[] PaperStrip_30Letters_New;
    
    public Transform selectionPlane;
    public Transform FifteenNotePrefab;
    public Transform FifteenExtrasHolder;
    public Transform TwentyNotePrefab;
    public Transform ThirtyNotePrefab;
    public Transform TwentyExtrasHolder;
    public Transform ThirtyExtrasHolder;
    public Transform extraNode;
    [HideInInspector] public List<Transform> extraNodes15;
    public List<Transform> extraVerticals15_main;
    public List<Transform> extraVerticals15_zoom;
    [HideInInspector] public List<Transform> extraNodes20;
    public List<Transform> extraVerticals20_main;
    public List<Transform> extraVerticals20_zoom;
    [HideInInspector] public List<Transform> extraNodes30;
    public List<Transform> extraVerticals30_main;
    public List<Transform> extraVerticals30_zoom;
    
    public StripCameraManager stripCamScript;

    [HideInInspector] public float increment15 = 4.063263f;
    [HideInInspector] public float increment20 = 3.401718f;
    [HideInInspector] public float increment30 = 3.401718f;
    
    public Transform[] timelineTop;
    
    public Transform verticalPrefab;

    public Transform verticalPrefabRotationMatcher15;
    public Transform verticalPrefabRotationMatcher20;
    public Transform verticalPrefabRotationMatcher30;
    
    public Transform verts_15_main_parent;
    public Transform verts_15_zoom_parent;
    public Transform verts_20_main_parent;
    public Transform verts_20_zoom_parent;
    public Transform verts_30_main_parent;
    public Transform verts_30_zoom_parent;
    
    public float worldUnit = 1;
    public float retinaMultipler = 2;
    public float retinaMultiplerResult = 2;
    public float localScaleValues = 1;

    public float rightSideBorder = 1;
    public Transform last15item;
    public Transform last20item;
    public Transform last30item;
    public Transform extendButtonTrans;
    public Transform reduceButtonTrans;
    public BoxCollider notesTouch15;
    public BoxCollider notesTouch20;
    public BoxCollider notesTouch30;
    public Transform leftResizingExtent;
    public Transform leftResizingExtentNotes;

    public Transform[] stripBGElements;
    public static int colorSet;
    public Color[] bgColor;
    public Color[] stripColor;
    public Transform playerButtons;
    public Transform playerClose;

    public bool justDidOptionsNeedConvert;
    int materialIndex;
    public HelpManager helpManager;
    public Transform cancelPos;

    public Transform fileLoadPrefab;

    public static string pickedFilename;
    public static string alertResult;
    public static string keyboardEntryResult;
    public static string keyboardEntryText;
    public static string socialResult;
    public static string playerResult;
    public static string helpResult;
    public bool isLoading;
    public bool isAlerting;
    public bool isKeyboardEntering;
    public bool isOptioning;
    public bool isHelping;
    public bool isWelcoming;
    public bool isSharing;
    public bool isPlaying;
    public bool isPrepping;
    public Camera loadingCamera;
    public Camera alertCamera;
    public Camera keyboardEntryCamera;
    public Transform keyboardEntryDialog;
    public Camera optionsCamera;
    public Camera pianoCamera;
    public Camera sharingCamera;
    public Camera helpCamera;
    public Camera welcomeCamera;
    public Camera playerCamera;
    public AlertManager alertManager;
    public KeyboardEntryManager keyboardEntryManager;
    public Transform placeHoldersSlide;
    public TextMesh fileCount;
    public int intFileCount;
    public static int useSmalScreenLayout;
    
    public static bool UpdateEdges;
    public string lastUniqueKeyLoaded = string.Empty;
    public static bool sortByDate = false;
    public Vector3 storedTimeline;
    public Vector3 storedStripPosition;
    public FileLoadCameraScript filloadscript;
    public Transform loading_cancelbutton;
    public StickToEdge loading_cancelbutton_stick;
    public Transform loading_autoloadbutton;
    public StickToEdge loading_autoloadbutton_stick;
    public Transform loading_totalbutton;
    public StickToEdge loading_totalbutton_stick;
    public Transform loading_loadbutton;
    public StickToEdge loading_loadbutton_stick;
    public Transform loading_previewbutton;
    public StickToEdge loading_previewbutton_stick;

    public Transform cubeTestPos;
    public float magnifOffset = 1.5f;
    public bool doIHaveASelectedNote = false;
    public Transform noteTextZoomDisplayParent;
    public ZoomTextDisplay noteTextZoomDisplay;
    public ZoomTextDisplay noteTextZoomDisplayTablet;
    List<Note> magNote;
    public float lasttimelineposfortesting;

    public AudioReverbFilter reverb;

    public virtual void  setScreenResState ()
    {
        int renderingResolution = Screen.width;

        if (Screen.height > Screen.width)
            renderingResolution = Screen.height;

    	if (useSmalScreenLayout == 1)
    		screenResState = 1;
    }

    public virtual int countKeys()
    {
        
        currentkeys = string.Empty;
        int pressedCount = 0;
        for (i=0;i<validKeyCodes.Length;i++)
        {
#if UNITY_WINRT_INTERNAL
			if (Input.GetKey(validKeyCodes[i])) pressedCount++;
#else
            if (Input.GetKey(validKeyCodes[i]))  pressedCount++;
#endif

        }
       
        return pressedCount;


    }
    public virtual void  Awake ()
    {

        validKeyCodes = Enum.GetValues(typeof(KeyCode)) as KeyCode[];
        // now just fill up 
        // holes in enum which can give overlapping copies
        for (ki=0;ki<validKeyCodes.Length;ki++)
        {
            for (kj=ki+1;kj<validKeyCodes.Length;kj++)
            {
                if (kj==ki) {continue;}
                if (validKeyCodes[ki]==validKeyCodes[kj])
                {
                  validKeyCodes[kj] = KeyCode.None;
                }
            }
        }
        screenRatio = -1;
    	statusCamera.enabled = false;
    	zoomCameraPhone.enabled = false;
    	helpCamera.enabled = false;
		welcomeCamera.enabled = false;
    	zoomCameraPhoneObjects.gameObject.SetActive(false);
    		
    }


}
