namespace Model
{
    /// <summary>
    /// 用于显示成交信息模型
    /// </summary>
    public class ShowTraded
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set;}
        /// <summary>
        /// 合约Id
        /// </summary>
        public string InstId;
        /// <summary>
        /// 成交编号
        /// </summary>
        public string TradeID;
        /// <summary>
        /// 报单编号
        /// </summary>
        public string OrderSysId;
        /// <summary>
        /// 方向
        /// </summary>
        public char DC;
        /// <summary>
        /// 开平
        /// </summary>
        public char KP;
        /// <summary>
        /// 委托总量
        /// </summary>
        public int Vol;
        /// <summary>
        /// 成交均价
        /// </summary>
        public double Price;
        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public int UpdateTick;
        /// <summary>
        /// 已平仓
        /// </summary>
        public int Closed;
        
    }
    /// <summary>
    /// This is a struct, so every assignment, list read or argument pass copies all the fields.
    /// Changing a copy taken from a collection leaves the stored element as it was; write the
    /// changed copy back. It has the same fields as ShowTraded except UserId. It uses public fields
    /// rather than properties, so property-based data binding will not see them.
    /// </summary>
    public struct ShowTradedModel
    {
        /// <summary>
        /// 合约Id
        /// </summary>
        public string InstId;
        /// <summary>
        /// 成交编号
        /// </summary>
        public string TradeID;
        /// <summary>
        /// 报单编号
        /// </summary>
        public string OrderSysId;
        /// <summary>
        /// 方向
        /// </summary>
        public char DC;
        /// <summary>
        /// 开平
        /// </summary>
        public char KP;
        /// <summary>
        /// 委托总量
        /// </summary>
        public int Vol;
        /// <summary>
        /// 成交均价
        /// </summary>
        public double Price;
        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public int UpdateTick;
        /// <summary>
        /// 已平仓
        /// </summary>
        public int Closed;
    }
}
