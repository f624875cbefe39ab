/*
 * Applies the color scheme, layout, and size (15, 20 or 30) of the music strip, and keeps the
 * strip's length, colliders, camera and indicator widths in step with it. setLayoutStripSize turns
 * on the mesh set for the chosen size and copies that size's pitch nodes and audio clips into
 * audioManager's working arrays. It then restarts the audio and places the selection markers, and
 * outside preview it calls buildStripForLength. That method builds extra mesh for any length
 * beyond the base and then refreshes the resize elements. extendStripLength changes the length in
 * steps of six, wrapped in an undo/redo pair. The methods share audioManager.currentStrip,
 * colorSet, currentStripSize and the worldUnit/screenRatio fields.
 */
using UnityEngine;

public partial class TouchManager : MonoBehaviour {
    
    /// <summary>
    /// col paints the main, zoom and selection groups and smallStrip paints the small strip.
    /// whichLayout 1 means fullscreen and any other value means paper strip. colorSet 1 selects
    /// black timelines, black line sections and the holeWhite texture, and any other value selects
    /// white ones and holeNonWhite.
    /// </summary>
    public virtual void  setColors ( Color col  ,   Color smallStrip  ,   int whichLayout  ){
		foreach(SetVColor sc in mainStripBG){
			sc.setColor = col;
			sc.doColor = true;
			sc.SetColor();
		}
		
		foreach(SetVColor sc in selectionMasks){
			// Multiplying by 0.5 also halves alpha, so alpha is set again afterwards; col (1, 0.8,
			// 0.6, 1) becomes (0.5, 0.4, 0.3, 0.75).
			sc.setColor = col*0.5f; sc.setColor.a = 0.75f;
			sc.doColor = true;
			sc.SetColor();
		}

		foreach(SetVColor sc in smallStripBG){
			sc.setColor = smallStrip;
			sc.doColor = true;	
			sc.SetColor();
		}
		
		foreach(SetVColor sc in zoomStripBG){
			sc.setColor = col;
			sc.doColor = true;	
			sc.SetColor();	
		}
		
		if(whichLayout == 1){
			//fullscreen
			if(colorSet == 1){
				colorType.color = Color.black;
				colorTypeCondensed.color = Color.black;
			}else{
				colorType.color = Color.black;
				colorTypeCondensed.color = Color.black;
			}
			
			foreach(SetVColor sc in letterStripBGs){	
				if(colorSet == 1)
					sc.setColor = col;
				else
					sc.setColor = col;
					
				sc.doColor = true;	
				sc.SetColor();
			}
			
			// The fullscreen layout writes timeLines 0 to 2 only, so it needs at least three
			// entries.
			timeLines[1].material = blackTimeline;
			if(colorSet == 1){
				timeLines[0].material = blackTimeline;
				timeLines[2].material = blackTimeline;
			}else{
				timeLines[0].material = whiteTimeline;
				timeLines[2].material = whiteTimeline;
			}
		}else{
			//paper strip
			if(colorSet == 1){
				colorType.color = Color.black;
				colorTypeCondensed.color = Color.black;
			}else{
				colorType.color = col;
				colorTypeCondensed.color = col;
			}
			
			foreach(SetVColor sc in letterStripBGs){	
				if(colorSet == 1)
					sc.setColor = col;
				else
					sc.setColor = Color.black;
				
				sc.doColor = true;
				sc.SetColor();
			}
					
			timeLines[1].material = blackTimeline;
			
			// The paper layout also writes index 3, so timeLines needs at least four entries here.
			if(colorSet == 1){
				timeLines[0].material = blackTimeline;
				timeLines[2].material = blackTimeline;
				timeLines[3].material = blackTimeline;
			}else{
				timeLines[0].material = whiteTimeline;
				timeLines[2].material = whiteTimeline;
				timeLines[3].material = whiteTimeline;
			}
		}
		
		if(colorSet == 1){
			// sharedMaterial edits the material asset itself, so every renderer using that
			// material changes too, not only the listed ones; lines get half alpha.
			foreach(MeshRenderer mr in lineSections)
				mr.sharedMaterial.SetColor("_MainColor",new Color(0,0,0, 0.5f));

			foreach(MeshRenderer mr in lineSectionsBlack)
				mr.sharedMaterial.SetColor("_MainColor",new Color(0,0,0, 0.5f));
				
			audioManager.noteIndicatorColor = Color.black;
			holematerial.mainTexture = holeWhite; 
		}else{
			foreach(MeshRenderer mr in lineSections)
				mr.sharedMaterial.SetColor("_MainColor",new Color(1,1,1, 0.5f));
			
			foreach(MeshRenderer mr in lineSectionsBlack)
				mr.sharedMaterial.SetColor("_MainColor",new Color(1,1,1, 0.5f));
			
			audioManager.noteIndicatorColor = Color.white;
			holematerial.mainTexture = holeNonWhite; 
		}
	}
	
	/// <summary>
	/// The state is persisted under the PlayerPrefs key as 1 or 0, so it survives restarts. Keys
	/// are rebuilt only when a first current strip exists.
	/// </summary>
	public virtual void  togglePianoMode ( bool state  ){
		enablePianoCamera(state);
		
		pianoModeActive = state;
		if(state){
			PlayerPrefs.SetInt("pianoModeActive",1);
			// Turning piano mode on marks the two-finger alert as shown, except while the start
			// routine is running.
			if(!haveShownTwoFingerAlert && !isInStartFunction) haveShownTwoFingerAlert = true;
		}else{
			PlayerPrefs.SetInt("pianoModeActive",0);
		}
		
		// The Length check comes first so an empty array is never indexed at 0.
		if(audioManager.currentStrips.Length > 0 && audioManager.currentStrips[0] != null) pianoManager.BuildKeys(2);
	}
	
	public virtual void  setLayoutLayers ( object whichLayout  ){
		// object.Equals also compares types, so only a boxed int 1 selects fullscreen; a boxed
		// long or float 1 falls to the paper branch. In both branches top borders go to
		// stripCameraLayer and bottom borders to superZoom; the other groups differ by layout and
		// colorSet.
		if(object.Equals(whichLayout, 1)){
			//set full screen box layer
			foreach(GameObject go in stripBorders)
				if(colorSet == 1)
					go.layer = zoomAndMain;
				else{
					go.layer = mainOnly;
				}
				
			foreach(GameObject go in stripBordersTop)
				go.layer = stripCameraLayer;
				
			foreach(GameObject go in ForZoomCam)
				go.layer = zoomAndMain;	

			foreach(GameObject go in stripBordersBottom)
				if(colorSet == 1)
					go.layer = superZoom;
				else{
					go.layer = superZoom;
				} 	
		}else{
			foreach(GameObject go in stripBorders)
				if(colorSet == 1)
					go.layer = zoomAndMain;
				else{
					go.layer = zoomCam;
				}
			
			foreach(GameObject go in stripBordersTop)
				go.layer = stripCameraLayer;

			foreach(GameObject go in ForZoomCam)
				go.layer = zoomCam;	

			foreach(GameObject go in stripBordersBottom)
				if(colorSet == 1)
					go.layer = superZoom;
				else{
					go.layer = superZoom;
				} 	
		}
	}
	
	/// <summary>
	/// doClear resets the length to the base for the size. isPreview takes the size from
	/// currentStrips[1] and skips the save, rebuild and clear at the end. oldSize is captured
	/// before stripSize is overwritten, so clearOrConvertCurrentStrip still receives the previous
	/// size.
	/// </summary>
	public virtual void  setLayoutStripSize ( bool doClear  ,   bool isPreview  ){
		 int copyIndex = 0;
		int oldStrLength = (int)audioManager.currentStrip.stripLength;
		int oldSize = audioManager.currentStrip.stripSize;
		int oldIndex = currentStripSize;
		if(isPreview) oldIndex = audioManager.currentStrips[1].stripSize;
		//process new strip size
		
		if(oldIndex == 15){ //15
			stripCamera.orthographicSize = 4.53f;
			PaperStrip_15.SetActive(true);
			PaperStrip_20.SetActive(false);
			PaperStrip_30.SetActive(false);
			PaperStrip_15EdgeHinges.SetActive(true);
			PaperStrip_20EdgeHinges.SetActive(false);
			PaperStrip_30EdgeHinges.SetActive(false);
			// Size 15 uses increment15 unscaled, while 20 and 30 divide their increment by 1.5.
			// Length 46.5 at size 20 gives stripMax = 46.5 * increment20 / 1.5 = 31 * increment20.
			audioManager.xoffsetval = increment15;

			// Size 15 resets to 26 only on doClear; sizes 20 and 30 also raise any length below
			// 46.5.
			if(doClear)
				audioManager.currentStrip.stripLength = 26;
				
			audioManager.stripBlockCount = audioManager.currentStrip.stripLength;
			audioManager.stripMax = audioManager.stripBlockCount * audioManager.xoffsetval;
			
			copyIndex = 0;
			// A new array is filled element by element, so the working array holds the same
			// Transform references but is separate from pitchNodesArray15.
			audioManager.pitchNodesArray = new Transform[audioManager.pitchNodesArray15.Length];
			foreach(Transform t in audioManager.pitchNodesArray15){
				audioManager.pitchNodesArray[copyIndex] = audioManager.pitchNodesArray15[copyIndex];copyIndex++;
			}
			copyIndex = 0;
			audioManager.aclips = new AudioClip[audioManager.aclips15.Length];
			foreach(AudioClip ac in audioManager.aclips15){
				audioManager.aclips[copyIndex] = audioManager.aclips15[copyIndex];copyIndex++;
			}
			
			// The audio coroutine starts only after aclips has been replaced, so its first run
			// sees the clips for the new size.
			StartCoroutine(audioManager.MakeAudioStart());
			
				// The selection plane height and the z positions of the start, end and middle
				// markers are fixed per size; sizes 20 and 30 use the same values.
				float nv = 7;
				Vector3 va = selectionPlane.localScale;
				va.y = nv;	
				selectionPlane.localScale = va;
				
				nv = 0;
				Vector3 vb = selectionStart.localPosition;
				vb.z = nv;	
				selectionStart.localPosition= vb;	
				
				nv = 0;
				Vector3 vc = selectionEnd.localPosition;
				vc.z = nv;	
				selectionEnd.localPosition= vc;				
				
				nv = 4.293033f;
				Vector3 vd = selectionMiddle.localPosition;
				vd.z = nv;	
				selectionMiddle.localPosition= vd;	
		}else if(oldIndex == 20){//20
			stripCamera.orthographicSize = 4.8f;
			PaperStrip_15.SetActive(false);
			PaperStrip_20.SetActive(true);
			PaperStrip_30.SetActive(false);
			PaperStrip_15EdgeHinges.SetActive(false);
			PaperStrip_20EdgeHinges.SetActive(true);
			PaperStrip_30EdgeHinges.SetActive(false);
		
			if(doClear || audioManager.currentStrip.stripLength < 46.5f)
				audioManager.currentStrip.stripLength = 46.5f;
				
			audioManager.stripBlockCount = audioManager.currentStrip.stripLength;
			audioManager.xoffsetval = increment20/1.5f;
			audioManager.stripMax = audioManager.stripBlockCount * audioManager.xoffsetval;
			
			copyIndex = 0;
			audioManager.pitchNodesArray = new Transform[audioManager.pitchNodesArray20.Length];
			foreach(Transform t in audioManager.pitchNodesArray20){
				audioManager.pitchNodesArray[copyIndex] = audioManager.pitchNodesArray20[copyIndex];copyIndex++;
			}
			copyIndex = 0;
			audioManager.aclips = new AudioClip[audioManager.aclips20.Length];
			foreach(AudioClip ac in audioManager.aclips20){
				audioManager.aclips[copyIndex] = audioManager.aclips20[copyIndex];copyIndex++;
			}
			
			StartCoroutine(audioManager.MakeAudioStart());

				float nv = 8.6f;
				Vector3 va = selectionPlane.localScale;
				va.y = nv;	
				selectionPlane.localScale = va;	
				
				nv = 0.7998295f;;
				Vector3 vb = selectionStart.localPosition;
				vb.z = nv;	
				selectionStart.localPosition= vb;	
				
				nv = 0.7998295f;
				Vector3 vc = selectionEnd.localPosition;
				vc.z = nv;
				selectionEnd.localPosition= vc;				
				
				nv = 5.077992f ;
				Vector3 vd = selectionMiddle.localPosition;
				vd.z = nv;	
				selectionMiddle.localPosition= vd;	
		
		}else if(oldIndex == 30){//30
			stripCamera.orthographicSize = 4.8f;
			PaperStrip_15.SetActive(false);
			PaperStrip_20.SetActive(false);
			PaperStrip_30.SetActive(true);
			PaperStrip_15EdgeHinges.SetActive(false);
			PaperStrip_20EdgeHinges.SetActive(false);
			PaperStrip_30EdgeHinges.SetActive(true);
			
			// pianoMode30 0 shows the old letter set, and any other value shows the new one.
			if(pianoMode30 == 0){
				foreach(GameObject go in PaperStrip_30Letters_Old)
					go.SetActive(true);
				
				foreach(GameObject go in PaperStrip_30Letters_New)
					go.SetActive(false);
			}else{
				foreach(GameObject go in PaperStrip_30Letters_Old)
					go.SetActive(false);
				
				foreach(GameObject go in PaperStrip_30Letters_New)
					go.SetActive(true);
			}
				
			if(doClear || audioManager.currentStrip.stripLength < 46.5f)
				audioManager.currentStrip.stripLength = 46.5f;
				
			audioManager.stripBlockCount = audioManager.currentStrip.stripLength;
			audioManager.xoffsetval = increment30/1.5f;
			audioManager.stripMax = audioManager.stripBlockCount * audioManager.xoffsetval;
			
			copyIndex = 0;
			audioManager.pitchNodesArray = new Transform[audioManager.pitchNodesArray30.Length];
			foreach(Transform t in audioManager.pitchNodesArray30){
				audioManager.pitchNodesArray[copyIndex] = audioManager.pitchNodesArray30[copyIndex];copyIndex++;
			}
			copyIndex = 0;
			audioManager.aclips = new AudioClip[audioManager.aclips30.Length];
			foreach(AudioClip ac in audioManager.aclips30){
				audioManager.aclips[copyIndex] = audioManager.aclips30[copyIndex];copyIndex++;
			}

			StartCoroutine(audioManager.MakeAudioStart());
			
				float nv = 8.6f;
				Vector3 va = selectionPlane.localScale;
				va.y = nv;	
				selectionPlane.localScale = va;	
				
				nv = 0.7998295f;;
				Vector3 vb = selectionStart.localPosition;
				vb.z = nv;	
				selectionStart.localPosition= vb;	
				
				nv = 0.7998295f;
				Vector3 vc = selectionEnd.localPosition;
				vc.z = nv;
				selectionEnd.localPosition= vc;				
				
				nv = 5.077992f ;
				Vector3 vd = selectionMiddle.localPosition;
				vd.z = nv;	
				selectionMiddle.localPosition= vd;	
		} 
   	
   		// Every edge script re-matches after the active strip objects change, whichever branch
   		// ran.
   		foreach(StickToEdge sc in edgeScripts)
			sc.MatchEdge();			
			
		if(!isPreview){
			// stripSize is written before buildStripForLength because that method branches on
			// currentStrip.stripSize.
			audioManager.currentStrip.stripSize = currentStripSize;
			buildStripForLength();
			//reset position and notes!
			if(doClear)
				audioManager.clearOrConvertCurrentStrip(oldSize);
		}
		
		if(audioManager.currentStrips.Length > 0 && audioManager.currentStrips[0] != null) pianoManager.BuildKeys(3);
	}
	
	public virtual void  extendStripLength ( int direction  ,   bool doUndo  ){
		//save undo
		if(doUndo)ActiveUndoObject = audioManager.createUndo();
		
		//adjust length		
        int amount = 6*direction;
        // The undo object is taken before any change and stored with code 1001 afterwards.
        // Direction +1 adds six and -1 removes six. A step that would go below the base (26 for
        // size 15, 46.5 for any other size) becomes zero. At size 20 a length of 52.5 can shrink
        // to 46.5, but 46.5 cannot shrink further.
        if(audioManager.currentStrip.stripSize == 15){ 
        	if(audioManager.currentStrip.stripLength + amount < 26) amount = 0; 
        } else { 
        	if(audioManager.currentStrip.stripLength + amount < 46.5f) amount = 0;
		}
		//build mesh to amount
		if(amount != 0)
		{
			buildStripForLength(amount);			
		}
		// The static length is refreshed from currentStrip even when amount was zero.
		AudioManager.stripLength = 	audioManager.currentStrip.stripLength;
		//store redo
		if(doUndo)audioManager.storeRedo(ActiveUndoObject,1001);
	}
	
	public virtual void  buildStripForLength (  ){
		int builderAmount = 0;
		// Extra nodes already built are subtracted from the length beyond the base: each counts 1
		// at size 15 and 1.5 at sizes 20 and 30. Size 20 with length 58.5 and four extra nodes
		// gives 12 - 6 = 6, so buildExtraMesh20(6) runs. Casts truncate toward zero, so at size 20
		// a length of 47.5 yields 1.
		if(audioManager.currentStrip.stripSize == 15){
			builderAmount = (int)(audioManager.currentStrip.stripLength - 26);
			builderAmount -= (extraNodes15.Count);
		}else if(audioManager.currentStrip.stripSize == 20){
			builderAmount = (int)(audioManager.currentStrip.stripLength - 46.5f);
			builderAmount = (int)(builderAmount - (extraNodes20.Count*1.5f));
		}else if(audioManager.currentStrip.stripSize == 30){
			builderAmount = (int)(audioManager.currentStrip.stripLength - 46.5f);
			builderAmount = (int)(builderAmount - (extraNodes30.Count*1.5f));
		}  

		// Zero or negative amounts build nothing; this method never removes nodes. The resize
		// elements are updated in every case.
		if(builderAmount > 0)
			if(audioManager.currentStrip.stripSize == 15)
				buildExtraMesh15(builderAmount);			
			else if(audioManager.currentStrip.stripSize == 20)
				buildExtraMesh20(builderAmount);
			else if(audioManager.currentStrip.stripSize == 30)
				buildExtraMesh30(builderAmount);
		//set resize bar position (generic call)
		updateResizeElements();
	}
	
	public virtual void  resizeCollider ( BoxCollider coll  ,   Vector3 left  ,   Vector3 right  ){
		// The endpoints are moved into the collider's local space because center and size are
		// local. Local x values -3 and 5 give center 1 and width 9. Only x changes; y and z keep
		// their values.
		Vector3 localLeft 	= coll.transform.InverseTransformPoint(left);
		Vector3 localRight 	= coll.transform.InverseTransformPoint(right);
		
		float xCenter = (localLeft.x + localRight.x) / 2;
		Vector3 center = coll.center;
		center.x = xCenter;
		coll.center = center;
		
		float sizeWidth = localRight.x - localLeft.x + 1;
		Vector3 size = coll.size;
		size.x = sizeWidth;
		coll.size = size;	
	}
	
	public virtual void  resizeObjects ( Transform [] objs  ,   Vector3 left  ,   Vector3 right  ){
		foreach(Transform obj in objs){
			// The target span runs from left.x to right.x plus rightSideBorder. A renderer 4 wide
			// at scale 2 with a target of 8 becomes scale 4. The object is then shifted so its
			// bounds center sits on the span's midpoint.
			float originalWidth = obj.renderer.bounds.max.x - obj.renderer.bounds.min.x;
			float targetWidth = right.x + rightSideBorder - left.x;
			
			float newWidth = obj.localScale.x * (targetWidth / originalWidth);
			Vector3 v = obj.localScale;
			v.x = newWidth;
			obj.localScale = v;
			
			float newX = obj.position.x - (obj.renderer.bounds.center.x - ((left.x + (right.x+rightSideBorder))/2));
			Vector3 v2 = obj.position;
			v2.x = newX;
			obj.position = v2;

			
			// This object is widened by 1.5 after positioning, so it reaches past the span.
			if(obj.name == "stripBorderSmallStripZoom"){
				float widenedScaleX = obj.localScale.x * 1.5f;
				Vector3 v3 = obj.localScale;
				v3.x = widenedScaleX;
				obj.localScale = v3;
			}
		}
	}

	public virtual void  resizeCamera ( Camera cam  ,   Vector3 left  ,   Vector3 right  ){
		// The usable span starts 9 units right of left.x. Left 0 and right 29 give a camera x of
		// 19 and script bounds of -10 and 10. Abs keeps left negative whatever the order.
		float xCenter = left.x + 9 + ((right.x - (left.x + 9)) / 2);
		Vector3 v = cam.transform.position;
		v.x = xCenter;
		cam.transform.position = v;
		stripCamScript.left = -Mathf.Abs((right.x - left.x-9) / 2);
		stripCamScript.right = -stripCamScript.left;
	}
	
	public virtual void  updateTopStripIndicatorWidth (  ){


		foreach(Transform t in timelineTop){
		
			// The x scale is reset to its base before multiplying, so repeated calls do not
			// compound. The factor is (right / 52.7789) * (height / width) * 1.5.
			Vector3 vt = t.localScale;
			vt.x = 0.2152199f;
			t.localScale = vt;
			
			float maxV = 1*(Screen.height/(float)Screen.width);
			maxV = (stripCamScript.right/52.7789f) * maxV * 1.5f;
			float newTopWidth = t.localScale.x * maxV;
			Vector3 va = t.localScale;
			va.x = newTopWidth;
			t.localScale = va;
		}
	}

	public virtual void  updateTopStripNoteWidths (  ){
		// The same form is used with 1.2, but x scale is set directly rather than multiplied from
		// a base.
		float maxV = (stripCamScript.right/52.7789f) * (Screen.height/(float)Screen.width) * 1.2f;
		
		foreach(Note n in audioManager.currentStrip.noteArray){
			// A strip just read from prefs or a file has no indicators until its nodes are built.
			if(n.noteIndicator == null) continue;
			foreach(Transform t in n.noteIndicator){
					float newValue = 1 * maxV;
					Vector3 vw = t.localScale;
					vw.x = newValue;
					t.localScale = vw;
			}
		}	
	}
	
	public virtual float calcWorldUnit ( Camera cam  ){
		// This measures the world width of one screen pixel at depth 10. screenRatio is set only
		// while it is negative, to the screen width in world units; worldUnit 0.01 at width 1920
		// gives 19.2.
		Vector3 originPoint = cam.ScreenToWorldPoint(new Vector3(0, 0, 10));
		Vector3 onePixelPoint = cam.ScreenToWorldPoint(new Vector3(1, 1, 10));
		worldUnit = Mathf.Abs(onePixelPoint.x - originPoint.x);
		if(screenRatio < 0) screenRatio = Screen.width * worldUnit;
		return worldUnit;
	}
	
	public virtual float pixelsWidth ( int lineWidthx  ,   Camera cam ){
		// Pixels are converted to local units as pixels * worldUnit / localScaleValues, scaled by
		// retinaMultipler on retina. Two pixels, worldUnit 0.01 and localScaleValues 0.5 give 0.04
		// without retina. worldUnit is recomputed on every call, so the result follows camera
		// changes.
		worldUnit = calcWorldUnit(cam);
		if(IsRetinaClass) retinaMultiplerResult = retinaMultipler;
		else retinaMultiplerResult = 1;
		return retinaMultiplerResult * lineWidthx * (worldUnit / localScaleValues);
	}
}
