/*
 * Runs the login screen: it restores the saved username, enables the login and tutorial buttons
 * only for a name that is not blank, saves the name on login and raises OnLogin with whether the
 * tutorial should play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable] public class NBoolEvent : UnityEvent<bool> { };
public class LoginUI : MonoBehaviour
{
    public InputField input;
    public Button loginButton;
    public Button tutorialButton;

    [Space]
    public NBoolEvent OnLogin;

    public Music music;

    Canvas canvas;
    ScreenResolutionSetter screen;
    bool isLoginValid;
    void Awake()
    {
        canvas = GetComponent<Canvas>();
        screen = FindObjectOfType<ScreenResolutionSetter>();
    }

    void Start()
    {
        input.text = SaveSystem.Data.username;
        Setup();
    }

    public void Setup()
    {
        WorldControl.currentView = GameView.MainMenu;
        canvas.enabled = true;

        CheckValidity(input.text);

        // The replay-tutorial button appears only once the tutorial has been completed.
        tutorialButton.gameObject.SetActive(SaveSystem.Data.doneTutorial);

        Music.Pause(1);
        music.StartMainMenuMusic();

        input.interactable = true;
        tutorialButton.interactable = true;
    }

    void Update()
    {
        if(canvas.enabled)
        {
            // The fullscreen setter's fToToggleFullscreen flag is cleared while the name field has
            // focus and set otherwise.
            screen.fToToggleFullscreen = input.isFocused == false;
        }
    }

    public void CheckValidity(string username)
    {
        isLoginValid = username.Trim().Length != 0;
        loginButton.interactable = tutorialButton.interactable = isLoginValid;
    }

    public void Login(bool tutorial)
    {
        if (isLoginValid == false) return;

        tutorial |= !SaveSystem.Data.doneTutorial; //if we havent done tutorial before then play it!!

        TransitionUI.Transition(
            () => { 
                input.interactable = false;
                canvas.enabled = false;
                OnLogin.Invoke(tutorial);
            },
            null);
        // The username is saved right after the transition is requested, without waiting for its
        // action.
        SaveSystem.Data.username = input.text;
        SaveSystem.Save();

        tutorialButton.interactable = false;
        loginButton.interactable = false;

        // When the tutorial plays, the main menu music keeps playing.
        if(!tutorial)
        {
            music.StopMainMenuMusic(3);
        }
    }
}
