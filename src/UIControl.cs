/*
 * Drives an on-screen joystick. Start records the static instance and finds the child knob named
 * "ControlObj". ShowControl moves that knob toward a position, keeping it within ControlR of this
 * object's center, and turns ARROW to point the same way. ResetControl puts the knob back at the
 * center, and IsReset checks whether it is there. When hide is set, the base sprite shows only
 * between ShowControl and ResetControl, and the knob switches between its "Attack" and "cross"
 * sprites.
 */
using UnityEngine;
public class UIControl : MonoBehaviour {
	protected static UIControl mInstance;
	public GameObject mObj;
	public GameObject ARROW;
	public bool hide;
	
	public float ControlR=140;

  /// <summary>
  /// Returns null until Start has run.
  /// </summary>
  public static UIControl  GetInstance() 
  {
   return UIControl.mInstance;
  }
	// Use this for initialization
	void Start () {
		mInstance=this;
		foreach(Transform mTransform in gameObject.GetComponentsInChildren<Transform>()){
			if(mTransform.name=="ControlObj"){
				mObj=mTransform.gameObject;
			}
		}
		
		
		if(hide){
			mObj.transform.localScale=Vector3.one*1.8f;
			mObj.gameObject.GetComponent<UISprite>().spriteName="Attack";
		}
	}
	
	public void ShowControl(Vector3 pos){
		if(hide){
			gameObject.GetComponent<UISprite>().enabled=true;
			mObj.transform.localScale=Vector3.one;
			mObj.gameObject.GetComponent<UISprite>().spriteName="cross";
			if(ARROW!=null)
			{
				NGUITools.SetActive(ARROW, true);
			}
		}
		// pos must be in the same local space as this object.
		Vector3 nowPos=pos-gameObject.transform.localPosition;
		Vector3 vect2=new Vector3(1,0,0);
		float length=getXYlength(nowPos.x,nowPos.y);
		float angle=getRotateAngle(vect2.x,vect2.y,nowPos.x,nowPos.y);
		
		// For example, an offset of (300,400) has length 500, which is at least 140, so the knob
		// is placed at (84,112) on the circle's edge.
		if(length>=ControlR){
			float y=Mathf.Sin(angle*Mathf.Deg2Rad)*ControlR;
			float x=Mathf.Cos(angle*Mathf.Deg2Rad)*ControlR;
			mObj.transform.localPosition= new Vector3(x,y,0);
		}else{
			mObj.transform.localPosition=nowPos;
		}
		if(ARROW!=null){
			ARROW.transform.localEulerAngles=new Vector3(0,0,angle);
		}
	}
	
	public bool IsReset(){
		if(mObj.transform.localPosition==Vector3.zero){
			return true;
		}
		return false;
	}
	
	public void ResetControl(){
		if(hide){
			gameObject.GetComponent<UISprite>().enabled=false;
			mObj.transform.localScale=Vector3.one*1.8f;
			mObj.gameObject.GetComponent<UISprite>().spriteName="Attack";
			if(ARROW!=null){
				NGUITools.SetActive(ARROW, false);
			}
		}
		mObj.transform.localPosition=Vector3.zero;
		if(ARROW!=null){
			NGUITools.SetActive(ARROW, false);
		}
	}
	
	//计算向量的长度 Calculate the xy length of the vector	
	private float getXYlength(float x,float y){  
		float hpyLength=Mathf.Sqrt(x*x+y*y);  
		return hpyLength;
	}	
	
	// Calculating the Angle between two vectors
	
	private float getRotateAngle(float x1 ,float y1 ,float x2 ,float y2){  
		// Gives the signed angle from the first vector to the second, from -180 to 180 degrees;
		// with (1,0) as the first vector this is the offset's own direction.
		float cross = x1*y2 - x2*y1;  
		float dot = x1*x2 + y1*y2;  
		float angle = Mathf.Atan2(cross,dot)*Mathf.Rad2Deg;
		return angle;
		
	}
}
