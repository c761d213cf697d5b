using UnityEngine;

public class SoundsController : MonoBehaviour
{
	public static SoundsController instance;

	public AudioSource click;
	public AudioSource menuBg;
	public AudioSource gotFish;
	public AudioSource duck;
	public AudioSource wrongFish;

	void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// Silences or restores all game sound through the master volume.
	/// </summary>
	public void Mute(bool isMute){
		AudioListener.volume = isMute ? 0 : 1;
	}
}
