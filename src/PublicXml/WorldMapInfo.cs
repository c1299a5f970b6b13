/*
 * Plain data record for one world map entry, with three IDs and two names.
 */
namespace PublicXml
{
    public class WorldMapInfo
    {
        public int AreaID;
        public int copyID;
        public int GatesID;
        public string e_Name;
        public string c_Name;
        
    }
}
