/*
 * Serializable record of player settings. SettingsUI reads its volume and mute fields through
 * SaveSystem.Data and writes them back.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class SaveData
{
	public bool doneTutorial;
	public bool masterMute;
	public bool musicMute;
	public bool sfxMute;
	public string username = "";
	/// <summary>
	/// Volumes are fractions from 0 to 1. SettingsUI multiplies them by 100 for its sliders and
	/// divides again when storing.
	/// </summary>
	public float masterVol = 1;
	public float musicVol = 1;
	public float sfxVol = 1;
	public int defaultNodeColour = 4;
	public int securityNodeColour = 3;
	public int virusColour = 4;
	public int searchColour = 4;
	public int scannerColour;
	public int badColour;
	public int goodColour = 3;
	public int neutralColour = 7;
	public float screenShake = 1;
}
