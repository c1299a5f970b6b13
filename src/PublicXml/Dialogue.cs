/*
 * Plain data record for one line of dialogue, with three integer IDs and its text.
 */
namespace PublicXml
{
    public class Dialogue
    {
        public int DialogID;
        public int TaskID;
        public int RoleID;
        public string Dialog;
    }
}
