/*
 * Drives the help overlay: while TouchManager reports help mode, Update turns each left-button
 * press into raycasts through the help camera and then the main, options or sharing camera. It
 * shows the HelpItem that was hit either by itself or with arrows and word-wrapped description
 * text. InitUI prepares the overlay for the current mode (options, sharing or default) by choosing
 * which description texts and keyboard tips show, sizing fonts, aligning edge-stuck elements and
 * opening the flyouts. A step-by-step tutorial runs on top of this; while showingTutorial is set,
 * hideExistingHelps does nothing and each tap advances one step. Fields such as hit, helpItem,
 * meshR and lastHelpItemDisplayed carry state between these methods and across frames.
 */
using UnityEngine;

[System.Serializable]
public class HelpManager : MonoBehaviour
{
	public TouchManager touchManager;
	public Transform helpArrows;
	public MeshRenderer helpArrowsMR;
	public TextMesh descriptionText;
	public MeshRenderer descriptionTextMR;
	public MeshRenderer tapDescription;
	public MeshRenderer tuteOffer;
	public MeshRenderer tuteOfferPlane;
	public MeshRenderer topStripTextMR;
	public MeshRenderer midStripTesxtMR;
	public MeshRenderer midStripTesxtMRPhone;
	public MeshRenderer bottomStripMeshMR;
	public Font smallFont;
	public Font largeFont;
	public MeshRenderer optionDescription;
	public MeshRenderer sharingDescription;
	
	//hide/show these bits of description text based on tapping a key
	public MeshRenderer keyboard1;
	public MeshRenderer keyboard2;
	public MeshRenderer keyboard3;
	//these are the permenant ones...........
	public MeshRenderer keyboard1b;
	public MeshRenderer keyboard2b;
	public MeshRenderer keyboard3b;
	
	/// <summary>
	/// openFlyouts only opens or closes the entries whose GameObject is active in the hierarchy;
	/// inactive ones are left as they are.
	/// </summary>
	public FlyOut[] allFlyouts;
	
	/// <summary>
	/// Each entry is realigned by updateStickToEdges, which InitUI calls after the fonts are set.
	/// </summary>
	public StickToEdge[] stickList;
	
	public Touch evt;
	public RaycastHit hit;
	public RaycastHit[] hits;
	public RaycastHit[] hitsMain;
	private Ray ray;
	private Ray rayHelp;
	private Ray rayOption;
	
	public Camera helpCamera;
	public HelpItem helpItem;
	public int i;
	/// <summary>
	/// The item shown last; hideExistingHelps hides it, and comparing against it lets a repeat tap
	/// on the same item skip the extra hide. It stays null until an item is first shown.
	/// </summary>
	public HelpItem lastHelpItemDisplayed;	
	/// <summary>
	/// Index into tutorialSteps or tutorialStepsSmall. advanceTutorial ends the tutorial when this
	/// reaches 14, so whichever array is in use needs at least 14 entries (indices 0 to 13).
	/// </summary>
	public int tutorialStep;
	
	public GameObject[] tutorialSteps;
	public GameObject[] tutorialStepsSmall;
	public GameObject tapToAdvance;
	public GameObject tapToAdvancesmall;
	
	public MeshRenderer meshR;
	
	/// <summary>
	/// While true, Update sends taps to the tutorial instead of to help items, and
	/// hideExistingHelps returns at once.
	/// </summary>
	public bool showingTutorial;
	/// <summary>
	/// Maximum rendered width, in world units of the description text's bounds, that
	/// buildHelpTextOfCorrectWidth lets a line reach. Update sets it to 20 for options and sharing
	/// items and 40 for main-screen items before wrapping.
	/// </summary>
	public float allowedWidth = 40;

	/// <summary>
	/// true starts each visible flyout's open coroutine, and false starts its close coroutine. On
	/// closing, touchManager.resetFlyoutColours runs once for every visible flyout, not once in
	/// total.
	/// </summary>
	public void openFlyouts(bool which)
	{
		foreach(FlyOut thisFlyout in allFlyouts)
		{
			//okay only do this fucker is it is visible....
			if(thisFlyout.gameObject.activeInHierarchy)
			{
				if(which)
				{
					StartCoroutine(thisFlyout.openFlyout());
				}
				else
				{
					StartCoroutine(thisFlyout.closeFlyout());
					touchManager.resetFlyoutColours();
				}			
			}
		}
	}
	
	public void Start()
	{

	}
	
	/// <summary>
	/// The result is handed back only through the static TouchManager.helpResult string; this
	/// method does not clear touchManager.isHelping itself.
	/// </summary>
	public void finishWithHelp()
	{
		//tuck everything in
		openFlyouts(false);
		
		//turn help off...
		TouchManager.helpResult = "FinishedWithHelpThankyou";
	}
	
	/// <summary>
	/// Screens narrower than 500 pixels get smallFont at characterSize 2, and all others get
	/// largeFont at characterSize 1. The same font and size go to all eight help text meshes.
	/// </summary>
	public void setHelpFonts()
	{
		
		//we are poor at rasterising fonts for one of these screen types...we need to use larger versions with smaller scaling on one of them.......
		float size = 1;
		Font thisFont = largeFont;
		
		if(Screen.width<500)
		{
			size = 2;
			thisFont = smallFont;
		}
		else
		{
			size = 1;
			thisFont = largeFont;
		}
		
		TextMesh thisText = (TextMesh)tapDescription.gameObject.GetComponent(typeof(TextMesh));
		thisText.characterSize = size;
		// The renderer's material is swapped to the font's material together with the font, so the
		// glyph texture matches the new font.
		tapDescription.material = thisFont.material;
		thisText.font = thisFont;
		
		thisText = (TextMesh)tuteOffer.gameObject.GetComponent(typeof(TextMesh));
		thisText.characterSize = size;		
		tuteOffer.material = thisFont.material;
		thisText.font = thisFont;
		
		thisText = (TextMesh)sharingDescription.gameObject.GetComponent(typeof(TextMesh));
		thisText.characterSize = size;		
		sharingDescription.material = thisFont.material;
		thisText.font = thisFont;
			
		descriptionText.characterSize = size;
		descriptionTextMR.material = thisFont.material;
		descriptionText.font = thisFont;
		
		thisText = (TextMesh)topStripTextMR.gameObject.GetComponent(typeof(TextMesh));
		topStripTextMR.material = thisFont.material;
		thisText.characterSize = size;
		thisText.font = thisFont;
		
		thisText = (TextMesh)midStripTesxtMR.gameObject.GetComponent(typeof(TextMesh));
		midStripTesxtMR.material = thisFont.material;
		thisText.characterSize = size;
		thisText.font = thisFont;
		
		thisText = (TextMesh)midStripTesxtMRPhone.gameObject.GetComponent(typeof(TextMesh));
		midStripTesxtMRPhone.material = thisFont.material;
		thisText.characterSize = size;
		thisText.font = thisFont;
		
		thisText = (TextMesh)bottomStripMeshMR.gameObject.GetComponent(typeof(TextMesh));
		bottomStripMeshMR.material = thisFont.material;
		thisText.characterSize = size;
		thisText.font = thisFont;
	}
	
	public void updateStickToEdges()
	{
		foreach(StickToEdge thisSTE in stickList)
		{
			thisSTE.DoStick();	
		}
	}
	
	/// <summary>
	/// Called to set up help mode and again by advanceTutorial when the tutorial ends. It clears
	/// tutorial pages first, then sets the visibility for the current mode, then resets any shown
	/// item, fonts, alignment and flyouts.
	/// </summary>
	public void InitUI()
	{
		hideTutorialBits();
		// Options mode takes priority over sharing mode, and the default branch runs only when
		// neither flag is set.
		if(touchManager.isOptioning==true)
		{
			tapDescription.enabled = false;
			tuteOffer.enabled = false;
			tuteOfferPlane.enabled = tuteOffer.enabled;
			sharingDescription.enabled = false;
			optionDescription.enabled = true;
			keyboard1.enabled = keyboard2.enabled = keyboard3.enabled = false;
			keyboard1b.enabled = keyboard2b.enabled = keyboard3b.enabled = false;
		}
		else if(touchManager.isSharing==true)
		{
			tapDescription.enabled = false;
			tuteOffer.enabled = false;
			tuteOfferPlane.enabled = tuteOffer.enabled;
			sharingDescription.enabled = true;
			optionDescription.enabled = false;
			keyboard1.enabled = keyboard2.enabled = keyboard3.enabled = false;
			keyboard1b.enabled = keyboard2b.enabled = keyboard3b.enabled = false;
		}
		else
		{
			//guess this state will make us recieve help...
			tapDescription.enabled = true;
			tuteOffer.enabled = true;
			tuteOfferPlane.enabled = tuteOffer.enabled;
			optionDescription.enabled = false;
			sharingDescription.enabled = false;
			keyboard1.enabled = keyboard2.enabled = keyboard3.enabled = false;
			keyboard1b.enabled = keyboard2b.enabled = keyboard3b.enabled = true;
		}
		helpArrowsMR.enabled = false;	
		// Runs after the mode branches, so its own per-mode choices are applied on top of them. It
		// does nothing if a tutorial is still flagged as showing.
		hideExistingHelps();
		
		//set this in code for 2x scale on iphones...........
		setHelpFonts();
		
		//now do all the UI component aligning....
		updateStickToEdges();

		openFlyouts(true);
	}
	
	/// <summary>
	/// Returns the overlay to the idle state for the current mode: it hides the last item, the
	/// arrows and the description text, and shows that mode's default hint. Only the default mode
	/// shows the permanent keyboard tips.
	/// </summary>
	public void hideExistingHelps()
	{
		if(showingTutorial==true) return;
		if(lastHelpItemDisplayed) lastHelpItemDisplayed.HideMe();	
		helpArrowsMR.enabled = false;
		descriptionTextMR.enabled = false;	
		if(touchManager.isOptioning==true)
		{
			optionDescription.enabled = true;
			hidekeyboardtips(false);
		}
		else if(touchManager.isSharing==true)
		{
			sharingDescription.enabled = true;
			hidekeyboardtips(false);
		}
		else
		{
			tapDescription.enabled = true;
			tuteOffer.enabled = tapDescription.enabled;
			tuteOfferPlane.enabled = tuteOffer.enabled;
			hidekeyboardtips(true);
		}
	}
	
	/// <summary>
	/// Hides every mode hint and keyboard tip, then shows page 0 and the tap prompt from the large
	/// list when useSmalScreenLayout is 0, or from the small list for any other value.
	/// </summary>
	public void showTutorial()
	{
		showingTutorial = true;
		tapDescription.enabled = false;
		tuteOffer.enabled = false;
		tuteOfferPlane.enabled = tuteOffer.enabled;
		//hide stuff......
		sharingDescription.enabled = false;
		optionDescription.enabled = false;
		keyboard1.enabled = keyboard2.enabled = keyboard3.enabled = false;
		keyboard1b.enabled = keyboard2b.enabled = keyboard3b.enabled = false;
				
		//show help..
		tutorialStep = 0;	
		if(TouchManager.useSmalScreenLayout==0)
		{
			tutorialSteps[tutorialStep].SetActive(true);
			tapToAdvance.SetActive(true);
		}
		else
		{
			tutorialStepsSmall[tutorialStep].SetActive(true);
			tapToAdvancesmall.SetActive(true);
		}					
	}
	
	/// <summary>
	/// Deactivates every page in both tutorial lists and both tap prompts, whichever layout is in
	/// use.
	/// </summary>
	public void hideTutorialBits()
	{
		tapToAdvance.SetActive(false);
		tapToAdvancesmall.SetActive(false);
		foreach(GameObject thisObj in tutorialSteps)
		{
			thisObj.SetActive(false);	
		}
		foreach(GameObject thisObj in tutorialStepsSmall)
		{
			thisObj.SetActive(false);	
		}
	}
	
	/// <summary>
	/// The tap-toggled tips are always turned off, and only the permanent set follows state.
	/// Passing true therefore shows keyboard1b to keyboard3b even though the name says hide.
	/// </summary>
	public void hidekeyboardtips(bool state)
	{
		keyboard1.enabled = keyboard2.enabled = keyboard3.enabled = false;
		keyboard1b.enabled = keyboard2b.enabled = keyboard3b.enabled = state;	
	}
	
	/// <summary>
	/// Called on each left press while the tutorial shows. The tap prompt disappears after the
	/// first tap, the previous page is deactivated and the next one activated. For example, from
	/// step 13 a tap makes it 14, which clears the pages and rebuilds the UI instead of indexing
	/// page 14.
	/// </summary>
	public void advanceTutorial()
	{
		//advance to the next step!
		tapToAdvance.SetActive(false);
		tapToAdvancesmall.SetActive(false);
		tutorialStep++;
		//am I done yet?
		if(tutorialStep == 14)
		{
			//exit this shit...
			hideTutorialBits();
			showingTutorial = false;
			// showingTutorial is cleared before InitUI so that InitUI's call to hideExistingHelps
			// does not return early.
			InitUI();
		}
		else if(TouchManager.useSmalScreenLayout==0)
		{			
			tutorialSteps[tutorialStep-1].SetActive(false);
			tutorialSteps[tutorialStep].SetActive(true);
		}
		else
		{
			tutorialStepsSmall[tutorialStep-1].SetActive(false);
			tutorialStepsSmall[tutorialStep].SetActive(true);			
		}
	}
	
	/// <summary>
	/// Does nothing unless touchManager.isHelping is set. Input is checked while either mouse
	/// button is held or released, but each branch below acts only on the frame the left button
	/// goes down.
	/// </summary>
	public void Update()
	{
		//only bother to check if we are showing help on the screen!!!!!!!!!!!!
		if(!touchManager.isHelping) return;
		// Escape is handled before the tap checks, so the same frame can still process a tap.
		if (Input.GetKeyDown(KeyCode.Escape)) finishWithHelp();
		
		if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)  || Input.GetMouseButton(1)  || Input.GetMouseButtonUp(1))
		{
			Vector3 mousePos = Input.mousePosition;
			// We transform the touch position into word space from screen space and stor it.
			ray = Camera.main.ScreenPointToRay (mousePos);
			
			//need this one too to check for the help ui underneath it....
			rayHelp = helpCamera.ScreenPointToRay (mousePos);
			
			//are we showing a help tutorial page??????
			if(showingTutorial==true)
			{
				// The close button is tested first; if it ends the tutorial, showingTutorial is
				// false and the advance below is skipped.
				if(Input.GetMouseButtonDown(0))
				{
					//are we tapping on the close button?
					if(Physics.Raycast (rayHelp, out hit, 200))
					{
						if(hit.collider.name == "close_help")
						{
							hideTutorialBits();
							showingTutorial = false;
							finishWithHelp();
						}
					}
					
				    //advance.....
				    if(showingTutorial==true)advanceTutorial();
				}			
			}
			else
			{
				if(Input.GetMouseButtonDown(0))
				{

					// haveWeHelpedYet is set when the help-camera pass showed something, and
					// helpItemFound and donthideyet are set by the second pass. If none of the
					// three is set, the overlay is reset at the end.
					var haveWeHelpedYet = false;
					var donthideyet = false;
					var helpItemFound = false;
					// In options or sharing mode the help camera is checked only for the close
					// button; items there are found through the options or sharing camera in the
					// second pass.
					if(touchManager.isOptioning==true || touchManager.isSharing==true)
					{
						//do the double raycast shit...
						if(Physics.Raycast (rayHelp, out hit, 200))
						{
							//close?
							if(hit.collider.name == "close_help")
							{
								finishWithHelp();
							}
						}	
					}
					
					//don't bother with the optioning,,,, stuff....
					else if(Physics.Raycast (rayHelp, out hit, 200))
					{
						if(hit.collider.name == "close_help")
						{
							finishWithHelp();
						}
						else if(hit.collider.name=="tutorialButton")
						{
							// The tutorial opens only while the tutorial offer is visible, which
							// is only in the default mode and when no item is being shown.
							if(tuteOffer.enabled==true) showTutorial();
						}
						else if(hit.collider.name=="workflow_tips") print ("tips");
						else
						{
							helpItem = (HelpItem)hit.collider.GetComponent(typeof(HelpItem));
							meshR = (MeshRenderer)hit.collider.gameObject.GetComponent(typeof(MeshRenderer));						
							if(helpItem!=null) 
							{
								//only do this is it is for the UI MODE we want...
								if(helpItem.whichUIMode==-1 || helpItem.whichUIMode==TouchManager.useSmalScreenLayout)
								{
									if(lastHelpItemDisplayed != helpItem) hideExistingHelps();
									
									if(helpItem.needsExternalDisplay==false)
									{
										//show this UI item as specified by this item only!!!!
										helpItem.ShowMe();
										tapDescription.enabled = false;
										tuteOffer.enabled = tapDescription.enabled;
										tuteOfferPlane.enabled = tuteOffer.enabled;
										haveWeHelpedYet = true;
										hidekeyboardtips(false);
									}
									else
									{
										// External display is used only if the object's own
										// renderer is on. The arrows are placed by projecting the
										// object's centre through the main camera to the screen
										// and back out through the help camera into the help
										// layer's world.
										if(meshR.enabled==true)
										{
											print ("must show external help here");
											//move the selector arrows to this thing!...centre
											helpArrows.position = helpCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(hit.collider.transform.position));
											helpArrowsMR.enabled = true;
											descriptionText.text = string.Empty;
											tapDescription.enabled = false;
											hidekeyboardtips(false);
											tuteOffer.enabled = tapDescription.enabled;
											tuteOfferPlane.enabled = tuteOffer.enabled;
											haveWeHelpedYet = true;		
										}
									}
									lastHelpItemDisplayed = helpItem;
								}
							}
						}							
					}
					
					// The second pass runs only if the help-camera pass showed nothing, and it
					// uses the camera of the current mode.
					if(haveWeHelpedYet == false)
					{
						if(touchManager.isOptioning==true)
						{
							//do the double raycast shit...
							rayOption = touchManager.optionsCamera.ScreenPointToRay (mousePos);
							//was it a custom help item?
							if(Physics.Raycast (rayOption, out hit, 200))
							{
				
								helpItem = (HelpItem)hit.collider.GetComponent(typeof(HelpItem));
								if(helpItem!=null) 
								{
									hideExistingHelps();
																		
									// Items without needsExternalDisplay are hidden here and
									// recorded as last shown, but nothing new is displayed for
									// them.
									if(helpItem.needsExternalDisplay==true)
									{
										//move the selector arrows to this thing!...centre
										helpArrows.position = helpCamera.ScreenToWorldPoint(touchManager.optionsCamera.WorldToScreenPoint(hit.collider.transform.position));
										helpArrowsMR.enabled = true;
										optionDescription.enabled = false;
										descriptionTextMR.enabled = true;
										
										if(TouchManager.useSmalScreenLayout==1)
										{										
											//position this shit....				
											descriptionText.transform.localPosition = new Vector3(3, 0, 1);	
											// The text starts from a fixed base position for the
											// layout, and the item's per-layout offset is added to
											// it. The arrows get the matching circle offset.
											descriptionText.transform.localPosition = descriptionText.transform.localPosition + helpItem.helpTextOffsetSmall;
											helpArrows.position = helpArrows.position + helpItem.circleOffsetSmall;
											if(Screen.width<500) descriptionText.characterSize = 2.4f;
											else descriptionText.characterSize = 1.12f;
											allowedWidth = 20;//half
										}
										else
										{
											descriptionText.transform.localPosition = new Vector3(6, 0, 3.5f);
											descriptionText.transform.localPosition = descriptionText.transform.localPosition + helpItem.helpTextOffset;
											helpArrows.position = helpArrows.position + helpItem.circleOffset;										
											if(Screen.width<500) descriptionText.characterSize = 2;
											else descriptionText.characterSize = 1;
											allowedWidth = 20;//half
										}										
										// characterSize and allowedWidth are set before this call
										// because the wrapper measures rendered width with the
										// current text settings.
										descriptionText.text = buildHelpTextOfCorrectWidth(helpItem.helpText);
										donthideyet = true;
									}
									lastHelpItemDisplayed = helpItem;
								}
							}
						}
						
						else if(touchManager.isSharing==true)
						{
							//do the double raycast shit...
							rayOption = touchManager.sharingCamera.ScreenPointToRay (mousePos);
							//was it a custom help item?
							if(Physics.Raycast (rayOption, out hit, 200))
							{
				
								helpItem = (HelpItem)hit.collider.GetComponent(typeof(HelpItem));								
								if(helpItem!=null) 
								{
									hideExistingHelps();
									if(helpItem.needsExternalDisplay==true)
									{
										//move the selector arrows to this thing!...centre
										helpArrows.position = helpCamera.ScreenToWorldPoint(touchManager.sharingCamera.WorldToScreenPoint(hit.collider.transform.position));
										// skipCircleThing leaves the arrows renderer off while the
										// text is still shown.
										if(!helpItem.skipCircleThing) helpArrowsMR.enabled = true;
										optionDescription.enabled = false;
										descriptionTextMR.enabled = true;
										if(TouchManager.useSmalScreenLayout==1)
										{
											descriptionText.transform.localPosition = new Vector3(0, 0, 0);
											descriptionText.transform.localPosition = descriptionText.transform.localPosition + helpItem.helpTextOffsetSmall;
											helpArrows.position = helpArrows.position + helpItem.circleOffsetSmall;
											if(Screen.width<500) descriptionText.characterSize = 2.4f;
											else descriptionText.characterSize = 1.12f;
											allowedWidth = 20;//half
										}
										else
										{
											descriptionText.transform.localPosition = new Vector3(0, 0, 0);
											descriptionText.transform.localPosition = descriptionText.transform.localPosition + helpItem.helpTextOffset;
											helpArrows.localPosition = helpArrows.localPosition + helpItem.circleOffset;										
											if(Screen.width<500) descriptionText.characterSize = 2;
											else descriptionText.characterSize = 1;
											allowedWidth = 20;//half
										}	
										descriptionText.text = buildHelpTextOfCorrectWidth(helpItem.helpText);
										donthideyet = true;
									}
									lastHelpItemDisplayed = helpItem;
									
								}
							}
						}
						else if(Physics.Raycast (ray, out hit, 200))
						{
							// Both components are read from the collider hit by the main camera.
							var buttonConnection = (ButtonConnection)hit.collider.GetComponent(typeof(ButtonConnection));
							if(lastHelpItemDisplayed != helpItem) hideExistingHelps();
							//was it a custom help item?
							helpItem = (HelpItem)hit.collider.GetComponent(typeof(HelpItem));
							meshR = (MeshRenderer)hit.collider.gameObject.GetComponent(typeof(MeshRenderer));
							// Main-screen items also need a ButtonConnection, because their text
							// comes from buttonConnection.uiButton.helpText rather than the HelpItem.
							if(helpItem!=null && buttonConnection!=null)
							{
								hideExistingHelps();
							
								//only do this is it is for the UI MODE we want...
								if(helpItem.whichUIMode==-1 || helpItem.whichUIMode==TouchManager.useSmalScreenLayout)
								{
									if(helpItem.needsExternalDisplay==false)
									{
										//show this UI item as specified by this item only!!!!
										helpItem.ShowMe();
										tapDescription.enabled = false;
										hidekeyboardtips(false);
										tuteOffer.enabled = tapDescription.enabled;
										tuteOfferPlane.enabled = tuteOffer.enabled;
										helpItemFound = true;
									}
									else
									{
										if(meshR.enabled==true)
										{
											//move the selector arrows to this thing!...centre
											helpArrows.position = helpCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(hit.collider.transform.position));
											helpArrowsMR.enabled = true;
											tapDescription.enabled = false;
											hidekeyboardtips(false);
											tuteOffer.enabled = tapDescription.enabled;
											tuteOfferPlane.enabled = tuteOffer.enabled;
											descriptionTextMR.enabled = true;
											// Resets x and y to zero while keeping the current z,
											// then adds the item's offset. The wrapped text is
											// then moved by makeSureDescriptionIsntCoveringButton,
											// which starts again from zero.
											descriptionText.transform.localPosition = new Vector3(0, 0, descriptionText.transform.localPosition.z);
											descriptionText.transform.localPosition = descriptionText.transform.localPosition + helpItem.helpTextOffset;
											//this hack can probablybde removed..
											if(TouchManager.useSmalScreenLayout==1) helpArrows.position = helpArrows.position + helpItem.circleOffsetSmall;
											else helpArrows.position = helpArrows.position + helpItem.circleOffset;
											allowedWidth = 40;//half
											if(Screen.width<500) descriptionText.characterSize = 2.4f;
											else descriptionText.characterSize = 1;
											// Main-screen text comes from the connected UI button,
											// not from the HelpItem.
											descriptionText.text = buildHelpTextOfCorrectWidth(buttonConnection.uiButton.helpText);
											makeSureDescriptionIsntCoveringButton();
											helpItemFound = true;
										}
									}
									lastHelpItemDisplayed = helpItem;
								}
							}
						}
					}
					
					//close screen down if nothing found
					if(!haveWeHelpedYet && !helpItemFound && !donthideyet) hideExistingHelps();
				}
				
			}
		}
	}
	
	/// <summary>
	/// Wraps text by measuring descriptionText's rendered width as words are added, so it
	/// overwrites descriptionText.text while it works; callers assign the result afterwards. Null
	/// or empty input returns an empty string. Every output line, including the last, ends with a
	/// newline.
	/// </summary>
	public string buildHelpTextOfCorrectWidth(string inputString)
	{
		var wrappedText = string.Empty;
		if(!string.IsNullOrEmpty(inputString))
		{
			var lineArray = new UnityScript.Lang.Array();
		    // Splits on single spaces only, so repeated spaces produce empty words, which add a
		    // space each.
		    var words = inputString.Split(" "[0]);     // split each word apart
		    var line = string.Empty;
		    foreach (var word in words) 
			{
				// A word holding a newline ends a paragraph: the part before the first newline
				// closes the current line, each piece between newlines is a line of its own (empty
				// for a blank line) and the part after the last newline starts the next one.
				if(word.Contains("\n"))
				{
					//save this chunk...it is the end of a paragraph!
					var wordArr = word.Split("\n"[0]);
					line = line + wordArr[0];
					lineArray.Add(line);
					// For example, the word "a\n\nb" splits into "a", "" and "b": "a" closes the
					// current line, "" is added as a blank line and "b " starts the next one.
					for(var piece = 1; piece < wordArr.Length - 1; piece++) lineArray.Add(wordArr[piece]);
					line = wordArr[wordArr.Length - 1] + " ";//space is important.....
				}
				else
				{
			        line = line + word;
			        descriptionText.text = line;       // set display text
			        // The word that makes the line too wide stays on that line, and the break
			        // comes after it. For example, with allowedWidth 40, a line measuring 38 keeps
			        // going, and one that reaches 42 after the next word is stored with that word
			        // in it.
			        if (descriptionText.renderer.bounds.size.x > allowedWidth)
			        {
			         	lineArray.Add(line);  // add the line to output
			          	line = string.Empty;       // clear current line
			        }
					else line = line + " ";
				}
		    }
		    // The leftover line may be empty or end in a space, and it is still added.
		    lineArray.Add(line); // add leftover line to output

			line = string.Empty;
			foreach(string thisLine in lineArray)
			{
				line = line + thisLine + "\n";	
			}
			wrappedText = line;
		} else wrappedText = string.Empty;
		return wrappedText;
	}
	
	//this version needs to account for the button size...........
	public void makeSureDescriptionIsntCoveringButton()
	{
		// Starts from the local origin, which drops any offset set before the call, then nudges
		// the text along z.
		descriptionText.transform.localPosition = Vector3.zero;
		var iter = 0;
		var arrowMin = helpArrows.renderer.bounds.min;
		var arrowMax = helpArrows.renderer.bounds.max;
		var textMin = descriptionText.renderer.bounds.min;
		var textMax = descriptionText.renderer.bounds.max;
		// Loops while either corner of the arrows' bounds lies strictly inside the text's bounds
		// on both z and x. The arrows do not move, so only the text bounds are refreshed.
		while( ( arrowMin.z < textMax.z && arrowMin.z > textMin.z || arrowMax.z < textMax.z && arrowMax.z > textMin.z ) && ( arrowMin.x < textMax.x && arrowMin.x > textMin.x || arrowMax.x < textMax.x && arrowMax.x > textMin.x ) )
		{
			// The small layout moves the text 0.1 toward negative z and the other layout toward
			// positive z.
			if(TouchManager.useSmalScreenLayout==1) descriptionText.transform.localPosition = new Vector3(descriptionText.transform.localPosition.x, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z - 0.1f);
			else descriptionText.transform.localPosition = new Vector3(descriptionText.transform.localPosition.x, descriptionText.transform.localPosition.y, descriptionText.transform.localPosition.z + 0.1f);
			textMin = descriptionText.renderer.bounds.min;
			textMax = descriptionText.renderer.bounds.max;
			iter++;
			// Stops after 100 steps, so the text moves at most 10 units even if the overlap never
			// clears.
			if(iter>=100) break;
		}
	}
}
