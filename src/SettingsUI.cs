/*
 * Drives the settings panel. At Start it loads SaveSystem.Data into the volume sliders, mute
 * toggles and colour swatches, and later slider, toggle or colour changes go through the same Set
 * methods, which write back to SaveSystem.Data and the AudioMixer. Open and Close both run the
 * Toggle coroutine, which fades a background and fills a panel. While the panel shows,
 * WorldControl.currentView is set to Settings and QuitGame is blocked; closing restores the
 * previous view. The static isOpen gates the Escape key, and settings are saved on Close or on
 * quitting while open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Linq;

using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class SettingsUI : MonoBehaviour
{
	/// <summary>
	/// Becomes true only once the opening animation finishes and false as soon as closing starts,
	/// so Escape is ignored during the open fade.
	/// </summary>
	public static bool isOpen;

	/// <summary>
	/// Fade length in seconds. At zero or below, the loop is skipped and the final values are
	/// applied at once.
	/// </summary>
	public float duration;
	[Space]
	public Image fadeBG;
	public Image BG;
	public AnimationCurve fadeCurve;
	public float fadeMaxAlpha;
	public AnimationCurve bgCurve;

	[Header("//MIXER SHIT")]
	public AudioMixer mixer;
	/// <summary>
	/// Maps a 0 to 1 volume to the blend factor between -80 and 0 dB used in SetMixerVolume.
	/// </summary>
	public AnimationCurve volumeCurve;
	[Header("//REFENCE SHIT")]
	public Slider masterVolSlider;
	public Text masterVolText;
	public Toggle masterVolMute;
	[Space]
	public Slider musicVolSlider;
	public Text musicVolText;
	public Toggle musicVolMute;
	[Space]
	public Slider sfxVolSlider;
	public Text sfxVolText;
	public Toggle sfxVolMute;
	[Header("//COLOUR BUTTON SHIT")]
	public Image defaultNodeColour;
	public Image securityNodeColour;
	public Image virusWaveColour;
	public Image searchWaveColour;
	public Image scannerColour;
	public Image goodColour;
	public Image badColour;
	[Header("//CHANGED COLOUR EVENT SHIT")]
	public UnityEvent OnNodeColourChange;
	public UnityEvent OnSecurityColourChange;
	public UnityEvent OnScannerColourChange;
	public UnityEvent OnGoodColourChange;
	public UnityEvent OnBadColourChange;

	/// <summary>
	/// The view active before opening, restored on close. The colour setters also check it, so
	/// their events fire only when the panel was opened from the game.
	/// </summary>
	GameView lastGameView;

	private Canvas canvas;
	
	void Awake()
	{
		canvas = GetComponent<Canvas>();
	}
	void Start()
	{
		Initialize(SaveSystem.Data);
	}

	/// <summary>
	/// Gets info from saved data and initializes the settings
	/// </summary>
	/// <param name="data">Saved data</param>
	private void Initialize(SaveData data)
	{
		// Saved volumes are 0 to 1 but the setters take 0 to 100. Each volume is set before its
		// mute so the mute call decides the final mixer value.
		SetMasterVol(data.masterVol * 100);
		SetMasterMute(data.masterMute);
		SetMusicVol(data.musicVol * 100);
		SetMusicMute(data.musicMute);
		SetSFXVol(data.sfxVol * 100);
		SetSFXMute(data.sfxMute);
		
		SetNodeColour();
		SetSecurityColour();
		SetVirusColour();
		SetSearchColour();
		SetScannerColour();
		SetGoodColour();
		SetBadColour();
	}

	void Update()
	{
		if (!isOpen)
			return;

		// close settings if exit button is pressed
		if (Input.GetKeyDown(KeyCode.Escape) && isOpen)
			Close();
	}

	public void Open()
	{

		StartCoroutine(Toggle(true));
	}

	public void Close()
	{
		StartCoroutine(Toggle(false));
		// Saves as the fade-out begins, without waiting for it to end.
		SaveSystem.Save();
	}

	//lerps some shit
	private IEnumerator Toggle(bool open)
	{
		if(open)
		{
			// The canvas is shown and the view swapped before animating, so the fade-in is
			// visible.
			canvas.enabled = true;
			QuitGame.canQuit = false;
			lastGameView = WorldControl.currentView;
			WorldControl.currentView = GameView.Settings;
		}
		else
		{
			// Cleared before the fade so Escape cannot start another Close mid-fade, and
			// OnApplicationQuit will not save again.
			isOpen = false;
		}

		Color clearColour = Color.black;
		
		//lerps shiz
		for(float elapsed = 0; elapsed < duration; elapsed+= Time.deltaTime)
		{
			// For example, with duration 0.5 and elapsed 0.1, the ratio is 0.2 when opening and
			// 0.8 when closing, so closing plays the curves backwards.
			float ratio = elapsed / duration;
			if (!open) //reverse it if we are closing
				ratio = 1 - ratio;

			clearColour.a = fadeMaxAlpha * fadeCurve.Evaluate(ratio);
			fadeBG.color = clearColour;

			BG.fillAmount = bgCurve.Evaluate(ratio);
		
			yield return null;
		}
		
		//just set it to target values
		clearColour.a = open ? fadeMaxAlpha : 0;
		fadeBG.color = clearColour;

		BG.fillAmount = open ? 1 : 0;

		if(!open)
		{
			canvas.enabled = false;
			QuitGame.canQuit = true;
			WorldControl.currentView = lastGameView;
		}
		else
		{
			isOpen = true;
		}
	}

	private void OnApplicationQuit()
	{
		// Close never ran in this case, so the changes would otherwise be lost.
		if (isOpen) //if the game closes while we are still in the sttings then save
			SaveSystem.Save();
	}

	/// <summary>
	/// Slider and toggle callbacks forward to the Set methods so the UI, the save data and the
	/// mixer stay in step.
	/// </summary>
	public void OnMasterVolChange(float value)
	{
		SetMasterVol(value);
	}

	public void OnMasterMuteChange(bool mute)
	{
		SetMasterMute(mute);
	}

	public void OnMusicVolChange(float value)
	{
		SetMusicVol(value);
	}

	public void OnMusicMuteChange(bool mute)
	{
		SetMusicMute(mute);
	}

	public void OnSFXVolChange(float value)
	{
		SetSFXVol(value);
	}

	public void OnSFXMuteChange(bool mute)
	{
		SetSFXMute(mute);
	}

	public void ChangeNodeColour()
	{
		// Advances GlobalColour to its next choice, then refreshes the swatch and fires the change
		// event.
		GlobalColour.NextDefaultNodeColour();
		SetNodeColour();
	}

	public void ChangeSecurityColour()
	{
		GlobalColour.NextSecurityNodeColour();
		SetSecurityColour();
	}

	public void ChangeVirusColour()
	{
		GlobalColour.NextVirusColour();
		SetVirusColour();
	}

	public void ChangeSearchColour()
	{
		GlobalColour.NextSearchColour();
		SetSearchColour();
	}

	public void ChangeScannerColour()
	{
		GlobalColour.NextScannerColour();
		SetScannerColour();
	}

	public void ChangeGoodColour()
	{
		GlobalColour.NextGoodColour();
		SetGoodColour();
	}

	public void ChangeBadColour()
	{
		GlobalColour.NextBadColour();
		SetBadColour();
	}

	public void SetMasterVol(float value)
	{
		masterVolSlider.value = value;

		// The int cast truncates, so 75.6 shows as "75%" but is stored as 0.756.
		masterVolText.text = $"{((int)value)}%";

		value /= 100;

		SaveSystem.Data.masterVol = value;
		// When muted, the new level is only stored, and unmuting later applies it.
		if (!SaveSystem.Data.masterMute) //if we aren't muted then set the mixer volume
			SetMixerVolume("masterVol", value);
	}

	public void SetMasterMute(bool mute)
	{
		masterVolMute.isOn = mute;
		SaveSystem.Data.masterMute = mute;
		// Unmuting reapplies the stored volume. Muting sends 0 through the volume curve.
		SetMixerVolume("masterVol", mute ? 0 : SaveSystem.Data.masterVol);
	}

	public void SetMusicVol(float value)
	{
		musicVolSlider.value = value;

		musicVolText.text = $"{((int)value)}%";

		value /= 100;

		SaveSystem.Data.musicVol = value;
		if (!SaveSystem.Data.musicMute) //if we aren't muted then set the mixer volume
			SetMixerVolume("musicVol", value);
	}

	public void SetMusicMute(bool mute)
	{
		musicVolMute.isOn = mute;
		SaveSystem.Data.musicMute = mute;
		SetMixerVolume("musicVol", mute ? 0 : SaveSystem.Data.musicVol);
	}

	public void SetSFXVol(float value)
	{
		sfxVolSlider.value = value;

		sfxVolText.text = $"{((int)value)}%";

		value /= 100;

		SaveSystem.Data.sfxVol = value;
		if (!SaveSystem.Data.sfxMute) //if we aren't muted then set the mixer volume
			SetMixerVolume("sfxVol", value);
	}

	public void SetSFXMute(bool mute)
	{
		sfxVolMute.isOn = mute;
		SaveSystem.Data.sfxMute = mute;
		SetMixerVolume("sfxVol", mute ? 0 : SaveSystem.Data.sfxVol);
	}

	//uses the mixer vol curve to set it to the correct volume
	public void SetMixerVolume(string name, float value)
	{
		// Mathf.Lerp clamps the curve output to 0 to 1. A curve value of 0.5 gives -40 dB. The
		// name must match an exposed mixer parameter.
		mixer.SetFloat(name, Mathf.Lerp(-80, 0, volumeCurve.Evaluate(value)));
	}

	public void SetNodeColour()
	{
		defaultNodeColour.color = GlobalColour.defualtNode;
		if(lastGameView == GameView.Game) //so it doesn't change the colour on hub
			OnNodeColourChange.Invoke();
	}

	public void SetSecurityColour()
	{
		securityNodeColour.color = GlobalColour.securityNode;
		if (lastGameView == GameView.Game) //so it doesn't change the colour on hub
			OnSecurityColourChange.Invoke();
	}

	public void SetVirusColour()
	{
		// The virus and search colours have no change events.
		virusWaveColour.color = GlobalColour.virus;
	}

	public void SetSearchColour()
	{
		searchWaveColour.color = GlobalColour.search;
	}

	public void SetScannerColour()
	{
		scannerColour.color = GlobalColour.scanner;
		if (lastGameView == GameView.Game) //so it doesn't change the colour on hub
			OnScannerColourChange.Invoke();
	}

	public void SetGoodColour()
	{
		goodColour.color = GlobalColour.good;
		if (lastGameView == GameView.Game) //so it doesn't change the colour on hub
			OnGoodColourChange.Invoke();
	}

	public void SetBadColour()
	{
		badColour.color = GlobalColour.bad;
		if (lastGameView == GameView.Game) //so it doesn't change the colour on hub
			OnBadColourChange.Invoke();
	}
}
