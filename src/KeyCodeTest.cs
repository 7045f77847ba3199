/*
 * Shows the last pressed key's code in the attached GUIText, placed at the screen centre, and
 * disables itself at Start if there is no GUIText.
 */
using UnityEngine;
public class KeyCodeTest : MonoBehaviour {
    void Awake()
    {
        if (!guiText)
            return;
        guiText.text = "KeyCode: None";
        transform.position = new Vector3(0.5f, 0.5f, 0.5f);
    }

    void Start()
    {
        if (!guiText)
        {
            print("KeyCodeTest needs a GUIText component!");
            enabled = false;
            return;
        }
    }

    void OnGUI()
    {
        Event e = Event.current;
        if (e.isKey)
        {
            // Key events with keyCode None are skipped, so the previous text stays.
            if (e.keyCode.ToString() != "None")
                guiText.text = "KeyCode: " + e.keyCode.ToString();
        }
    }
    
}
