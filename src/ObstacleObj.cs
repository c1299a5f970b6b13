/// <summary>
/// An obstacle's box on the map: centre x, y, width l and height h.
/// </summary>
public class ObstacleObj
{
    public float x;
    public float y;
    public float l;
    public float h;
}
