/*
 * Each frame shifts a sprite's local position so that its box stays inside a view area centred on
 * tagert; the box reaches 34 units either side of its parent horizontally and 58 vertically. The
 * area's half-extent is the screen size divided by widthPX, times half the orthographic size.
 * Crossing an edge moves the sprite inward by the overshoot on that axis; when no edge is crossed
 * the sprite returns to (34, 58).
 */
using UnityEngine;

public class FixShow : MonoBehaviour
{

	public GameObject tagert;
	public UISprite sprite;
	public Camera cma;
	// Use this for initialization
	void Start()
	{
		sprite = GetComponent<UISprite>();
	}

	// Update is called once per frame
	void Update()
	{
		if (sprite != null && sprite.enabled == true && cma != null && tagert != null)
		{
			// Screen height 1080 gives 1.5, and heights below 720 keep 1. With parent x at 500, w1
			// is 534, so a w2 of 480 sets the sprite's x to -54.
			float widthPX = 1;
			float cameraOrthographicSize = cma.orthographicSize;
			if (Screen.height >= 720)
			{
				widthPX = Screen.height / 720f;
			}
			float w1 = sprite.transform.parent.localPosition.x + 34;
			float w2 = tagert.transform.localPosition.x + Screen.width / widthPX * cameraOrthographicSize / 2;
			if (w1 >= w2)
			{
				sprite.transform.localPosition = new Vector3(w2 - w1, sprite.transform.localPosition.y, 0);
			}
			float w3 = sprite.transform.parent.localPosition.x - 34;
			float w4 = tagert.transform.localPosition.x - Screen.width / widthPX * cameraOrthographicSize / 2;
			if (w3 <= w4)
			{
				sprite.transform.localPosition = new Vector3(w4 - w3, sprite.transform.localPosition.y, 0);
			}
			float h1 = sprite.transform.parent.localPosition.y + 58;
			float h2 = tagert.transform.localPosition.y + Screen.height / widthPX * cameraOrthographicSize / 2;
			if (h1 >= h2)
			{
				sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x, h2 - h1, 0);
			}
			float h3 = sprite.transform.parent.localPosition.y - 58;
			float h4 = tagert.transform.localPosition.y - Screen.height / widthPX * cameraOrthographicSize / 2;
			if (h3 <= h4)
			{
				sprite.transform.localPosition = new Vector3(sprite.transform.localPosition.x, h4 - h3, 0);
			}
			if (w1 < w2 && w3 > w4 && h1 < h2 && h3 > h4)
			{
				sprite.transform.localPosition = new Vector3(34, 58, 0);
			}
		}
	}
}
