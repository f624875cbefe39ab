/*
 * Keeps a welcome TextMesh's font and material in step with TouchManager.screenResState, finding
 * FontManager on the object named __FontManager in Awake.
 */
using UnityEngine;

[System.Serializable]
public class FindMyFont_welcomeText : MonoBehaviour
{
	public int lastScreenRes = -1;	
	public TextMesh myTextMesh;
	public FontManager fontManager;
	
	public virtual void Awake() {
		fontManager = GameObject.Find("__FontManager").GetComponent<FontManager>();
		myTextMesh = GetComponent<TextMesh>();
	} 
	
	public virtual void UpdateFont() {
		// State 0 takes the low set at size 2; any other state takes the high set at size 1.
		if( TouchManager.screenResState == 0 ) { 
				myTextMesh.font = fontManager.ampersandLow;
				myTextMesh.characterSize = 2;
				renderer.material = fontManager.ampersandLowMat; 
		} else {
				myTextMesh.font = fontManager.ampersandHigh;
				myTextMesh.characterSize = 1;
				renderer.material = fontManager.ampersandHighMat; 
		}
	}
	
	public virtual void Update() {
		// lastScreenRes starts at -1, so the first Update applies a font unless the state is
		// itself -1. After that the font changes only when the state does.
		if( TouchManager.screenResState != lastScreenRes ) {
			UpdateFont();
			lastScreenRes = TouchManager.screenResState;
		}
	}
	
	public virtual void OnEnabled() {
		UpdateFont();
	}
	
    public void Main() {}
}
