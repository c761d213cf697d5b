/*
 * A sprite button: a press sinks it by 0.1 and release restores it. A full click sends message to
 * messageTarget unless GuiController.isMouseLecked is set, then plays the click sound and
 * animation. A locked button skips all of this until Unfreez clears isLocked.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour
{
	public GameObject messageTarget;
	public string message;
	public static bool isSimpleButtonPressed;
	public bool isLocked;
	public bool includeSender;
	
	private Vector3 prevPos;
	void Update ()
	{

	}

	private void OnMouseUp() {
		// The static pressed flag stays set for 0.03 s after release.
		Invoke("ClearState", 0.03f);
		if(isLocked){
			return;
		}
			transform.localPosition = prevPos;

	}

	private void OnMouseUpAsButton() {
		Invoke("ClearState", 0.03f);
		if(isLocked){
			return;
		}
		transform.localPosition = prevPos;
		if(messageTarget != null && message != string.Empty && !GuiController.isMouseLecked){
			if(!includeSender){
				messageTarget.SendMessage(message);
			}else{
				messageTarget.SendMessage(message, gameObject);
			}
		}
		if(SoundsController.instance){
			SoundsController.instance.click.Play();
		}
		if(GetComponent<Animator>()){
			GetComponent<Animator>().Play("click");
		}
	}

	private void OnMouseDown() {
		isSimpleButtonPressed = true;
		if(isLocked){
			return;
		}
		prevPos = transform.localPosition;
		transform.localPosition -= Vector3.up * 0.1f;
	}

	private void ClearState(){
		isSimpleButtonPressed = false;
	}

	private void Unfreez(){
		print("Unfreez");
		isLocked = false;
	}
}
