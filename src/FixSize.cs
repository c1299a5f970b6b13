using UnityEngine;

public class FixSize : MonoBehaviour
{

	public UISprite sprite;
	public UISlider sll;
	public UISlider slw;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// The slider value 0..1 maps the width to 300..600 and the height to 200..400.
		if (sprite != null && sll != null && slw != null)
		{
			sprite.width = 300 + (int)(300 * sll.value);
			sprite.height = 200 + (int)(200 * slw.value);
		}
	}
}
