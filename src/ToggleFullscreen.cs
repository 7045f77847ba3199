/*
 * F or F11 toggles between windowed mode and 1280×720 fullscreen. Going windowed calls
 * AspectUtility.UnsetCamera, and going fullscreen calls SetCamera only when an object named
 * ThirdPersonCamera exists.
 */
using UnityEngine;


public class ToggleFullscreen : MonoBehaviour
{
    private void Start()
    {
        // The flag is read from the screen once, and later changes made outside Toggle are not
        // tracked.
        this.isFullScreen = Screen.fullScreen;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.F11))
        {
            this.Toggle();
        }
    }

    public void Toggle()
    {
        if (this.isFullScreen)
        {
            this.isFullScreen = false;
            Screen.fullScreen = false;
            AspectUtility.UnsetCamera();
        }
        else
        {
            this.isFullScreen = true;
            Screen.SetResolution(1280, 720, true);
            if (GameObject.Find("ThirdPersonCamera") != null)
            {
                AspectUtility.SetCamera();
            }
        }
    }

    [HideInInspector]
    public bool isFullScreen;
}
