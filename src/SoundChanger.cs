/*
 * Each OnChange message selects the next clip and wraps around: with 3 clips, the order is 1, 2,
 * 0, 1.
 */
using UnityEngine;

public class SoundChanger : MonoBehaviour
{
	public AudioClip[] clips;
	int curClipIndex;

	private void OnChange(){
		curClipIndex++;
		GetComponent<AudioSource>().clip = clips[curClipIndex % clips.Length];
	}

	void Update ()
	{
		
	}
}
