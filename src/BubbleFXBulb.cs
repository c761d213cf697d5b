/*
 * Makes a bubble sway by adding a sine-shaped x velocity each frame, and destroys it once it rises
 * past y 6.5.
 */
using UnityEngine;

public class BubbleFXBulb : MonoBehaviour
{
	private Transform tr;

	void Start ()
	{
		tr = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{ 
		GetComponent<Rigidbody2D>().velocity += Vector2.right * Mathf.Sin(Time.time * 10) * 0.1f;
		if(tr.position.y > 6.5f){
			Destroy(gameObject);
		}
	}
}
