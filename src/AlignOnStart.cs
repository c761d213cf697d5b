/*
 * Sets local x to centerTarget's world x plus offset at start; with isDebug on, selecting the
 * object in the editor repeats this as a preview.
 */
using UnityEngine;

public class AlignOnStart : MonoBehaviour
{
	public Transform centerTarget;
	public float offset;
	public bool isDebug;

	// Use this for initialization
	void Start ()
	{
		transform.localPosition = new Vector3(centerTarget.position.x + offset, transform.localPosition.y, transform.localPosition.z) ; 
	}
	
	void OnDrawGizmosSelected ()
	{
		if(isDebug){
			transform.localPosition = new Vector3(centerTarget.position.x + offset, transform.localPosition.y, transform.localPosition.z) ; 
		}
	}
}
