/*
 * Pans the object in fixed steps within a screen-sized box, and tweens it back to the origin.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour {

	// Use this for initialization
	public float speed=5;
	float H;
	float W;
	/// <summary>
	/// Screens wider than 1500 px use two thirds of their size. For example, 1920x1080 gives W 1280
	/// and H 720, so x is held within ±640 and y within ±360.
	/// </summary>
	void Start () {
		if(Screen.width > 1500)
		{	
			H=Screen.height/1.5f;
			W=Screen.width/1.5f;
		}
		else
		{
			H=Screen.height;
			W=Screen.width;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Move(Vector3 pos){
		TweenPosition tweenposition=gameObject.GetComponent<TweenPosition>();
		// Stops a running Back tween from overwriting the manual move.
		tweenposition.enabled=false;
		// Normalizing makes each step exactly speed long, and a zero vector moves nothing.
		Vector3 CurrentPos=pos.normalized;
		gameObject.transform.localPosition+=CurrentPos*speed;

		if(gameObject.transform.localPosition.x>W/2)
		{
			gameObject.transform.localPosition=new Vector3(W/2,gameObject.transform.localPosition.y,gameObject.transform.localPosition.z);
		}

		if(gameObject.transform.localPosition.x < -W/2)
		{
			gameObject.transform.localPosition=new Vector3(-W/2,gameObject.transform.localPosition.y,gameObject.transform.localPosition.z);
		}

		if(gameObject.transform.localPosition.y > H/2)
		{
			gameObject.transform.localPosition=new Vector3(gameObject.transform.localPosition.x,H/2,gameObject.transform.localPosition.z);
		}

		if(gameObject.transform.localPosition.y < -H/2)
		{
			gameObject.transform.localPosition=new Vector3(gameObject.transform.localPosition.x,-H/2,gameObject.transform.localPosition.z);
		}
	}

	public void Back(){
		TweenPosition tweenposition=gameObject.GetComponent<TweenPosition>();
		tweenposition.enabled=true;
		tweenposition.from=gameObject.transform.localPosition;
		tweenposition.to=Vector3.zero;
		// Rewinding before Play restarts the one-second tween from the current position.
		tweenposition.ResetToBeginning();
		tweenposition.duration=1;
		tweenposition.Play();
	}
}
