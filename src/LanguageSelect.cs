/*
 * Menu button that grows by 10% while hovered and, when clicked, sets the game language from its
 * own object name, Danish or English; any other name changes nothing.
 */
using UnityEngine;

public class LanguageSelect : MonoBehaviour {

	private Vector3 origScale, hoverScale;
	// Use this for initialization
	void Start () {
		origScale = transform.localScale;
		hoverScale = transform.localScale * 1.1f;
	}
	
	void OnMouseEnter()
	{
		transform.localScale = hoverScale;
	}
	
	void OnMouseExit()
	{
		transform.localScale = origScale;
	}
	
	void OnMouseDown()
	{
		if( gameObject.name == "Danish" ) {
			SingletonMonoBehaviour<LocalizationManager>.Instance.Language = LocalizationManager.LanguageName.DANISH;	
		}
		
		if( gameObject.name == "English" ) {
			SingletonMonoBehaviour<LocalizationManager>.Instance.Language = LocalizationManager.LanguageName.ENGLISH;	
		}
		
		
	}
}
