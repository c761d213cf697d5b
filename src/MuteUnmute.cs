/*
 * Drives a mute button from the stored mute setting, where 1 means muted: when muted it shows the
 * unmute sprite and the stop animation, and when unmuted it dances. Start also applies the setting
 * to SoundsController; OnEnable only refreshes the look.
 */
using UnityEngine;

public class MuteUnmute : MonoBehaviour
{
	public Sprite mute;
	public Sprite unmute;
	public SpriteRenderer muteBtn;
	public Animator animator;
	// Use this for initialization
	void Start ()
	{
		
		if(PlayerPrefs.HasKey("mute")){
			muteBtn.sprite = PlayerPrefs.GetInt("mute") == 1 ? unmute : mute;
			SoundsController.instance.Mute(PlayerPrefs.GetInt("mute") == 1 ? true : false);
			if(PlayerPrefs.GetInt("mute") == 0){
				animator.Play("DanceBtn");
			}else{
				animator.Play("stop");
			}
		}
	}
	
	private void OnMuteUnmute ()
	{
		// With no stored key, the else branch runs, so the first toggle mutes.
		if(PlayerPrefs.HasKey("mute") && PlayerPrefs.GetInt("mute") == 1){
			PlayerPrefs.SetInt("mute", 0);
			muteBtn.sprite = mute;
			SoundsController.instance.Mute(false);
			animator.Play("DanceBtn");
		}else{
			PlayerPrefs.SetInt("mute", 1);
			muteBtn.sprite = unmute;
			SoundsController.instance.Mute(true);
			animator.Play("stop");
		}
	}

	void OnEnable(){
		if(PlayerPrefs.HasKey("mute")){
			muteBtn.sprite = PlayerPrefs.GetInt("mute") == 1 ? unmute : mute;
			if(PlayerPrefs.GetInt("mute") == 0){
				animator.Play("DanceBtn");
			}else{
				animator.Play("stop");
			}
		}
	}
}
