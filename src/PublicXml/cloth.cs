namespace PublicXml
{
    /// <summary>
    /// Costume record: price given as currency type plus amount, bonus as effect type plus value.
    /// </summary>
    public class cloth
    {
        public int id;//服装id
        public string name;//服装名称        
        public int type;//服装类型
        public int label;
        public int layer;//层
        public string describe;
        public int currencytype;//货币类型
        public int currencynum;//货币额
        public int effecttype;//增幅类型
        public int effectnum;//增幅值
        public string picname;//图片名称
        public string iconname;
    }
}
