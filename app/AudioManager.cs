using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class AudioManager:MonoBehaviour{
    [NonSerialized]
    public static String version="2.1";//used for stuff to determin which version of the app is running.
    [NonSerialized]
    public static float MipBias=-1;
    [NonSerialized]
    public static float MipBias2=-0.5f;
    public hb isenabled;
    public int playNoteLimit=30; //0 = infinite 
    public int draggingNoteLimit=30; 
    public TouchManager touchManager;
    public DatabaseAccess databaseAccess;

    public AudioSource myAudioSource;
    public bool notesNeedCleanup=false;//this allows for dragging for notes to occur without notes being constructed in strip, because that is done once at the end.
    public List<undoObject>undoStack;
    public List<undoObject>redoStack;//holds redo objects
    public float issel;
    public float isactive;
    public float isdel;
    public bool isUndoCreateActive;
    private int undoCountLimit=40;
    public int maxCount;
    public AudioClip[] aclips;
    public AudioClip[] aclips15;
    public AudioClip[] aclips20;
    public AudioClip[] aclips30;
    public Transform[] pitchNodesArray;
    public Transform[] pitchNodesArray15;
    public Transform[] pitchNodesArray20;
    public Transform[] pitchNodesArray30;
    public float stripTime;
    public Strip[] currentStrips;//4 strips used to play upto that many files
    public Strip currentStrip;//2 strips used to hold original data and player created data
    public Strip previewStrip;
    public Strip loadingStrip;
    public Transform notePrefab;
    public Transform strippedPrefab;
    public Transform NoteIndicatorHolder;
    public float xoffsetval=4.062f; //This relates to "(xoffsetval*stripBlockCount" in TouchManager to get the largest notes can be at 
    public float stripMax=105.612f; // calculated by 4.062f * stripBlockCount
    public float stripBlockCount=26;
    public Transform strip;
    public Color noteIndicatorColor=Color.black;
    public Color warningDeleteColor=Color.red;
    public Color noteHighlightColor=Color.grey;
    public Transform rotationMatch;//allows me to choose the rotation of all of the indicator holder objects.
    public Material noteMaterial;
    public SelectionPlaneController selectionScript;
    public bool didPianoNote=false;//for use in touchmanager - for testing if a piano note was played
    public Note noteThatWasJustCreatedByPiano;//the note
    public int noteThatWasJustCreatedByPianoValid;//0=off,1=valid, -1= not
    public bool thisIsAMoveNotAnAdd;
    public bool needsBakeTemp;
    private List<Note> selectionModifiedList;
    private List<Note>tempArray;
    public bool didRipple=false;
    public bool noteFlaggedForDelete=false;
    public bool isMovingNote=false;
    public float lastMovePlayNoteAsDragTime=0.0f;
    public int lastPitchPlayed;
    public float deleteDist=3;//the closest note shall be deleted if it is under this distance
    public float selectDist=3;//the closest note shall be selected if it is under this distance
    public float closestPitchDistance;
    public List<Note>clearSelNotes;//used to hold all of soon-to-be-cleared notes after onDoubleTap
    public float illegalSpacing=0.49f;//time width of legal space beside stripped notes.
    public bool MoveIsActive=false;
    public float musicSpeed;//this changes with the BPM
    public float currentPosition;
    public AudioSource[] audioHolder;
    public bool DoSnap;
    public Transform timeLine; 
    public bool StartTimelineMove=false;
    public float lastTestTime=0;
	[NonSerialized]
	public static int activeStripIndex;
	[NonSerialized]
    public static float stripLength=1;//this is either 25.3 or 44.5, in seconds for example, and changes the size of the grid.
    [NonSerialized]
    public static float progressionValue;
    public List<int> multiStripList;//used to store indexes for the audioManager.currentStrips[] for multi-strip play
    public int whichMultiStripIndex;
    public bool doMultiStripPlayback=false;//flag to denote to play back multiple strips at onetime.
    public int finalPitch;
    public float lastTime=0;//this hold the latest obtained time from the song file.
    public TextMesh stripName;//references the TEXT mesh object in the scene.
    public TextMesh[] stripNames;
    public TextMesh stripAuthor;
    public TextMesh stripContact;
    public TextMesh stripInfo;
    public float stripboundwidth=4.4f;
    public List<Note>copyArray;
    public List<Note>tempcopyArray;
    public float copyStartTime;
    public float copyEndTime;
    public float pasteStartTime;//these get updated before a paste to know when to cleanup
    public float pasteEndTime;
    public String lastUniqueKey=String.Empty;//easy from the database to get the latest data. Don't need to send to every file download.
    public String uploadResult=string.Empty;//this holds the php result.
    public Texture2D baseTexture;
    public Texture2D baseTexture20;
    public Texture2D baseTexture30;
    public MeshRenderer preppingSceneTextObject;
    public MeshRenderer welcomeText;
    public static bool waitingForStripLoad=false;//used for loading exported files.
    public MIDIFile MyMIDI;
    public Texture2D circleTex;
    public Texture2D circleTexHole;
    public Texture2D instructions_15;
    public Texture2D instructions_20;
    public Texture2D stripnumbers;
    public Texture2D arrowForStrip;
    public int pval;
    public int sval;
    public int hv;
    public int nval;
    public writePDF writpdf;
    public float allowedWidth=6;
    public TextMesh messageText;
    public string message;
    [NonSerialized]
    public static bool WasLoadedFromWeb=false;//if it was loaded from a browser.
    public bool allowWebEditing=false;
    public bool autoPlay=false;
    public bool saveFlagDirty=false;//if the main puzzle has been changed in some way and needs saved to the SQL Server.
    public int[] incrementArray;

    public int whichHolder=1;
    public float incrFloat;
    public float srf;//sample rate float
    public float div;
    public float extra;
    public float minextra;
    public int floorinc;
    public int ceilinc;
    public int numsamps;
    public int dataLength;
    public float tempVol;
    public float tempPitch;
    public float tempBal;
    public float tempVoloff;
    public float tempPitchoff;
    public float tempBaloff;
    public float dataLengthDiv;
    public int sampleRate;
    public int numNodes=2;//default is 2 for 15 note strip
    public float[] storedSin;
    public float[] incrementers;
    public float volume;//used to keep tabs of the volume
    public float[] volumers;//used to make it easy to split volume over the number of clips
	
	public float[] pitchers;
    public float[] balancers;//interpolated pitch balance from four nodes to 8 in 2 steps
    public bool isGoodToGo;
    public int ii;
    public int ims;
    public SoundFileHolder[] soundHolders;
    public int testingwhichnote;//not used
    //In OnAudioFilterRead
    public List<int> currentlyPlayingNotes;
    public List<float> currentlyPlayingNotesIncr;
    public List<int>currentlyPlayingRemoveFlag;
    //held by the note adds on the main thread and by OnAudioFilterRead on the audio thread
    readonly object currentlyPlayingLock=new object();
    public virtual void  clearRedoDeletes(){
        bool isTrue=true;
        foreach(undoObject uo in redoStack){ 
            foreach(Note n in uo.notes){
                if(n.isDeleted==isTrue){
                    currentStrip.deleteNote(n);   
                  }  
            }
        }
    }


    /// <summary>
    /// Only an exact match with the limit trims the stack, and only the oldest entry goes. This
    /// keeps undoStack at 40 entries or fewer as long as every push comes through createUndo.
    /// </summary>
    public virtual void  limitUndo(){
        if(undoStack.Count==undoCountLimit){
            undoStack.RemoveAt(0);//we could reuse this object, if we needed to.
        }
    }

    /// <summary>
    /// Any record still open is closed first, so two undo objects never share the open state.
    /// Opening a new action discards the whole redo history.
    /// </summary>
    public virtual undoObject createUndo(List<Note>notes){
        if(isUndoCreateActive){
            storeRedo(touchManager.ActiveUndoObject,200);
        }  
        isUndoCreateActive=true;
        // This runs before the redo stack is cleared because it walks the redo entries. Notes they
        // hold that are flagged deleted get removed from the strip for good, since they can no
        // longer be restored.
        clearRedoDeletes();//i removed the conditionals because the original note must be un-deleted for undo as well;
        if(redoStack!=null)redoStack.Clear();
        limitUndo();
        undoObject tuo=new undoObject();  
        tuo.bpm=currentStrip.beatsPerMinute;
        tuo.stripLength=currentStrip.stripLength;
        foreach(Note n in notes){
            tuo.notes.Add(n);
            // A copy is stored rather than the reference because the live note keeps changing
            // while the action runs. notes keeps the live object so that undo can write the old
            // values back into it.
            tuo.notes_start.Add(new Note(n)); //make a duplicate object, dont point to this one, because it could
                                              // be changing over time in some cases.
        }
        undoStack.Add(tuo);
        return tuo;
    }
    public virtual undoObject createUndo(Note note){
        if(isUndoCreateActive){
            storeRedo(touchManager.ActiveUndoObject,300);
        }  
        isUndoCreateActive=true;
        clearRedoDeletes();//i removed the conditionals because the original note must be un-deleted for undo as well;
        if(redoStack!=null)redoStack.Clear();
        limitUndo();
        undoObject tuo=new undoObject();  
        tuo.bpm=currentStrip.beatsPerMinute;
        tuo.stripLength=currentStrip.stripLength;
        tuo.notes.Add(note);
        tuo.notes_start.Add(new Note(note));
        undoStack.Add(tuo);
        return tuo;
    }
    /// <summary>
    /// This overload tracks no notes, only the tempo and strip length, for actions such as tempo or
    /// length changes. Unlike the other overloads it clears redoStack without a null check.
    /// </summary>
    public virtual undoObject createUndo(){
        //0 and 1 commands are normal from a user point,
        if(isUndoCreateActive){
            storeRedo(touchManager.ActiveUndoObject,400);
        }  
        isUndoCreateActive=true;
        clearRedoDeletes();//i removed the conditionals because the original note must be un-deleted for undo as well;
        redoStack.Clear();
        limitUndo();
        undoObject tuo=new undoObject();
        tuo.bpm=currentStrip.beatsPerMinute;
        tuo.stripLength=currentStrip.stripLength;
        undoStack.Add(tuo);
        return tuo;
    }


    /// <summary>
    /// Closes an open undo record by snapshotting the current tempo, strip length and a copy of
    /// each tracked note as the redo state. It does nothing unless a record is open, so a second
    /// call cannot overwrite the end state. wherefrom is not read here.
    /// </summary>
    public virtual void storeRedo(undoObject undoobject, int wherefrom){
        if(!isUndoCreateActive){
            return;
        }
        undoobject.bpm_end=currentStrip.beatsPerMinute;
        undoobject.stripLength_end=currentStrip.stripLength;
        foreach(Note n in undoobject.notes){
            undoobject.notes_end.Add(new Note(n));
        }
        isUndoCreateActive=false;
    }

    /// <summary>
    /// Pops the latest action, restores its notes, tempo and strip length, and moves it onto the
    /// redo stack. An empty stack is a no-op.
    /// </summary>
    public virtual void myUndo(){
        bool isTrue=true;
        if(undoStack.Count==0)return;
        undoObject tuo=undoStack[undoStack.Count-1];
        undoStack.RemoveAt(undoStack.Count-1);
        tuo.doUndo();
        currentStrip.beatsPerMinute=tuo.bpm;    
        if(tuo.stripLength!=-1){//-1 means it wasnt used in this particular action
            if(tuo.stripLength>currentStrip.stripLength){
                maxCount=0;
                // Length is restored by stepping the strip one block at a time. maxCount caps this
                // at 100 steps, so a target that the steps can never reach exactly cannot loop
                // forever.
                while(currentStrip.stripLength<tuo.stripLength&&maxCount<100){
                    touchManager.extendStripLength(1,false);        
                    maxCount++;
                }            
            }
            else if(tuo.stripLength<currentStrip.stripLength){
                maxCount=0;
                while(currentStrip.stripLength>tuo.stripLength&&maxCount<100){
                    touchManager.extendStripLength(-1,false);        
                    maxCount++;
                }            
            }
        }
        redoStack.Add(tuo);
        // Indicators are rebuilt only when the action tracked notes. Tempo or length-only actions
        // skip the rebuild.
        if(tuo.notes.Count>0)UpdateNotesByData(currentStrip);
        //fixes problem of deleted note indicators not showing up
        if(touchManager.pianoCamera.enabled==isTrue){
            tempcopyArray=getSelected();
            if(tempcopyArray.Count>0){
                touchManager.pianoManager.activateOneKey(tempcopyArray[0].pitch);
            }
        }
    }

    /// <summary>
    /// Mirror of myUndo that uses the _end values recorded by storeRedo. It pushes the entry back
    /// onto undoStack without passing through limitUndo.
    /// </summary>
    public virtual void myRedo(){
        bool isTrue=true;
        if(redoStack.Count==0)return;
        undoObject tuo=redoStack[redoStack.Count-1];
        redoStack.RemoveAt(redoStack.Count-1);
        tuo.doRedo();
        undoStack.Add(tuo);
        currentStrip.beatsPerMinute=tuo.bpm_end;    
        // A stripLength_end of -1 skips the resize, the same way stripLength does in myUndo.
        if(tuo.stripLength_end!=-1){//-1 means it wasnt used in this particular action
            if(tuo.stripLength_end>currentStrip.stripLength){
                maxCount=0;
                while(currentStrip.stripLength<tuo.stripLength_end&&maxCount<100){
                    touchManager.extendStripLength(1,false);        
                    maxCount++;
                }            
            }
            else if(tuo.stripLength_end<currentStrip.stripLength){
                maxCount=0;
                while(currentStrip.stripLength>tuo.stripLength_end&&maxCount<100){
                    touchManager.extendStripLength(-1,false);        
                    maxCount++;
                }            
            }
        }        
        if(tuo.notes.Count>0)UpdateNotesByData(currentStrip);
        //fixes problem of deleted note indicators not showing up
        if(touchManager.pianoCamera.enabled==isTrue){
        tempcopyArray=getSelected();
            if(tempcopyArray.Count>0){
                touchManager.pianoManager.activateOneKey(tempcopyArray[0].pitch);
            }
        }
    }
    /// <summary>
    /// Positions one marker per note of the strip: x from note time times xoffsetval, z from the
    /// pitch node row, y fixed at 0.2. Markers are created on first use and only moved and rescaled
    /// afterwards, so calling it again does not duplicate them.
    /// </summary>
    public virtual void buildDisplayNodesFromStrip(Strip strip, int whichStrip){
        bool sharpExpected=true;
        if(!touchManager.isPlaying){//no need to do this twice during play mode - note that all of the data checking does all works while this is being done,
                                    //this is a happy side-effect
            strip.removeDuplicateNotes((int)stripBlockCount);//check for notes that are directly next to each other.
        }
        foreach(Note n in strip.noteArray){
            Vector3 noteDisplayPosition=Vector3.zero; 
            int pitchIndex=sharpTranslate(n.pitch, currentStrips[whichStrip].stripSize);
            // Clamping keeps an unexpected pitch from indexing past the node array. Such a note is
            // drawn on the nearest edge row instead.
            pitchIndex=Mathf.Clamp(pitchIndex,0,pitchNodesArray.Length-1);
            Transform pitchPosition=pitchNodesArray[pitchIndex];

            noteDisplayPosition.z=pitchPosition.position.z;      

            noteDisplayPosition.x=NoteIndicatorHolder.position.x+(n.time*xoffsetval);

            noteDisplayPosition.y=0.2f;
            // Strip index 2 uses the stripped prefab and all other strips use the normal one. Only
            // strip 0 gets the size-adjusted scale and the highlight colours.
            if(!n.noteIndicator){ 
                if(whichStrip==2){
                    n.noteIndicator=((UnityEngine.Object.Instantiate(strippedPrefab,noteDisplayPosition,rotationMatch.rotation)) as Transform);
                }else{
                    n.noteIndicator=((UnityEngine.Object.Instantiate(notePrefab,noteDisplayPosition,rotationMatch.rotation)) as Transform);
                }
                n.noteIndicator.parent=NoteIndicatorHolder;
                if(whichStrip==0){
                    n.noteIndicator.transform.localScale=getNoteIndictorSize();
                }
                foreach(Transform indicatorHolder in n.noteIndicator){
                    n.noteIndicatorTopStrip=indicatorHolder;
                    if(TouchManager.currentStripSize==15){
                        // The marker width follows the camera's right extent and the screen aspect
                        // ratio, so markers keep the same apparent width on any display. The 15 size
                        // is also shrunk to three quarters.
                        float markerWidth=(touchManager.stripCamScript.right/52.7789f*(Screen.height*1.0f/Screen.width))*1.2f;
                        Vector3 markerScale=indicatorHolder.localScale;
                        markerScale.x=markerWidth;
                        indicatorHolder.localScale=markerScale;
                        indicatorHolder.localScale=indicatorHolder.localScale*0.75f;
                    }else{
                        float markerWidth=(touchManager.stripCamScript.right/52.7789f*(Screen.height*1.0f/Screen.width))*1.2f;
                        Vector3 markerScale=indicatorHolder.localScale;
                        markerScale.x=markerWidth;
                        indicatorHolder.localScale=markerScale;
                    }
                }
            }else{
                n.noteIndicator.position=noteDisplayPosition;
                n.noteIndicator.transform.localScale=getNoteIndictorSize();
            }
            //find out if it is a sharp note
            if(isSharp(n.pitch,TouchManager.currentStripSize)==sharpExpected){
                n.isSharpNote=true;
            }else{
                n.isSharpNote=false;
            }
            if(whichStrip==0){
                n.updateHighlightColor(noteIndicatorColor,noteHighlightColor,warningDeleteColor,false);
            }
        }
    }
    
    /// <summary>
    /// With doUndo, the notes are only flagged deleted and their indicators are kept, because undo
    /// restores these same Note objects. Without it, the indicators are destroyed at once.
    /// </summary>
    public virtual void clearStrip(Strip strip, bool doUndo){
         if(doUndo){touchManager.ActiveUndoObject=createUndo(strip.noteArray);}
         foreach(Note n in strip.noteArray){
            n.isDeleted=true;
            if(n.noteIndicator){
                if(!doUndo){//dont mess with it if we need it for undo
                    UnityEngine.Object.Destroy(n.noteIndicator.gameObject,0);  
                }
            }  
         }
         strip.noteArray.Clear();   
        //the music and name values were clogging up the save load screen, so i removed it here.
        strip.name=string.Empty;
        strip.credits=string.Empty;
        strip.info=string.Empty;
        strip.contact=string.Empty;
        if(strip.stripSize==15){
            // Strip size 15 resets to 26 blocks and every other size resets to 46.5.
            strip.stripLength=26;
        }else{
            strip.stripLength=46.5f;
        }
        stripBlockCount=strip.stripLength;//either 26 for 15 or 46.5 for 20
        if(TouchManager.currentStripSize==15){
            xoffsetval=4.062f;
        }else{
            // The spacing is chosen from TouchManager.currentStripSize, not from this strip's
            // size. For example, 26 blocks × 4.062 gives stripMax 105.612, and 46.5 × 2.2674515
            // gives about 105.44, so the grid stays close to the same width.
            xoffsetval=2.2674515f;
        }
        stripMax=stripBlockCount*xoffsetval;          
        touchManager.resetExtraStripLength();//if we load a strip without extended length, we need to reset this back to zero
        updateStripInfo();
        // The undo record opened at the start is closed only after the length and spacing have
        // been reset, so its end state captures the cleared strip.
        if(doUndo){
            storeRedo(touchManager.ActiveUndoObject, 500);
        }else{
            strip.noteArray.Clear();
            System.GC.Collect();        
        }
    }
    /// <summary>
    /// Clears a strip with no undo and destroys every indicator. It is used on the loading strips
    /// in cleanUpLoadingData.
    /// </summary>
    public virtual void clearStripNow(Strip strip){
        foreach(Note n in strip.noteArray){
            n.isDeleted=true;
            if(n.noteIndicator){
                UnityEngine.Object.Destroy(n.noteIndicator.gameObject,0);  
            }  
        }
        strip.noteArray.Clear();   
        System.GC.Collect();
    }

    public virtual void cleanUpLoadingData(){
        // Slots 1 and 2 are cleared here while slot 0 is left as it is. Empty slots are skipped.
        if(currentStrips[1]!=null)clearStripNow(currentStrips[1]);
        if(currentStrips[2]!=null)clearStripNow(currentStrips[2]);
        System.GC.Collect();
    }

}
