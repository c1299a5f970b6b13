/*
 * Plain data record for one armor entry, holding only public fields.
 */
namespace PublicXml
{
    public class Armor
    {
        public int armorid;
        public string picture;
        public int Defence;
        public int FullDefence;
    }
}
