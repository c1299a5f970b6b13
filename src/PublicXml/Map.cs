/*
 * Plain data records that describe a map. Map holds an ID, a name, start coordinates and three
 * lists of placed pieces. Ground, Wall and Matter each describe one piece by its picture,
 * position, rotation, size, picture type, shadow and depth. None of these types has any behavior.
 */
using System.Collections.Generic;

namespace PublicXml
{
    public class Map
    {
        public int MapID;
        public string MapName;
        /// <summary>
        /// The start coordinates default to 0 when no value is assigned.
        /// </summary>
        public float StartX = 0;
        public float StartY = 0;
        /// <summary>
        /// The lists are created along with the object, so a new Map with no pieces has empty lists
        /// rather than null.
        /// </summary>
        public List<Ground> ListGround = new List<Ground>();
        public List<Wall> ListWall = new List<Wall>();
        public List<Matter> ListMatter = new List<Matter>();
    }
    public class Ground
    {
        public string picture;
        public float position_X = 0;
        public float position_Y = 0;
        public float rotate = 0;
        public float lenth = 0;
        public float weight = 0;
        public float height = 0;
        public int pictureType = 0;
        public int shadow = 0;
        public int depth = 0;
    }

    public class Wall
    {
        public string picture;
        public float position_X = 0;
        public float position_Y = 0;
        public float rotate=0;
        public float lenth = 0;
        public float weight=0;
        public float height=0;
        public int pictureType=0;
        /// <summary>
        /// wallType is the only field Wall has beyond Ground's fields; Matter adds matterType in
        /// its place.
        /// </summary>
        public int wallType=0;
        public int shadow=0;
        public int depth=0;
    }

    public class Matter
    {
        public string picture;
        public float position_X = 0;
        public float position_Y = 0;
        public float rotate = 0;
        public float lenth = 0;
        public float weight = 0;
        public float height = 0;
        public int pictureType = 0;
        public int matterType = 0;
        public int shadow = 0;
        public int depth = 0;
    }
}
