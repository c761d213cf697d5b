/*
 * Sets the attached UI Text on Start to the langs entry whose language matches the device's system
 * language, or to the first entry if none match.
 */
using UnityEngine;
using UnityEngine.UI;

public class LangTextUI : MonoBehaviour {

	private Text nameTF;

	public LangTextUIPrefs[] langs;

	private int langIndex;

	// Use this for initialization
	void Awake () {
		nameTF = GetComponent<Text>();
	}
	
	void Start () {
		// The first entry is the default, so langs needs at least one entry. If several entries
		// match, the last one wins.
		nameTF.text = langs[0].text;

		foreach(LangTextUIPrefs _prefs in langs)
		{
			if(Application.systemLanguage ==  _prefs.lang)
			{
				nameTF.text =  _prefs.text;
			}
		}
	}
}

[System.Serializable]
public class LangTextUIPrefs
{
	public SystemLanguage lang;
	public string text;
}
