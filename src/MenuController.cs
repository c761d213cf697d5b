using UnityEngine;

public class MenuController : MonoBehaviour
{
	public Transform bg;
	// Use this for initialization
	void Start ()
	{
		print(Screen.width / 4f * 3 + "/" + Screen.height);
		// Same 4:3-relative width scaling as GuiController; the value is 1 on a 4:3 screen.
		bg.localScale = new Vector3((Screen.width / 4f * 3) / Screen.height, 1, 1);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
