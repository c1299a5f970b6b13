/*
 * Plain data record for one task entry. It holds integer ID and reward fields and string text
 * fields, and has no behavior of its own.
 */
namespace PublicXml
{
    public class Task
    {
        public int TaskID;
        public string name;        
        public int PreTaskID;
        public int TypeID;
        public int NpcContactID;
        public string NpcEffect;
        public string NpcHandle;
        public int CopyID;
        public string Describe;
        public int RewardType;
        public int RewardNum;        
    }
}
