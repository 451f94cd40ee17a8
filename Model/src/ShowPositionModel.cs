namespace Model
{
    /// <summary>
    /// 用于显示持仓信息
    /// </summary>
    public class ShowPositionModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 合约Id
        /// </summary>
        public string InstId { get; set; }
        /// <summary>
        /// 方向
        /// </summary>
        public char DC;
        /// <summary>
        /// 昨持仓
        /// </summary>
        public int volumeYd;
        /// <summary>
        /// 今持仓
        /// </summary>
        public int volumeTd;
        /// <summary>
        /// 多开
        /// </summary>
        public int volumeOpening;
        /// <summary>
        /// 多平
        /// </summary>
        public int volumeClosing;
        /// <summary>
        /// 持仓均价
        /// </summary>
        public double avgPrice;
        /// <summary>
        /// 现价
        /// </summary>
        public double Price;
        /// <summary>
        /// 持仓盈亏
        /// </summary>
        public double profitPosition;
    }

}
