using UnityEngine;

/// <summary>
/// The knob of an options slider: a GUITexture whose pixelInset x runs from minX at value 0 to
/// maxX at value 1 along its track. Dragging it sends changeMessage (e.g.
/// "OnBrightnessSliderChange") with the new value to the in-game menu's manager.
/// </summary>
public class MoveSlider : MonoBehaviour {
	public float currentValue;
	public float minX = -100f;
	public float maxX = 100f;
	public string changeMessage;

	/// <summary>
	/// The knob is placed every frame, so a value the menu sets when the card opens shows at once.
	/// </summary>
	void Update() {
		Rect inset = guiTexture.pixelInset;
		inset.x = Mathf.Lerp(minX, maxX, currentValue);
		guiTexture.pixelInset = inset;
	}

	/// <summary>
	/// The inset is relative to the texture's anchor, its viewport x on the screen; the value is
	/// taken where the knob's centre meets the mouse.
	/// </summary>
	void OnMouseDrag() {
		float anchorX = transform.position.x * Screen.width + guiTexture.pixelInset.width / 2f;
		currentValue = Mathf.Clamp01((Input.mousePosition.x - anchorX - minX) / (maxX - minX));
		IngameMenuManager.Instance.gameObject.SendMessage(changeMessage, currentValue);
	}
}
