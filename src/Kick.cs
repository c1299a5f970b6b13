/*
 * Moves a thrown item in a straight line and turns it into a weapon pickup where it lands.
 * KcikOnTheWall rotates the parent to the aim angle and sets shot0. While shot0 holds, Update
 * moves the parent along its rotated x axis until it has gone 200 units or its trigger touches an
 * object whose name contains "Wall". KcikOnTheWall2 then clones SceneManage.m_Weapon at the
 * current position, gives it this item's picture, size and prop data, and destroys the flying
 * parent. Clearing shot0 ensures the landing happens once.
 */
using UnityEngine;
public class Kick : MonoBehaviour
{
    private Vector3 start0;
    private bool shot0 = false;
    private Vector3 ponint;
    private BoxCollider box;
    private UISprite sprite;
    private Vector3 size0;
    public int modelID = 0;
    public int value = 0;
    public string picture;

    void Update()
    { 
      if (shot0)
      { 
          // Translate uses the parent's own space, so it moves along the aimed direction by about
          // 0.0278 units per frame, regardless of frame time.
          transform.parent.Translate(Vector3.right * 10 * 0.002777778f);
          if ((transform.parent.localPosition - start0).magnitude >= 200)
          {
              // The parent is destroyed only at frame end, so clearing shot0 afterwards still
              // runs.
              KcikOnTheWall2();
              shot0 = false;
          } 
      }
    }

    void OnTriggerEnter(Collider other)
    {
        // Hits before launch or after landing are ignored because shot0 is false then.
        if (other.gameObject.name.Contains("Wall")&&shot0)
        {
            shot0 = false;
            KcikOnTheWall2();
        }
    }
    
    /// <summary>
    /// Aims along the XY vector from obj to obj1, measured from the +x axis.
    /// </summary>
    public void KcikOnTheWall(GameObject obj,GameObject obj1,Vector3 size)
    {  
        Vector3 point = obj1.transform.localPosition - obj.transform.localPosition;
        Vector3 point2 = new Vector3(1, 0, 0);
        float Z = getRotateAngle(point2.x, point2.y, point.x, point.y);
        KcikOnTheWall(Z, size);
    }

    /// <summary>
    /// Signed angle in degrees, in -180..180, from the 2D cross and dot products. From (1,0) to
    /// (0,1): cross 1, dot 0, so 90; to (0,-1) it is -90.
    /// </summary>
    private float getRotateAngle(float x1, float y1, float x2, float y2)
    {
      float cross = x1 * y2 - x2 * y1;
      float dot = x1 * x2 + y1 * y2;

      return Mathf.Atan2(cross, dot) * 180.0f / 3.141592653589793238f;
    }
    
    public void KcikOnTheWall(float z,Vector3 size)
    { 
        transform.parent.localEulerAngles = new Vector3(0, 0, z);
        size0 = size;
        Transform[] tans = transform.GetComponentsInChildren<Transform>();
        foreach (Transform tx in tans)
        {
            if (tx.name == "Box")
            {
                box = tx.gameObject.GetComponent<BoxCollider>();
            }
            else if (tx.name == "Sprite")
            {
                sprite = tx.gameObject.GetComponent<UISprite>();
            }
        }
        // Launch point, used by Update for the 200-unit range.
        start0 = transform.parent.localPosition;
        shot0 = true;
    }

    private void KcikOnTheWall2()
    {
        GameObject obj1 = null;
        SceneManage sce = transform.GetComponentInParent<SceneManage>();
        // Needs a SceneManage above this object; its m_Weapon is the template to clone.
        obj1 = sce.m_Weapon;
        GameObject obj = (GameObject)GameObject.Instantiate(obj1);
        obj.SetActive(true);
        obj.transform.parent = obj1.transform.parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.transform.position = transform.position;
        // Places the clone at this object's world spot, then zeroes its local z.
        obj.transform.transform.localPosition = new Vector3(obj.transform.transform.localPosition.x, obj.transform.transform.localPosition.y, 0);
        obj.transform.transform.localEulerAngles = Vector3.zero;
        BoxCollider box1 = null;
        UISprite sprite1 = null;
        Transform[] tans = obj.transform.GetComponentsInChildren<Transform>();
        foreach (Transform tx in tans)
        {
            if (tx.name == "Box")
            {
                box1 = tx.gameObject.GetComponent<BoxCollider>();
            }
            else if (tx.name == "Sprite")
            {
                sprite1 = tx.gameObject.GetComponent<UISprite>();
            }
        }
        box1.isTrigger = true;
        sprite1.spriteName = picture;
        sprite1.MakePixelPerfect();
        sprite1.transform.localScale = size0;
        sprite1.transform.localEulerAngles = Vector3.zero;
        sprite1.depth = 8;
        // Collider is 80% of the sprite, 100 deep and centred at -50. A 100x60 sprite gets
        // 80x48x100.
        box1.size = new Vector3(sprite1.width * 0.8f, sprite1.height * 0.8f, 100);
        box1.center = new Vector3(0, 0, -50); 
        obj.name = "Weapon";
        SelfWeapon sf = obj.AddComponent<SelfWeapon>();
        prop pp = new prop();
        // The pickup gets a fresh id from PropUtil and this component's value and modelID.
        pp.ID = PropUtil.GetInstance().getPropID();
        pp.vlaue = value;
        pp.modelID = modelID;   
        sf.InitData(pp);
        Destroy(transform.parent.gameObject);
    }

}
