namespace PublicXml
{
    /// <summary>
    /// Shop item record; cost_type, number and Picture follow the Chinese notes.
    /// </summary>
    public class Commodity
    {
        public int id;//物品id
        public string name;//物品名称        
        public int cost_type;//物品类型
        public int number;//个数
        public string Picture;//图片名称
        public string describe;
    }
}
