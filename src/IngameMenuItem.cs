/*
 * Enlarges a menu entry by about ten percent while the mouse is over it and restores it on exit.
 * It scales a GUIText font size, a GUITexture pixel inset, or both. A click is reported to the
 * in-game menu manager using the entry's GameObject name.
 */
using UnityEngine;

public class  IngameMenuItem : MonoBehaviour {
	
	int origHeight, origWidth;
	int hoverHeight, hoverWidth;
	
	private void Start() {
		if(guiText != null) {
			origHeight = guiText.fontSize;
			hoverHeight = (int)(guiText.fontSize * 1.1f);
		}
		if(guiTexture != null) {
			origWidth =	(int)guiTexture.pixelInset.width;
			// When both components exist, the texture height overwrites the font size stored just
			// above, so the text's sizes follow the texture from then on.
			origHeight = (int)guiTexture.pixelInset.height;
			hoverWidth =(int)(origWidth * 1.1f);
			hoverHeight = (int)(origHeight * 1.1f);
		}
	}
	
	private void OnMouseEnter() {
		if(guiText != null) {
			guiText.fontSize = hoverHeight;
		}
		if(guiTexture != null) {
			var inset = guiTexture.pixelInset;
			inset.width = hoverWidth;
			inset.height = hoverHeight;
			guiTexture.pixelInset = inset;
		}
	}
	
	private void OnMouseExit() {
		if(guiText != null) {
			guiText.fontSize = origHeight;
		}
		if(guiTexture != null) {
			var inset = guiTexture.pixelInset;
			inset.width = origWidth;
			inset.height = origHeight;
			guiTexture.pixelInset = inset;
		}
	}
	
	private void OnMouseDown() {
		// The GameObject name must equal one of the strings that OnMenuItem compares against, or
		// the click does nothing.
		IngameMenuManager.Instance.OnMenuItem(this.gameObject.name);
	}
}
