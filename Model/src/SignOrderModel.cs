namespace Model
{
    /// <summary>
    /// 提供策略下委托的信号模型
    /// </summary>
    public class SignOrderModel
    {
        /// <summary>
        /// 下单号
        /// </summary>
        public string OrderId { get; set; }
        /// <summary>
        /// 策略号
        /// </summary>
        public long StrategyId { get; set; }
        /// <summary>
        /// 策略名
        /// </summary>
        public string StrategyName { get; set; }
        /// <summary>
        /// 子策略
        /// </summary>
        public string ChildName { get; set; }
        /// <summary>
        /// 下单时间
        /// </summary>
        public long Time { get; set; }
        /// <summary>
        /// 合约代码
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
        /// 委托量
        /// </summary>
        public int Volume { get; set; }
        /// <summary>
        /// 委托来源
        /// </summary>
        public string OrderFrom { get; set; }
       
    }
}
