/// <summary>
/// One cell of the path finder's grid; Block_ID is "x_y".
/// </summary>
public class BlockRoute
{
    public int x;
    public int y;
    public string Block_ID;
    public bool isObstacle;
    public bool isWalk;
    public BlockRoute parent;
}
