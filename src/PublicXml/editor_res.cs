/*
 * Plain data record for one editor resource, giving its ID, name, image, type, depth and angle.
 */
namespace PublicXml
{
    public class editor_res
    {
        public int ID;
        public string name;
        public string describe;
        public string img_name;
        public int type;
        public int depth;
        public float angle;
    }
}
