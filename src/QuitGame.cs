using UnityEngine;

/// <summary>
/// Escape quits while canQuit is set. The tutorial and the settings panel clear it.
/// </summary>
public class QuitGame : MonoBehaviour
{
    public static bool canQuit = true;

    void Update()
    {
        if (canQuit && Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }
}
