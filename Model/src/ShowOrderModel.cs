using System;

namespace Model
{
    /// <summary>
    /// 用于显示委托信息模型
    /// </summary>
    public class ShowOrderModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId{get;set;}
        /// <summary>
        /// 合约Id
        /// </summary>
        public string InstId{get;set;}
        /// <summary>
        /// 下单代码
        /// </summary>
        public string OrderRef{get;set;}
        /// <summary>
        /// 扩展Id
        /// </summary>
        public string RefId { get; set; } 
        /// <summary>
        /// 报单编号
        /// </summary>
        public string OrderSysId{get;set;}
        /// <summary>
        /// 方向
        /// </summary>
        public char DC{get;set;}
        /// <summary>
        /// 开平
        /// </summary>
        public char KP{get;set;}
        /// <summary>
        /// 委托总量
        /// </summary>
        public int TotalVolume{get;set;}
        /// <summary>
        /// 成交总量
        /// </summary>
        public int TradedVolume{get;set;}
        /// <summary>
        /// 委托价格
        /// </summary>
        public double LimitPrice{get;set;}
        /// <summary>
        /// 成交均价
        /// </summary>
        public double TradedPrice{get;set;}
        /// <summary>
        /// 委托状态
        /// </summary>
        public char Status { get; set; }
        /// <summary>
        /// 委托进入的时间
        /// </summary>
        public long InsertTime { get; set; } 
    }
    /// <summary>
    /// 用于显示行情合约
    /// </summary>
    public class MdInstModel
    {
        /// <summary>
        /// 合约编号
        /// </summary>
        public string InstId { get; set; }
        /// <summary>
        /// 合约名称
        /// </summary>
        public string InstName { get; set; }
        /// <summary>
        /// 最新价格
        /// </summary>
        public double LastPrice { get; set; }
        /// <summary>
        /// 最新的行情时间
        /// </summary>
        public string UpdateTime { get; set; }
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool bShow { get; set; }
    }
}
