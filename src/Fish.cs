/*
 * A tappable fish: a press goes to GameController.instance.OnGotFish unless touches are locked,
 * and the static isFishPressed keeps BgBobblesFX idle during the press. GameController sets defPos
 * and calls OnCorrect, OnWrong or MoveOut, which only animate the fish with iTween.
 */
using UnityEngine;
using System.Collections;

public class Fish : MonoBehaviour {

	public static bool isFishPressed = false;
	public FishType type;
	public bool isTouchesLocked;
	public ParticleEmitter bubblesFX;
	private float defScale;
	public Vector3 defPos;

	public enum FishType{
		Type_1,
		Type_2,
		Type_3,
		Type_4,
		Type_5,
		Type_6,
		Type_7,
		Type_8,
	}

	void Start () {
		defScale = transform.localScale.x;
	}

	void Update () {
	}

	public void MoveOut(){
		isTouchesLocked = true;
		iTween.MoveBy(gameObject, iTween.Hash("x", -15, "time", 1, "easetype", iTween.EaseType.easeInSine));
		// Destroys the fish just after the 1 s slide ends.
		Invoke("DestroyMe", 1.01f);

	}

	public void OnCorrect(){
		// Shrinks to 80% over 0.1 s; the second tween starts at 0.11 s and restores defScale.
		iTween.ScaleTo(gameObject, iTween.Hash("x", defScale * 0.8f, "y", defScale * 0.8f, "time", 0.1f, "easetype", iTween.EaseType.easeInOutSine));
		iTween.ScaleTo(gameObject, iTween.Hash("x", defScale, "y", defScale, "time", 0.1f, "easetype", iTween.EaseType.easeInOutSine, "delay", 0.11f));
	}

	public void OnWrong(){
		StartCoroutine("Shaking");
	}

	IEnumerator Shaking(){
		if(bubblesFX != null){
			bubblesFX.emit = true;
		}
		// Shakes 0.25 left, right and left of defPos.x for 0.05 s each, then settles on defPos.x.
		iTween.MoveTo(gameObject, iTween.Hash("x", defPos.x - 0.25f, "time", 0.05f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.MoveTo(gameObject, iTween.Hash("x", defPos.x + 0.25f, "time", 0.05f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.MoveTo(gameObject, iTween.Hash("x", defPos.x - 0.25f, "time", 0.05f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.05f);
		iTween.MoveTo(gameObject, iTween.Hash("x", defPos.x, "time", 0.1f, "easetype", iTween.EaseType.linear));
		if(bubblesFX != null){
			bubblesFX.emit = false;
		}
	}

	private void DestroyMe(){
		Destroy(gameObject);
	}

	private void OnMouseDown() {
		// Set before the lock check, so even the locked target fish holds back background bubbles.
		isFishPressed = true;
		if(isTouchesLocked){
			return;
		}
		GameController.instance.OnGotFish(this);	
	}

	private void OnMouseUp() {
		isFishPressed = false;
		if(isTouchesLocked){
			return;
		}
	}

	// A fish destroyed while held gets no OnMouseUp, so the press ends here.
	private void OnDestroy() {
		// A fish destroyed while held gets no OnMouseUp, so the press ends here.
		isFishPressed = false;
	}


}
