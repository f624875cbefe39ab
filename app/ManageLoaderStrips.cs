/*
 * Shows saved files as a ring of seven strips on a carousel that the user drags or flings with the
 * mouse while the touch manager is in loading mode. Each slot keeps a file index into
 * fileNameList. initStrips sets the first mapping and centres slot 3 on the last loaded file.
 * Update turns mainRotator and calls positionStrips every frame. When the ring turns far enough,
 * swapStrips moves an end strip to the other end and gives it the next or previous file with
 * wrap-around, and updateStripLoading redraws only slots whose file changed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ManageLoaderStrips : MonoBehaviour {

public Transform mainRotator;
public Transform[] stripList;
public Transform[] stripRotatorList;
public GameObject[] stripBlankList;
public Transform[] stripNoteHoldersList;
public Transform[] stripPositionTestList;
public SetVColor[] stripPreviewButtons;
public SetVColor[] stripLoadButtons;
public TextMesh[] stripTitleList;
public TextMesh[] stripDateList;
public List<string> fileNameList;
public List<string> fileDateList;
public MeshRenderer[] stripGrid15;
public MeshRenderer[] stripGrid20;
public MeshRenderer[] stripGrid30;
/// <summary>
/// Per slot, the file name last drawn; it is compared with the mapped name so unchanged slots are
/// not reloaded.
/// </summary>
public string[] loadedFilenameList;
/// <summary>
/// Per slot, the index into fileNameList and fileDateList that it shows, kept within 0..Count-1 by
/// wrapping.
/// </summary>
public int[] stripFilenameIndices;
public FileLoadScript[] loadScripts;
public FileLoadScript[] deleteScripts;
public FileLoadScript[] previewScripts;
/// <summary>
/// Slot indices (0..6) of the strips at the two ends of the ring; they move cyclically as strips
/// are recycled.
/// </summary>
public int leftMostStripIndex;
public int rightMostStripIndex;
public AudioManager audioManager;
public TouchManager touchManager;
public Camera loadingCamera;
public List<GameObject> noteArrayForStrip_0;
public List<GameObject> noteArrayForStrip_1;
public List<GameObject> noteArrayForStrip_2;
public List<GameObject> noteArrayForStrip_3;
public List<GameObject> noteArrayForStrip_4;
public List<GameObject> noteArrayForStrip_5;
public List<GameObject> noteArrayForStrip_6;
public Transform strippedPrefab;

/// <summary>
/// Holds the seven per-slot lists of note objects so a slot can be reached by index; filled in
/// Awake.
/// </summary>
public UnityScript.Lang.Array noteArrayForStrips;
public RaycastHit[] hits;
public RaycastHit hit;
public Touch evt;
private Ray ray;
private Ray rayMain;
/// <summary>
/// Widest allowed half-width (bounds extents.x) of a title before it is split or shrunk.
/// </summary>
public float stripboundwidth = 5.5f;
public TextMesh stringTestWidthObject;
public int lastIndexLoaded = -1;
/// <summary>
/// Number of slots; several loops use a literal 7 instead, so the two must agree.
/// </summary>
public int itemCount = 7;
public string lastFile;
private int slot;

public Vector3 touchStartPos;
public Vector3 touchCurrentPos;
public Quaternion origRotation;
public float lastRotationDifference;

public Transform rotationHelper;
public Transform posHelper;
public float leftOffset;
public float rightOffset;
public float xposrange;

/// <summary>
/// Difference between the left and right offsets that triggers a strip swap.
/// </summary>
public float switchRange = 10;

public FileLoadCameraScript fileLoadCameraScript;

public bool touchstate;
public float velocity;
public float lastRotationY;
public bool firstLog;
public int numTouches;

public Vector3 lastMousePos;
/// <summary>
/// Per-frame multiplier applied to the fling velocity after release.
/// </summary>
public float rotationDamp=0.99f;
public float velocityMax=0.6f;

public virtual void Awake ()
{
	fileNameList = new List<string>();
	
	noteArrayForStrips = new UnityScript.Lang.Array();
	noteArrayForStrips.length = 7;
	noteArrayForStrip_0=new List<GameObject>();
	noteArrayForStrip_1=new List<GameObject>();
	noteArrayForStrip_2=new List<GameObject>();
	noteArrayForStrip_3=new List<GameObject>();
	noteArrayForStrip_4=new List<GameObject>();
	noteArrayForStrip_5=new List<GameObject>();
	noteArrayForStrip_6=new List<GameObject>();
	noteArrayForStrips[0]=noteArrayForStrip_0;
	noteArrayForStrips[1]=noteArrayForStrip_1;
	noteArrayForStrips[2]=noteArrayForStrip_2;
	noteArrayForStrips[3]=noteArrayForStrip_3;
	noteArrayForStrips[4]=noteArrayForStrip_4;
	noteArrayForStrips[5]=noteArrayForStrip_5;
	noteArrayForStrips[6]=noteArrayForStrip_6;
}

public virtual void Start () {
}

/// <summary>
/// For each slot whose mapped file name differs from the one last drawn, loads and draws that file,
/// or blanks the slot when the name is empty. Recording the name either way makes the next call
/// skip the slot, so after a swap normally only the recycled slot reloads.
/// </summary>
public virtual void updateStripLoading ()
{
	// loading file at strip index
	for( int i = 0; i < itemCount; i++ ) {
		if (loadedFilenameList[i] != fileNameList[ stripFilenameIndices[i] ]) {
			if( fileNameList[ stripFilenameIndices[i] ] != string.Empty ) {
				// The file is loaded with argument 2, and the display then reads currentStrips[2]
				// through touchManager's audio manager.
				audioManager.LoadStripFromFile(fileNameList[ stripFilenameIndices[i] ], 2);
				
				setStripDisplayData(i, touchManager.audioManager.currentStrips[2], fileDateList[ stripFilenameIndices[i] ]);
				loadedFilenameList[i] = fileNameList[ stripFilenameIndices[i] ];
				
			} else {
				setStripBlankData( i );
				loadedFilenameList[i] = fileNameList[ stripFilenameIndices[i] ];
			}
		}
	} 
}

/// <summary>
/// Splits a title by inserting a hyphen and newline, each position computed on the string as it
/// grows. For divider 2, "ABCDEFGH" (8 characters) breaks at 4 to give "ABCD-\nEFGH".
/// </summary>
public virtual string divString( string input, int divider ) {
	string returnString;
	
	if (divider == 2) {
		returnString = input.Insert( input.Length / divider, "-\n" );
	} else if (divider == 3) {
		input = input.Insert( input.Length / divider, "-\n" );
		// Uses the length after the first insert, e.g. 9 characters become 11 and (11/3)*2 = 6.
		returnString = input.Insert( input.Length / divider * 2, "-\n" );
	} else {
		// Any other divider (called with 4): breaks at Length/divider, then at the middle of the
		// grown string, then at Length/divider*3 of the string grown again.
		input = input.Insert( input.Length / divider, "-\n" );
		input = input.Insert( input.Length / 2, "-\n" );
		returnString = input.Insert( input.Length / divider * 3, "-\n" );
	}
	
	return returnString;
}

/// <summary>
/// Shows a slot as filled and fits its title to stripboundwidth by measuring candidate text on
/// stringTestWidthObject.
/// </summary>
public virtual void setStripDisplayData( int index, Strip strip, string date )
{
	stripPositionTestList[index].gameObject.SetActive(true);
	stripBlankList[index].gameObject.SetActive(false);
	
	stripTitleList[index].text = strip.name;
	stripDateList[index].text = date;
	
	// div the text ?
	stringTestWidthObject.text = strip.name;
	// Each test splits the original name into more pieces (2, then 3, then 4), only when the
	// previous version was still too wide.
	if( stringTestWidthObject.renderer.bounds.extents.x > stripboundwidth ) {
		stripTitleList[index].text = divString( strip.name, 2);
		
		stringTestWidthObject.text = stripTitleList[index].text;
	}
	
	if( stringTestWidthObject.renderer.bounds.extents.x > stripboundwidth ) {
		stripTitleList[index].text = divString( strip.name, 3);
		
		stringTestWidthObject.text = stripTitleList[index].text;
	}
	
	if( stringTestWidthObject.renderer.bounds.extents.x > stripboundwidth ) {
		stripTitleList[index].text = divString( strip.name, 4);
		
		stringTestWidthObject.text = stripTitleList[index].text;
	}

	// The scale is reset first, so a shorter title does not keep the slot's old shrink.
	stripTitleList[index].transform.localScale = new Vector3( 0.009f, 0.009f, 0.009f);
	// Still too wide after splitting: scale by bound/extent, e.g. extent 11 with bound 5.5 gives
	// 0.009 × 0.5 = 0.0045.
	if(stringTestWidthObject.renderer.bounds.extents.x > stripboundwidth) {
		stripTitleList[index].transform.localScale = new Vector3( 0.009f * stripboundwidth / (stringTestWidthObject.renderer.bounds.extents.x),
		                                                         0.009f * stripboundwidth / (stringTestWidthObject.renderer.bounds.extents.x),
		                                                         0.009f * stripboundwidth / (stringTestWidthObject.renderer.bounds.extents.x) );
	}
	
	// Exactly one grid mesh is enabled for sizes 15, 20 or 30; any other size leaves the slot's
	// grids as they were.
	if (strip.stripSize == 15) {
		stripGrid15[index].enabled = true;
		stripGrid20[index].enabled = false;
		stripGrid30[index].enabled = false;
	} 
	if (strip.stripSize == 20) {
		stripGrid15[index].enabled = false;
		stripGrid20[index].enabled = true;
		stripGrid30[index].enabled = false;
	} 
	if (strip.stripSize == 30) {
		stripGrid15[index].enabled = false;
		stripGrid20[index].enabled = false;
		stripGrid30[index].enabled = true;
	}
	
	// Make the notes on the strip match
	buildDisplayNodesFromStrip( strip, index );
}

/// <summary>
/// Empties a slot: clears its title, destroys and forgets its note objects, hides the position
/// marker and shows the blank placeholder.
/// </summary>
public virtual void setStripBlankData ( int index ) {
	stripTitleList[ index ].text = string.Empty;
	
	List<GameObject> noteArrayForStrip = (List<GameObject>) noteArrayForStrips[index];
	foreach( GameObject go in noteArrayForStrip ) {
		Destroy(go);
	}
	noteArrayForStrip.Clear();
	
	stripPositionTestList[ index ].gameObject.SetActive(false);
	stripBlankList[ index ].gameObject.SetActive(true);
}

/// <summary>
/// Builds the ring from scratch. fileNameList needs at least seven entries, and empty strings give
/// blank slots.
/// </summary>
public virtual void initStrips()
{
	// Yaw returns to 0 and is stored as the drag start, with no fling carried over.
	Vector3 rotatorAngles = mainRotator.eulerAngles;
	rotatorAngles.y = 0;
	mainRotator.eulerAngles = rotatorAngles;
	origRotation = mainRotator.rotation;
	velocity = 0;
	
	for( int i = 0; i < 7; i++ ) {
		stripFilenameIndices[i] = i;
		if( fileNameList[i] != string.Empty ) {
			audioManager.LoadStripFromFile(fileNameList[i], -1);
			setStripDisplayData(i, audioManager.currentStrips[2], fileDateList[ stripFilenameIndices[i] ]);
			loadedFilenameList[i] = fileNameList[i];
			// Slots fan out 5 degrees apart, from 345 to 15, so slot 3 sits at 0.
			float angle = 345 + (i*5);
			Vector3 stripAngles = stripRotatorList[i].eulerAngles;
			stripAngles.y = angle;
			stripRotatorList[i].eulerAngles = stripAngles;
		} else {
			setStripBlankData( i );
			loadedFilenameList[i] = fileNameList[i];
			float angle = 345 + (i*5);
			Vector3 stripAngles = stripRotatorList[i].eulerAngles;
			stripAngles.y = angle;
			stripRotatorList[i].eulerAngles = stripAngles;
		}
		// The load, delete and preview handlers learn which slot they belong to.
		loadScripts[i].index = i;
		deleteScripts[i].index = i;
		previewScripts[i].index = i;
	}
	
	leftMostStripIndex = 0;
	rightMostStripIndex = 6;
	audioManager.clearStrip( audioManager.currentStrips[2], false );
	
	lastFile = PlayerPrefs.GetString("lastFileLoaded", string.Empty);
	
	// Every slot shifts by the same amount so that slot 3 shows the last loaded file. moveAmount
	// is newIndex - 3 because slot 3 still maps to file 3 here.
	if( lastFile != string.Empty && fileNameList.Contains(lastFile) ) {
		int newIndex = fileNameList.IndexOf( lastFile );
		int moveAmount = newIndex - stripFilenameIndices[3];
		
		for( slot = 0; slot < itemCount; slot++ ) {
			stripFilenameIndices[slot] = stripFilenameIndices[slot] + moveAmount;
			// One add or subtract wraps the index back into the list.
			if( stripFilenameIndices[slot] < 0 ) stripFilenameIndices[slot] += fileNameList.Count;
			if( stripFilenameIndices[slot] > fileNameList.Count - 1) stripFilenameIndices[slot] -= fileNameList.Count;
			loadedFilenameList[slot] = fileNameList[ stripFilenameIndices[slot] ];
		}
		leftMostStripIndex = 0;
		rightMostStripIndex = 6;
		
	} else {
		
		// With no saved file, every slot shifts by -3 so slot 3 shows file 0. With 10 files, the
		// slots map to 7, 8, 9, 0, 1, 2, 3.
		for( slot = 0; slot < itemCount; slot++ ) {
			stripFilenameIndices[slot] = stripFilenameIndices[slot] - 3;
			if( stripFilenameIndices[slot] < 0 ) stripFilenameIndices[slot] += fileNameList.Count;
			if( stripFilenameIndices[slot] > fileNameList.Count - 1) stripFilenameIndices[slot] -= fileNameList.Count;
			loadedFilenameList[slot] = fileNameList[ stripFilenameIndices[slot] ];
		}
		leftMostStripIndex = 0;
		rightMostStripIndex = 6;
	} 
	
	// The first non-empty file is loaded with argument 2 and later ones with -1, while the display
	// always reads currentStrips[2].
	int whichStrip = 2;
	for( slot = 0; slot < itemCount; slot++ ) {
		if( fileNameList[ stripFilenameIndices[slot] ] != string.Empty ) {
			audioManager.LoadStripFromFile(fileNameList[ stripFilenameIndices[slot] ], whichStrip);
			
			setStripDisplayData(slot, audioManager.currentStrips[2], fileDateList[ stripFilenameIndices[slot] ]);
			
			if( whichStrip == 2 ) whichStrip = -1;
		} else {
			setStripBlankData( slot );
		}
	}
}

/// <summary>
/// Measures how far the ring's ends sit from the camera's centre line, recycles an end strip when
/// they are unbalanced, and sets each strip's height from its screen position. Called every loading
/// frame from Update.
/// </summary>
public virtual void positionStrips()
{
	if( !touchManager.doTimelinePreviewPlay ) audioManager.StartTimelineMove = true;
	
	// Deterimine furthest left and right strips
	Vector3 leftpos = stripPositionTestList[leftMostStripIndex].position;
	Vector3 rightpos = stripPositionTestList[rightMostStripIndex].position;
	
	// Aims the helper at the leftmost marker, turns it 5 degrees further out, and reads
	// posHelper's camera-space x as a distance.
	rotationHelper.LookAt(leftpos);
	Vector3 helperAngles = rotationHelper.eulerAngles;
	helperAngles.y -= 5;
	rotationHelper.eulerAngles = helperAngles;
	leftOffset = Mathf.Abs( loadingCamera.transform.InverseTransformPoint(posHelper.position).x );
	rotationHelper.LookAt(rightpos);
	helperAngles = rotationHelper.eulerAngles;
	helperAngles.y += 5;
	rotationHelper.eulerAngles = helperAngles;
	// The right side is read the same way, turned 5 degrees the other way; this value keeps its
	// sign.
	rightOffset = loadingCamera.transform.InverseTransformPoint(posHelper.position).x;
	
 	// Do switches
	
	if( leftOffset - rightOffset > switchRange ) {
		// swap from left to right
		audioManager.StartTimelineMove = true;
		// Reached when leftOffset exceeds rightOffset by more than switchRange, e.g. 40 against 25
		// with a range of 10.
		fileLoadCameraScript.turnOffPreviewButton();
		swapStrips( 0 );
	} else if( leftOffset - rightOffset < -switchRange ) {
		// swap from right to left
		audioManager.StartTimelineMove = true;
		// Reached when the right side exceeds the left by more than switchRange; the rightmost
		// strip moves to the left end.
		fileLoadCameraScript.turnOffPreviewButton();
		swapStrips( 1 );
	}
	
	// *************************************************
	// controlling the y offset - how the strips wrap
	// *************************************************
	for( int i = 0; i < 7; i++ ) {
		// Camera-space x from -50 to 50 maps to 0..1 (x/100 + 0.5), and Mathf.Lerp clamps values
		// beyond that; a strip at x 0 gets a y of about -3.856.
		xposrange = loadingCamera.transform.InverseTransformPoint(stripPositionTestList[i].position).x/100 + 0.5f;
		float z = Mathf.Lerp( -9.856168f, 2.1438f, xposrange); // between back, under camera, to front
		Vector3 rotatorPos = stripRotatorList[i].localPosition;
		rotatorPos.y = z;
		stripRotatorList[i].localPosition = rotatorPos;
	}
}

/// <summary>
/// Returns the slot whose marker has the smallest absolute camera-space x. Ties keep the lower
/// index, an empty list gives 0, and leftOffset is overwritten as scratch.
/// </summary>
public virtual int centerStripIndex()
{
	int index = 0;
	float value = 1000000;
	int returnIndex = 0;
	foreach( Transform stripPos in stripPositionTestList ) {
		leftOffset = Mathf.Abs( loadingCamera.transform.InverseTransformPoint(stripPos.position).x );
		if( leftOffset < value ) {
			value = leftOffset;
			returnIndex = index;
		}
		index++;
	}
	
	return returnIndex;
}

/// <summary>
/// A which of 0 moves the leftmost strip to the right end; any other value moves the rightmost
/// strip to the left end.
/// </summary>
public virtual void swapStrips( int which ){
	if( which == 0 ) {
		// Move stripRotatorList[leftMostStripIndex] to right
		float angle = stripRotatorList[leftMostStripIndex].eulerAngles.y + (7*5);
		Vector3 stripAngles = stripRotatorList[leftMostStripIndex].eulerAngles;
		stripAngles.y = angle;
		stripRotatorList[leftMostStripIndex].eulerAngles = stripAngles;
		
		// also change file connection 
		stripFilenameIndices[leftMostStripIndex] = stripFilenameIndices[rightMostStripIndex] + 1;
		// Going past the end wraps to file 0; the other branch wraps below 0 to the last file.
		if(stripFilenameIndices[leftMostStripIndex] > fileNameList.Count-1) stripFilenameIndices[leftMostStripIndex] = 0;
		
		// The moved strip becomes the new end. With leftmost 0 and rightmost 6, a swap leaves
		// rightmost 0 and leftmost 1.
		rightMostStripIndex = leftMostStripIndex;
		leftMostStripIndex ++;
		if(leftMostStripIndex > 6) leftMostStripIndex = 0;
		
	} else {
		// Move stripRotatorList[rightMostStripIndex] to left
		float angle = stripRotatorList[rightMostStripIndex].eulerAngles.y - (7*5);
		Vector3 stripAngles = stripRotatorList[rightMostStripIndex].eulerAngles;
		stripAngles.y = angle;
		stripRotatorList[rightMostStripIndex].eulerAngles = stripAngles;
		
		// also change file connection 
		stripFilenameIndices[rightMostStripIndex] = stripFilenameIndices[leftMostStripIndex] - 1;
		if(stripFilenameIndices[rightMostStripIndex] < 0) stripFilenameIndices[rightMostStripIndex] = fileNameList.Count-1;
		
		leftMostStripIndex = rightMostStripIndex;
		rightMostStripIndex--;
		if(rightMostStripIndex < 0) rightMostStripIndex = 6;
	}
	
	// Loads the file newly mapped to the moved slot.
	updateStripLoading();
}

/// <summary>
/// Runs only while touchManager.isLoading. A held or just-released left button drags the ring;
/// otherwise the ring coasts on its last velocity.
/// </summary>
public virtual void Update () {
	
	if (!touchManager.isLoading) return;
	
	// The release frame still counts as touching, so its movement is applied.
	if( Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ) numTouches = 1;
	else numTouches = 0;
    if ( numTouches == 1 ) { 
		
		Vector3 mouseposin = Input.mousePosition;
		
		if( Input.GetMouseButtonDown(0) ) {
			velocity = 0;
			// A world point at depth 123.9584 in front of the loading camera serves as the grab
			// point.
			touchStartPos = loadingCamera.ScreenToWorldPoint( new Vector3( mouseposin.x, mouseposin.y, 123.9584f ) );
			origRotation = mainRotator.rotation;
			touchstate=true;
		}
		
		// if touch stay still - and your touch phase hasn't just started - so your delta time is zero and the position and delta positions are equal
		if( !Input.GetMouseButtonDown(0) && evt.deltaTime > 0 && evt.deltaPosition.sqrMagnitude == 0 ) {
			velocity = 0;
			lastRotationY = mainRotator.rotation.eulerAngles.y;
		}
		
		// Acts only when the mouse moved, and starts a drag here if the press frame was missed.
		if(lastMousePos != Input.mousePosition) {
			if(!touchstate) {
				touchStartPos = loadingCamera.ScreenToWorldPoint( new Vector3( mouseposin.x, mouseposin.y, 123.9584f ) );
				origRotation = mainRotator.rotation;
				touchstate=true;
			}
			
			touchCurrentPos = loadingCamera.ScreenToWorldPoint( new Vector3( mouseposin.x, mouseposin.y, 123.9584f ) );
			
			// Rotation carrying the direction from the grab point to the rotator onto the
			// direction from the current pointer point to the rotator. It is applied to the
			// rotation at press, so the ring follows the pointer without drift.
			Quaternion dragRotation = Quaternion.FromToRotation(
				mainRotator.position - touchStartPos, mainRotator.position - touchCurrentPos
			);
			
			mainRotator.rotation = origRotation * dragRotation;
			
			// The frame's yaw change becomes the fling speed, capped at velocityMax, so a fast
			// drag cannot spin unbounded. The change is taken the short way round, so a drag
			// across 0/360 degrees keeps its direction.
			velocity = Mathf.Clamp(Mathf.DeltaAngle(lastRotationY, mainRotator.rotation.eulerAngles.y), -velocityMax, velocityMax);
			lastRotationY = mainRotator.rotation.eulerAngles.y;
		}
		
		if( Input.GetMouseButtonUp(0) ) {
			touchstate=false;
		}
		
    } else {
		touchstate=false;
		
		// While coasting, velocity degrees are added to the yaw each frame and then shrunk by
		// rotationDamp. A velocity of 0.6 falls to about 0.22 after 100 frames, and below 0.001
		// the ring stops.
		if (Mathf.Abs(velocity) > 0.001f) {
			Quaternion ref_rot = mainRotator.rotation;
			Vector3 euler = ref_rot.eulerAngles;
			euler.y = mainRotator.rotation.eulerAngles.y + velocity;
			ref_rot.eulerAngles=euler;
			mainRotator.rotation = ref_rot;
			
			velocity *= rotationDamp; 
		} else velocity=0;
	} 
	
	// Runs even without input, so swaps and heights follow the coasting ring.
	positionStrips();
	
	lastMousePos = Input.mousePosition;
}

/// <summary>
/// Destroys every tracked note object in all seven slots and empties their lists.
/// </summary>
public virtual void clearAllNotes()
{	
	for( int stripIndex = 0; stripIndex < 7; stripIndex++ ) {
		List<GameObject> noteArrayForStrip = (List<GameObject>) noteArrayForStrips[stripIndex];
		foreach( GameObject go in noteArrayForStrip ) {
			Destroy(go);
		}
		noteArrayForStrip.Clear();
	}
}

/// <summary>
/// Rebuilds a slot's note markers from the strip's notes; notes with a time above 8 are skipped.
/// </summary>
public virtual void buildDisplayNodesFromStrip( Strip strip, int index )
{
	Transform last_go = null;
	
	// clear this strips noteArray out
	foreach( GameObject go in (List<GameObject>)noteArrayForStrips[index] ) {
		Destroy(go);
	}
	((List<GameObject>)noteArrayForStrips[index]).Clear();

	foreach( Note ann in strip.noteArray ) {
		if ( ann.time > 8 ) {
		} else {
			Vector3 newPos = Vector3.zero;
			
			// The pitch node index is clamped to the bounds of the node array for that size.
			int actualPitch = audioManager.sharpTranslate(ann.pitch, strip.stripSize);
			
			Transform pitchInd = null;
			
			if( strip.stripSize == 15 ) {
				pitchInd = audioManager.pitchNodesArray15[Mathf.Clamp(actualPitch, 0, 25)];
			} else if( strip.stripSize == 20 ) {
				pitchInd = audioManager.pitchNodesArray20[Mathf.Clamp(actualPitch, 0, 34)];
			} else if( strip.stripSize == 30 ) {
				pitchInd = audioManager.pitchNodesArray30[Mathf.Clamp(actualPitch, 0, 29)];
			}
			
			newPos.z = pitchInd.position.z;
			
			// x grows with time from the note holder, while z comes from the pitch node.
			newPos.x = (audioManager.NoteIndicatorHolder.position.x) + ann.time*audioManager.xoffsetval; // add base x offset
			
			newPos.y = 0.2f; // an approximation for the yOffset math in AudioManager
			if (!ann.noteIndicator) {
				// A note without an indicator gets one from strippedPrefab; an existing indicator
				// is moved instead.
				ann.noteIndicator = (Transform)Instantiate( strippedPrefab, newPos, audioManager.rotationMatch.rotation);
				ann.noteIndicator.parent = audioManager.NoteIndicatorHolder;
				
				if( strip.stripSize == 15 ) {
					ann.noteIndicator.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				} else {
					ann.noteIndicator.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				}
				
			} else {
				ann.noteIndicator.position = newPos;
			}
			
			if( audioManager.isSharp(ann.pitch, strip.stripSize) ) {
				ann.isSharpNote = true;
			} else{
				ann.isSharpNote = false;
			}
			ann.updateHighlightColorLite( Color.white, audioManager.noteHighlightColor, audioManager.warningDeleteColor );
			
			
			// The local position the indicator had under NoteIndicatorHolder is reapplied under
			// the slot's holder, so the layout carries over to the strip.
			Vector3 localPos = ann.noteIndicator.localPosition;
			
			// set note to new parent
			ann.noteIndicator.parent = stripNoteHoldersList[ index ];
			
			ann.noteIndicator.localPosition = localPos;
			
			ann.noteIndicator.gameObject.layer = 12;
			
			// instantiate this noteIndicator for a button behind
			last_go = (Transform)Instantiate( ann.noteIndicator, ann.noteIndicator.position, ann.noteIndicator.rotation );
			// The copy shares the indicator's parent. Only copies are added to the slot list, so
			// clearing the slot destroys them and leaves each note's own indicator.
			last_go.transform.parent = ann.noteIndicator.parent;
			if( strip.stripSize == 15 ) last_go.localScale = new Vector3(.6f,.6f,.6f);
			else last_go.localScale = new Vector3(.6f,.6f,.6f);
			
			((List<GameObject>)(noteArrayForStrips[index])).Add(last_go.gameObject);

		}
	}
}

public virtual void Main () {}
}
