using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the image of the TutorialTrigger the dog stands in until the dog leaves it or does what
/// it teaches. A type is taught once a trigger of it registers; once learnt, its triggers are
/// destroyed and it is never shown again.
/// </summary>
public class TutorialManager : SingletonMonoBehaviour<TutorialManager> {
	public enum TutorialType {
		Run, Jump, Dig, MoveableBox
	}

	List<TutorialType> taught = new List<TutorialType>();
	List<TutorialType> learnt = new List<TutorialType>();
	TutorialTrigger shown;

	public void Add(TutorialType type) {
		if (!taught.Contains(type))
			taught.Add(type);
	}

	public void ShowTutorial(GameObject trigger) {
		TutorialTrigger tutorial = trigger.GetComponent<TutorialTrigger>();
		if (!learnt.Contains(tutorial.type))
			shown = tutorial;
	}

	public void HideTutorial(GameObject trigger) {
		if (shown != null && shown.gameObject == trigger)
			shown = null;
	}

	/// <summary>
	/// The dog's actions call this every time they happen (running calls it every frame), so
	/// it does nothing for a type that is not taught here or already learnt.
	/// </summary>
	public void Disable(TutorialType type) {
		if (!taught.Contains(type) || learnt.Contains(type))
			return;
		learnt.Add(type);
		if (shown != null && shown.type == type)
			shown = null;
		foreach (TutorialTrigger trigger in FindObjectsOfType(typeof(TutorialTrigger))) {
			if (trigger.type == type)
				trigger.Destroy();
		}
	}

	void OnGUI() {
		if (shown == null)
			return;
		// Every language except Danish uses the English image, as the controls card does.
		Texture2D image = LocalizationManager.Instance.Language == LocalizationManager.LanguageName.DANISH ? shown.imageDK : shown.imageEng;
		// Centred at the top of the 16:9 area, 20 pixels down.
		GUI.color = Color.white;
		GUI.DrawTexture(new Rect(AspectUtility.xOffset + (AspectUtility.screenWidth - image.width) / 2, AspectUtility.yOffset + 20, image.width, image.height), image);
	}
}
