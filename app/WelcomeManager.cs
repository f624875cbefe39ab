/*
 * Handles the welcome screen. While the TouchManager is welcoming, holding or releasing either
 * mouse button sets TouchManager.alertResult to end the welcome. setFonts, run by InitUI, uses the
 * small font at character size 1.82 below 500 pixels wide and the large font at size 1 otherwise.
 * finishWithHelp reports help as finished through TouchManager.helpResult.
 */
using System;
using UnityEngine;

[Serializable]
public class WelcomeManager : MonoBehaviour {
	public TouchManager touchManager;
	
	public TextMesh descriptionText;
	
	public MeshRenderer descriptionTextMR;
	
	public Font smallFont;
	
	public Font largeFont;
	
	public MeshRenderer optionDescription;
	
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
	
	public HelpItem lastHelpItemDisplayed;
	
	public Camera CameraThatIsMe;
	
	public Vector3 mousePos;
	
	public Vector3 startMovingPos;

	public WelcomeManager() {
	}
	
	public virtual void Start() {
		return;
	}
	
	public virtual void finishWithHelp() {
		TouchManager.helpResult = "FinishedWithHelpThankyou";
		return;
	}
	
	public virtual void setFonts() {
		float scaleMult = 1;
		Font useFont = this.largeFont;
		if (Screen.width < 500) {
			scaleMult = 1.82f;
			useFont = this.smallFont;
		} else {
			scaleMult = 1;
			useFont = this.largeFont;
		}
		this.descriptionText.characterSize = scaleMult;
		// The renderer's material is switched along with the font so the text draws from the
		// chosen font's glyph texture.
		this.descriptionTextMR.material = useFont.material;
		this.descriptionText.font = useFont;
		return;
	}
	
	public virtual void InitUI() {
		setFonts();
		return;
	}
	
	public virtual void Update() {
		int numTouches=0;
		if (!(this.touchManager.isWelcoming)) {
			return;
		}
		if (Input.GetMouseButton(0)||Input.GetMouseButtonUp(0)||Input.GetMouseButton(1)||Input.GetMouseButtonUp(1))
			numTouches = 1;
		else
			numTouches = 0;
		if (numTouches > 0)
			TouchManager.alertResult = "FinishedWelcome";
		return;
	}
	
	public virtual void Main() {
	}
}
