/*
 * Holds the data of one placeable piece: a type, a depth, a sprite name, an angle and a name. The
 * constructor sets them once and only the getters read them. CloneItem reads the sprite name to
 * draw the piece, and toString logs three of the fields.
 */
using UnityEngine;

public class CloneBody : MonoBehaviour {

    private int type;
    private int depth;
    private string img_name;
    private float angle;
    private string name;

    public CloneBody(int type, int depth, string img_name, float angle,string name)
    {
        this.type = type;
        this.depth = depth;
        this.img_name = img_name;
        this.angle = angle;
        this.name = name;
    }

    public int getType()
    {
        return type;
    }

    public int getDepth()
    {
        return depth;
    }

    public string getImgName()
    {
        return img_name;
    }

    public float getAngle() {
        return angle;
    }

    public string getName()
    {
        return name;
    }

    public void toString() 
    {
        Debug.Log("type == "+ type +"  depth == "+depth +" img_name == "+img_name);
    }

}
