/*
 * On any key press, asks the SubtitleManager singleton to play two dialogue passages in order.
 */
using UnityEngine;

public class __SubtitleTest : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	void Update () 
    {
        if (Input.anyKeyDown)
        {
            SingletonMonoBehaviour<SubtitleManager>.Instance.PlayPassage("Dialogue/Blarg");
			SingletonMonoBehaviour<SubtitleManager>.Instance.PlayPassage("Dialogue/Test");
        }
	}
}
