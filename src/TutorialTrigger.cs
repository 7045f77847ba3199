/*
 * Registers its tutorial type with the TutorialManager singleton at Start. It then asks the
 * manager to show or hide a tutorial for this object when a Player-tagged collider enters or
 * leaves its trigger.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
    public Texture2D imageDK;
    public Texture2D imageEng;

    public TutorialManager.TutorialType type;

	private bool virgin = true;
	
	void Start () {
        SingletonMonoBehaviour<TutorialManager>.Instance.Add(type);
	}

    public void OnTriggerEnter(Collider dog)
    {
		if (dog.tag == "Player" && virgin) {
			SingletonMonoBehaviour<TutorialManager>.Instance.ShowTutorial(gameObject);
		}
    }

    public void OnTriggerExit(Collider dog)
    {
		if (dog.tag == "Player" && virgin) {
			SingletonMonoBehaviour<TutorialManager>.Instance.HideTutorial(gameObject);
		}
    }

    public void Destroy()
    {
        Destroy(this.gameObject);
    }
}
