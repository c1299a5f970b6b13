/*
 * Plain data record for one NPC, pairing two integer IDs with a name.
 */
namespace PublicXml
{
    public class NPC
    {
        public int MonsterID;
        public int RoleID;
        public string Name;
    }
}
