/*
 * A net; OnGotFish, reached by name, has GameController move the caught fish into fishConteiner.
 */
using UnityEngine;

public class Sachok : MonoBehaviour
{
	public Animator anim;
	public Transform fishConteiner;

	// Use this for initialization
	void Start ()
	{
		
	}

	private void OnGotFish(){
		GameController.instance.OnGotFishOnAnimation();
	}
}
