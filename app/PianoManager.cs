/*
 * Builds an on-screen piano keyboard whose layout depends on the music strip size and mode, and
 * colours its keys to show which notes sit near the current playback time or selection. BuildKeys
 * lays out one white key per screen-width cell, adds black keys from a per-layout code table, and
 * stores each key's note index in its PianoKeyData. LateUpdate calls BuildKeys when the screen or
 * piano mode changes. activateOneKey then reads those indices from existingKeys and repaints the
 * keys' vertex colours through SetColorNow. The static last-built values and the buildingKeys flag
 * decide whether a rebuild is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PianoManager : MonoBehaviour {
	public float leftOffset;
	public float rightOffset;

	public Transform[] spreadItems;
	public Vector4 edgeData;
	public float cellSize;
	public int lastScreenWidth;
	public int lastScreenHeight;
	public TouchManager touchManager;
	public AudioManager audioManager;
	public bool isBlackKey;
	public int thisNotesIndex;
	public bool activationCalled;
	//
	public List<int> tempcopyArray;
	public List<Note> tempnoteArray;
	public float pianoDisplayTimeRange = 0.1f;
	public int cStripSize = 15;
	//
	public Transform whiteKeyPrefab;
	public Transform blackKeyPrefab;
	public Transform keyHolder;
	public List<Transform> existingKeys;
	public Transform extraNode;
	private int[] blackKeys;
	//
	void Awake () {
		// Records the starting screen size, which BuildKeys and LateUpdate compare against the
		// size TouchManager reports.
		lastScreenWidth = Screen.width;
		lastScreenHeight = Screen.height;
		//
		Vector4 tempdata = getScreenEdgePosition();
		float startx = tempdata.x + leftOffset;
		float endx = tempdata.z + rightOffset;
		//
		float mysize = (endx-startx)/spreadItems.Length;
		float minusx = startx+(mysize/2);
		//
		if(!touchManager){touchManager = GameObject.Find("--TouchManager").GetComponent<TouchManager>();}
		//
		existingKeys=new List<Transform>();
		// Setting the shared last-built markers to -1 makes the first BuildKeys call miss the
		// cache, so it always lays out keys.
		buildingKeys=false;
		lastKeyboardBuilt=-1;
		lastKeyboardBuiltDidSharps=-1;
	}

	/// <summary>
	/// Destroys every key object built so far and empties the list; always returns true.
	/// </summary>
	public bool clearKeys() {
		for (int i=0;i<existingKeys.Count;i++) {
			Destroy(existingKeys[i].gameObject,0);
		}
		//
		existingKeys.Clear();
		//
		return true;
	}


	/// <summary>
	/// Coroutine that waits about a quarter second of frame time before repainting; a direct
	/// activateOneKey call during the wait sets activationCalled and cancels it, so only the latest
	/// request paints.
	/// </summary>
	public IEnumerator activateOneKeyDelayed(int whichIndex) {
		float prog=0;
		activationCalled=false;
		while(prog<0.25f) {
			prog+=Time.deltaTime;
			if(activationCalled==true) {
				yield break;
			}
			yield return null;
		}
		activateOneKey(whichIndex);
	}

	/// <summary>
	/// Works out a target pitch and a time, then repaints each key: the key matching the pitch gets
	/// the full highlight, keys for notes near the time get a lighter tint, and the rest return to
	/// plain black or white.
	/// </summary>
	public void activateOneKey(int whichIndex) {
		bool isTrue=true;
		activationCalled=true;
		float temptime=0;
		//
		if(!touchManager.MoveTimeline) {
			tempnoteArray=audioManager.getSelected();
		} 
		// While the timeline isn't being dragged, a selected note sets both time and pitch; a
		// temppitch of -1 means no pending pitch, so the stored pitch is used instead.
		if((tempnoteArray.Count>0) && (!touchManager.MoveTimeline)) {
			temptime=tempnoteArray[0].temptime;
			if(tempnoteArray[0].temppitch==-1) {
				whichIndex=tempnoteArray[0].pitch;
			} else {
				whichIndex=tempnoteArray[0].temppitch;
			}
			//SELECTED NOTE NO OFFSET NEEDED
		} else {
			// Otherwise the time is the playhead's x position divided by the x spacing per time
			// unit, and whichIndex keeps the caller's value.
			temptime=touchManager.timeLineTarget.localPosition.x/audioManager.xoffsetval;
		}
		// With the default range of 0.1 and a time of 2.0, this collects the pitches of notes
		// between 1.9 and 2.1.
		tempcopyArray=audioManager.currentStrip.getNotesBetweenTimesAsInt(temptime-pianoDisplayTimeRange,temptime+pianoDisplayTimeRange);
		Color thisColor=touchManager.bgColor[TouchManager.colorSet];
		//
		//PREPROCESS
		//case of allownonmusicbox 0, FF, we have D#... they are always NOT on, always black,
		//BUT still need to highlight notes A#...
		if(TouchManager.allowNonMusicBoxNotes==0) {
			// -1 is the no-key marker, so it is left untranslated.
			if(whichIndex != -1) {
				whichIndex=audioManager.sharpTranslate(whichIndex,TouchManager.currentStripSize);
			}
			for(int i=0;i<tempcopyArray.Count;i++) {
				if(tempcopyArray[i]!=-1) {
					tempcopyArray[i]=audioManager.sharpTranslate(tempcopyArray[i],TouchManager.currentStripSize);
				}
			}
		}
		//
		for(int k=0;k<existingKeys.Count;k++) {
			isBlackKey=existingKeys[k].GetComponent<PianoKeyData>().isBlackKey;
			thisNotesIndex=existingKeys[k].GetComponent<PianoKeyData>().noteIndex;
			if(thisNotesIndex == whichIndex) {
				// colorSet 1 paints the matched key bgColor[0] whatever its colour; other sets use
				// the set's colour, with every component halved on black keys.
				if(TouchManager.colorSet==1) {
					if(isBlackKey==isTrue) {
						SetColorNow(existingKeys[k],touchManager.bgColor[0]);
					} else {
						SetColorNow(existingKeys[k],touchManager.bgColor[0]);
					}
				} else {
					if(isBlackKey==isTrue) {
						SetColorNow(existingKeys[k],thisColor/2);
					} else {
						SetColorNow(existingKeys[k],thisColor);
					}
				}
			} else if(tempcopyArray.Contains(thisNotesIndex) && whichIndex!=-2) {
				//DOTS WITH DIFFERING COLORS
				if(TouchManager.colorSet==1) {
					if(isBlackKey==isTrue) {
						// Neighbour tint: black keys add a quarter of the colour to black, white
						// keys average the colour with white.
						SetColorNow(existingKeys[k],Color.black+(touchManager.bgColor[0]/4));
					} else {
						SetColorNow(existingKeys[k],(Color.white+touchManager.bgColor[0])/2);
					}
				} else {
					if(isBlackKey==isTrue) {
						SetColorNow(existingKeys[k],Color.black+(thisColor/4));
					} else {
						SetColorNow(existingKeys[k],(Color.white+thisColor)/2);
					}
				}
			} else {
				//SET OFF
				if(isBlackKey==isTrue) {
					SetColorNow(existingKeys[k],Color.black);
				} else {
					SetColorNow(existingKeys[k],Color.white);
				}
			}
		}
	}

	/// <summary>
	/// Lays out the keyboard for the first strip's size; wherefrom is not read. buildingKeys blocks
	/// re-entry, the call returns early when screen size, 30-note mode, strip size and sharps
	/// setting all match the last build, and it ends by calling activateOneKey(-1) so new keys show
	/// the current highlights instead of prefab colours.
	/// </summary>
	public void BuildKeys(int wherefrom) {
		if(buildingKeys) {
			return;
		}
		buildingKeys=true;
		//
		cStripSize=audioManager.currentStrips[0].stripSize;
		//
		if (((lastScreenWidth == touchManager.screenWidth) && 
			(lastScreenHeight == touchManager.screenHeight) && 
			(lastpianoMode30==TouchManager.pianoMode30)
			&& (lastKeyboardBuilt==cStripSize)
			&& (lastKeyboardBuiltDidSharps==TouchManager.allowNonMusicBoxNotes))
			) {
				buildingKeys=false;
				return;
		}
		lastKeyboardBuilt=cStripSize;
		lastKeyboardBuiltDidSharps=TouchManager.allowNonMusicBoxNotes;
		int defaultoffset=7+7+7+7;
		Vector4 tempdata = getScreenEdgePosition();
		float startx = tempdata.x;
		float endx = tempdata.z;
		int pianoMode30offset=2;
		int oneodd=1;
		// The cell count is the number of white-key slots across the screen, including the two
		// arrow cells: 17 for a 15-note strip, 22 for 20, and 24 or 23 otherwise depending on
		// pianoMode30, matching the lengths of the blackKeys and keyStrings tables indexed by
		// cell.
		if(cStripSize==15) {
			//HACK: MORE KEYS THAN NEEDED
			cStripSize=16+oneodd;
			// For example, a 20-unit wide view with a 15-note strip gives 17 cells of about 1.18
			// units.
			cellSize=(endx-startx)/cStripSize;
			//OFFSET and C3 on
			defaultoffset = 7+7+7+7+oneodd;
		} else if(cStripSize==20) {
			//HACK: MORE KEYS THAN NEEDED
			cStripSize=21+oneodd;
			cellSize=(endx-startx)/cStripSize;
			//new offset with C4 kept uncolored and starting at C3-->F#4
			defaultoffset = 7+7+7+7+7+1+oneodd;
		} else {
			if(TouchManager.pianoMode30==0) {
				//HACK: MORE KEYS THAN NEEDED
				cStripSize=22+pianoMode30offset;
				cellSize=(endx-startx)/cStripSize;
				//new offset with D#4 kept uncolored and starting at D#3-->C#4
				defaultoffset = 7+7+7+7+7+1+1+pianoMode30offset;
			} else {
				//HACK: MORE KEYS THAN NEEDED
				cStripSize=21+pianoMode30offset;
				cellSize=(endx-startx)/cStripSize;
				//new offset with C4 kept uncolored and starting at C3-->B#3
				defaultoffset = 7+7+7+7+7+1+pianoMode30offset;
			}
		}
		lastpianoMode30=TouchManager.pianoMode30;
		if(existingKeys.Count>0) {
			clearKeys();
		}
		//
		float localx=(startx+(cellSize/2));
		float localz=(endx-(cellSize/2));
		// Label scale is inversely proportional to cellSize, offsetting the parent key's x scale;
		// halving cellSize doubles it.
		float labelScaleX=((9.477951f/cellSize)*0.07401656f);
		//
		int playpitchindex=0;
		PianoKeyData pianodata = null;
		for(int i = 0; i<cStripSize ; i++) {
			extraNode = (Transform)Instantiate(whiteKeyPrefab, new Vector3(localx+(cellSize*i), keyHolder.position.y, keyHolder.position.z), keyHolder.rotation);
			extraNode.parent=keyHolder;
			// Each child of the white key is treated as a text label and named from the table
			// matching the strip size.
			foreach(Transform go in extraNode)
			{
				Vector3 childScale=go.localScale;
				childScale.x=labelScaleX;
				go.localScale=childScale;
				TextMesh tempmesh=go.GetComponent<TextMesh>();
				if(audioManager.currentStrips[0].stripSize==15) {
					tempmesh.text=keyStrings15[i];
				} else if(audioManager.currentStrips[0].stripSize==20) {
					tempmesh.text=keyStrings20[i];
				} else if(audioManager.currentStrips[0].stripSize==30) {
					if(TouchManager.pianoMode30==0) {
						tempmesh.text=keyStrings30[i];
					} else {
						tempmesh.text=keyStrings30_new[i];
					}
				}
			}
			Vector3 whiteScale=extraNode.localScale;
			whiteScale.x=cellSize;
			extraNode.localScale=whiteScale;
			existingKeys.Add(extraNode);
			//
			pianodata=extraNode.GetComponent<PianoKeyData>();
			// White keys take the running pitch index; with blackKeys15 the first cells count C=0,
			// black 1, D=2, black 3, E=4, F=5.
			pianodata.noteIndex=playpitchindex;
			pianodata.isBlackKey=false;
			// blackKeys codes per cell: -2 an arrow end cell, 0 a white key with no black key
			// after it, 1 an enabled black key after it, -1 a black key that is shown but
			// disabled.
			if(audioManager.currentStrips[0].stripSize==15) {
				blackKeys=blackKeys15;
			}
			if(audioManager.currentStrips[0].stripSize==20) {
				blackKeys=blackKeys20;
			}
			if(audioManager.currentStrips[0].stripSize==30) {
				if(TouchManager.pianoMode30==0) {
					blackKeys=blackKeys30;
				} else {
					blackKeys=blackKeys30_new;
				}
			}
			// End cells leave playpitchindex unchanged and get -1000 on the left and 1000 on the
			// right.
			if(blackKeys[i] == 0 || blackKeys[i]==-2) {
				if(blackKeys[i]==-2) {
					if(i==0) {
						pianodata.noteIndex=-1000;
					} else {
						pianodata.noteIndex=1000;
					}
				} else {
					playpitchindex+=1;
				}
			} else {
				playpitchindex+=1;
				//
				extraNode = (Transform)Instantiate(blackKeyPrefab, new Vector3(localx+(cellSize*i)+(cellSize/2), keyHolder.position.y+1, keyHolder.position.z+blackKeyOffset), keyHolder.rotation);
				extraNode.parent=keyHolder;
				Vector3 blackScale=extraNode.localScale;
				blackScale.x=cellSize/2;
				extraNode.localScale=blackScale;
				existingKeys.Add(extraNode);
				//
				if((TouchManager.allowNonMusicBoxNotes==0) && (audioManager.currentStrips[0].stripSize!=30)) {
					SetColorNow(extraNode,Color.black);
					extraNode.GetComponent<Renderer>().material=blackKeyDisabled;
					extraNode.GetComponent<Collider>().enabled=false;
				} else if(blackKeys[i]==1) {
					SetColorNow(extraNode,Color.black);
					extraNode.GetComponent<Renderer>().material=blackKeyEnabled;
					extraNode.GetComponent<Collider>().enabled=true;
				} else {
					SetColorNow(extraNode,Color.black);
					extraNode.GetComponent<Renderer>().material=blackKeyDisabled;
					extraNode.GetComponent<Collider>().enabled=false;
				}
				//
				pianodata=extraNode.GetComponent<PianoKeyData>();
				pianodata.isBlackKey=true;
				// A -1 black key gets -10 and takes no index, so in those layouts the numbering
				// counts only keys that carry a pitch.
				if(blackKeys[i]!=-1) {
					pianodata.noteIndex=playpitchindex;
					playpitchindex+=1;
				} else {
					pianodata.noteIndex=-10;
				}
			}
		}
		//
		buildingKeys=false;
		//
		activateOneKey(-1);
	}

	/// <summary>
	/// Paints every vertex of the object's mesh one colour; reading MeshFilter.mesh gives the
	/// object its own mesh instance, so keys made from the same prefab are unaffected.
	/// </summary>
	public void SetColorNow(Transform obj, Color col) {
		MeshFilter mf = null;
		Mesh mesh = null;
		Color[] colors = null;
		int i = 0;
		//
		mf = obj.GetComponent<MeshFilter>();
		mesh = mf.mesh;
		colors = new Color[mf.mesh.vertices.Length];
		for( i=0; i<mf.mesh.vertices.Length; i++)
		{
			colors[i] = col;
		}
		mesh.colors = colors;
	}

	/// <summary>
	/// Applies the colour after 0.2 seconds, stopping if the MeshFilter was destroyed meanwhile, as
	/// after clearKeys; the colour array is sized before the wait.
	/// </summary>
	public IEnumerator SetColorSoon(Transform obj, Color col) {
		MeshFilter mf = null;
		Mesh mesh = null;
		Color[] colors = null;
		int i = 0;
		//
		mf = obj.GetComponent<MeshFilter>();
		mesh = mf.mesh;
		colors = new Color[mf.mesh.vertices.Length];
		yield return new WaitForSeconds(0.2f);
		if(!mf){yield break;}
		for( i=0; i<mf.mesh.vertices.Length; i++)
		{
			colors[i] = col;
		}
		mesh.colors = colors;
	}
	//
	private int[] blackKeys15 = new int[] {-2, 1, 1, 0,1, 1, 1, 0, 1, 1, 0, 1, 1, 1, 0, 1, -2};
	/// <summary>
	/// One entry per cell: 17 in blackKeys15 and 22 here, matching the label tables of the same
	/// size.
	/// </summary>
	private int[] blackKeys20 = new int[] {-2, 1, 1, 0,1, 1, 1, 0, 1, 1, 0, 1, 1, 1, 0, 1,1, 0, 1, 1, 1, -2};
	private int[] blackKeys30 = new int[] {-2,  0,-1,-1,-1,0,-1,-1,0,  1, 1, 1,  0, 1, 1,  0, 1, 1, 1,  0,-1,-1, 0, -2};
	private string[] keyStrings15 = new string[] {"<", "C", "D", "E","F", "G", "A", "B","C", "D", "E","F", "G", "A", "B","C", ">"};
	private string[] keyStrings20 = new string[] {"<", "C", "D", "E","F", "G", "A", "B","C", "D", "E","F", "G", "A", "B","C", "D", "E","F", "G", "A", ">"};
	private string[] keyStrings30 = new string[] {"<", "C", "D","G", "A", "B","C", "D", "E","F", "G", "A", "B","C", "D", "E","F", "G", "A", "B","C", "D", "E",">"};
	//
	//display
	public int lastpianoMode30;
	/// <summary>
	/// Layout used when pianoMode30 is non-zero; 23 entries, like keyStrings30_new.
	/// </summary>
	private int[] blackKeys30_new = new int[] {-2, -1, -1, -1, -1, 0, -1, -1, 1, 0, 1, 1, 0, 1, 1, 1, 0, 1, 1, 1, -1, -1, -2};
	private string[] keyStrings30_new = new string[] {"<", "F", "G","C", "D", "E","F", "G", "A", "B","C", "D", "E","F", "G", "A", "B","C", "D","F", "G", "A",">"};
	//
	public bool buildingKeys;
	//
	//STATIC
	public static int lastKeyboardBuilt=15;
	/// <summary>
	/// Static, so the cached strip size and sharps setting are shared by every PianoManager; Awake
	/// resets both to -1.
	/// </summary>
	public static int lastKeyboardBuiltDidSharps=1;
	//
	public float blackKeyOffset=4;

	public Material blackKeyEnabled;
	public Material blackKeyDisabled;

	//
	void LateUpdate() {
		// Rebuilds when edges are flagged, the screen size differs from the recorded one, or the
		// 30-note mode changed; BuildKeys may still skip if its own cache matches.
		if ((TouchManager.UpdateEdges==true)||(lastScreenWidth != touchManager.screenWidth) || (lastScreenHeight != touchManager.screenHeight) || (lastpianoMode30!=TouchManager.pianoMode30)) {
			BuildKeys(4);
		}
	}
	//
	public Camera whichCamera;
	public float camOffset;
	//
	public Vector3 bottomLeft;
	public Vector3 topRight;
	//
	public Vector4 getScreenEdgePosition() {
		// The camera's height is passed as viewport depth, so for a camera looking straight down
		// the corners land on the world plane at height zero.
		camOffset=whichCamera.transform.position.y;
		bottomLeft = whichCamera.ViewportToWorldPoint(new Vector3(0, 0,camOffset));
		// Returns left x, bottom z, right x and top z; BuildKeys uses only the x span.
		topRight = whichCamera.ViewportToWorldPoint(new Vector3(1, 1,camOffset));
		//
		return new Vector4((bottomLeft.x),(bottomLeft.z),(topRight.x),(topRight.z));
	}

}
