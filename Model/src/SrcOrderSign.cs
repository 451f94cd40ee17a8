namespace Model
{
    /// <summary>
    /// 策略撤单信号模型
    /// </summary>
    public class SrcOrderSign
    {
        /// <summary>
        /// 用户号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public long Time { get; set; }
        /// <summary>
        /// 平台号
        /// </summary>
        public string Plat { get; set; }
        /// <summary>
        /// 策略名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 合约号
        /// </summary>
        public string InstrumentID { get; set; }
        /// <summary>
        /// 方向
        /// </summary>
        public int Direction { get; set; }
        /// <summary>
        /// 多空
        /// </summary>
        public int Offset { get; set; }
        /// <summary>
        /// 买卖
        /// </summary>
        public int PriceType { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 下单量
        /// </summary>
        public int Volume { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public int CombHedgeFlag { get; set; }
        
    }
}
