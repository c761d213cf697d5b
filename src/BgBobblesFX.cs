/*
 * Moves a particle emitter with the pointer while the mouse button is held, emitting from press to
 * release; it does nothing while Fish.isFishPressed is set, so tapping a fish makes no background
 * bubbles.
 */
using UnityEngine;

public class BgBobblesFX : MonoBehaviour
{
	public ParticleEmitter bubblesFX;
	private float camDist;
	private bool isPressed;
	// Use this for initialization
	void Start ()
	{
		// Keeps the emitter's depth, so ScreenToWorldPoint lands on its plane.
		camDist = Vector3.Distance(Camera.main.transform.position, transform.position);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Fish.isFishPressed){
			return;
		}
		if(Input.GetMouseButtonDown(0)){
			bubblesFX.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camDist));
			bubblesFX.emit = true;
			isPressed = true;
		}else if(Input.GetMouseButtonUp(0)){
			bubblesFX.emit = false;
			isPressed = false;
		}
		if(isPressed){
			bubblesFX.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camDist));
		}
	}
}
