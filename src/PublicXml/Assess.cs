/*
 * Plain data record for one assessment entry, with only integer fields.
 */
namespace PublicXml
{
    public class Assess
    {        
        public int COPYID;
        public int UNLOCK_CONDITION;
        public int CLEARANCE;
        public int TIME_LIMIT;
        public int COMBO_KILL;     
    }
}
