/*
 * Sets its TextMesh's font, character size and material from FontManager, choosing by
 * TouchManager.screenResState and the bold and colour flags. Nothing in this class assigns
 * myTextMesh or fontManager or calls UpdateFont.
 */
using UnityEngine;

[System.Serializable]
	public class FindMyFont : MonoBehaviour
	{
	public int lastScreenRes = -1;
	
	public bool isBold = false;
	public bool isBlack = true;
	public bool isGrey = false;
	public bool isWhite = false;
	
	public TextMesh myTextMesh;
	public FontManager fontManager;
	
	public virtual void Awake() {
	} 
	
	public virtual void UpdateFont() {
		// Exactly 100000000 selects the regular fonts at character size 2; any other state selects
		// the _large fonts at size 1.
		if( TouchManager.screenResState == 100000000 ) {
			if( isBold == true ) {
				myTextMesh.font = fontManager.boldFont;
				myTextMesh.characterSize = 2;
				// Colour flags are tested black, grey, white in turn, so when several are set the
				// last match wins, and with none set the material stays as it was.
				if( isBlack == true ) { renderer.material = fontManager.boldBlack; }
				if( isGrey == true ) { renderer.material = fontManager.boldGrey; }
				if( isWhite == true ) { renderer.material = fontManager.boldWhite; }
			} else {
				myTextMesh.font = fontManager.regularFont;
				myTextMesh.characterSize = 2;
				if( isBlack == true ) { renderer.material = fontManager.regularBlack; }
				if( isGrey == true ) { renderer.material = fontManager.regularGrey; }
				if( isWhite == true ) { renderer.material = fontManager.regularWhite; }
			}
		} else {
			if( isBold == true ) {
				myTextMesh.font = fontManager.boldFont_large;
				myTextMesh.characterSize = 1;
				if( isBlack == true ) { renderer.material = fontManager.boldBlack_large; }
				if( isGrey == true ) { renderer.material = fontManager.boldGrey_large; }
				if( isWhite == true ) { renderer.material = fontManager.boldWhite_large; }
			} else {
				myTextMesh.font = fontManager.regularFont_large;
				myTextMesh.characterSize = 1;
				if( isBlack == true ) { renderer.material = fontManager.regularBlack_large; }
				if( isGrey == true ) { renderer.material = fontManager.regularGrey_large; }
				if( isWhite == true ) { renderer.material = fontManager.regularWhite_large; }
			}
		}
	}
	
	public virtual void Update() {
	}
	
	public virtual void OnEnabled() {
	}
	
    public void Main() {}
}
