/*
 * Plays a frame animation on a UISprite by setting its sprite name to SpriteName followed by
 * Count. After Init sets play, it shows one frame every timeEach seconds. Each time Count reaches
 * Num, XH counts down one loop. Count restarts at 0 until XH reaches 0, and then the GameObject is
 * destroyed.
 */
using UnityEngine;
using LitJson;
public class RolePlayer : MonoBehaviour {

    protected float timeEach = 0.1f;
    protected float timeStart;
    protected float timeNow;
    public UISprite sprite;
    public int Count;
    public string SpriteName;
    public int Num;
    public int XH;
    protected bool play;
	void Start () {
	
	}
	

	void Update () {
        if (sprite != null)
        {
            if (play)
            {
                timeNow = Time.time;
                if (timeNow - timeStart >= timeEach)
                {
                    timeStart = Time.time;
                    PlayRoleAction();
                }
            }
        }
	}

    void PlayRoleAction()
    {
        sprite.spriteName = SpriteName + Count.ToString();
        sprite.MakePixelPerfect();
        Count++;
        // Example: Count 0, Num 4, XH 2 shows frames 0 to 3 twice and then destroys the object.
        // With XH below 1, Count keeps rising and the object is never destroyed.
        if (XH >= 1 && Count == Num)
        {
            XH--;
            if (XH <= 0)
            {
                XH = 0;
                play = false;
                Destroy(this.gameObject);
            }
            else
            {
                Count = 0;
            }

        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        play = true;
    }
}
