/*
 * Plain data record for one trap, giving its image name, an effect ID and type, float timing
 * values, durability and depth.
 */
namespace PublicXml
{
    public class trap
    {
        public string imgname;
        public int EffectId;
        public float IntervalTime;
        public int durable;
        public float KeepTime;
        public int EffectType;
        public int depth;
    }
}
