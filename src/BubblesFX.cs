/*
 * For fxGenerateTime seconds after StartFX, spawns a row of bubbles from leftSide to rightSide
 * near y -6 every 0.1 s, each jittered and randomly scaled.
 */
using System.Collections;

using UnityEngine;

public class BubblesFX : MonoBehaviour
{
	public GameObject bubblePrefab;

	public Transform leftSide;
	public Transform rightSide;

	public float fxGenerateTime = 4;

	// Use this for initialization
	void Start ()
	{

	}

	public void StartFX(){
		StartCoroutine("StartCreatingBulbs");
	}

	IEnumerator StartCreatingBulbs(){
		print("StartCreatingBulbs");
		float startTime = Time.time;
		// The row has about 20 slots: with sides at -5 and 5, step is 0.5 and each bubble lands
		// within 0.25 of its slot.
		float step = (rightSide.position.x - leftSide.position.x) / 20;
		while(Time.time - startTime < fxGenerateTime){
			for(float i=leftSide.position.x; i<rightSide.position.x; i+=step){
				GameObject bubble = Instantiate(bubblePrefab, new Vector3(i + (Random.Range(-step * 0.5f, step * 0.5f)), -6 + (Random.Range(-step * 0.5f, step * 0.5f)), 0), Quaternion.identity) as GameObject;
				bubble.transform.localScale = bubble.transform.localScale * Random.Range(0.5f, 1);
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
