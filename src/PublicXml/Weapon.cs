/*
 * Plain data record for one weapon entry, with no behavior. It holds two picture names and a
 * picture count, integer size and type fields, and float fields for distances, speed, frequency
 * and movement speed.
 */
namespace PublicXml
{
    public class Weapon
    {
        public int weaponid;
        public string picture;
        public string picture0;
        public int pictureNum;
        public int width;
        public int Height;
        public int weaponType;
        public float domain;
        public float distance;
        public float Attackdistance;
        public float speed;
        public int num;
        public int durable;
        public float frequency;
        public int power;
        public int sunder;
        public int ownsound;
        public int sonsound;
        public float movespeed;
    }
}
