using UnityEngine;

/// <summary>
/// F toggles fullscreen while fToToggleFullscreen is on. LoginUI turns it off while a name is typed.
/// </summary>
public class ScreenResolutionSetter : MonoBehaviour
{
    public bool fToToggleFullscreen = true;

    void Update()
    {
        if (fToToggleFullscreen && Input.GetKeyDown(KeyCode.F))
            Screen.fullScreen = !Screen.fullScreen;
    }
}
