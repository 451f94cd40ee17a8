using System.Runtime.InteropServices;

namespace Ctp
{
    /// <summary>
    /// Field order, types and SizeConst must match the native struct exactly, because it is
    /// marshalled by ref from the callback with default sequential layout.
    /// </summary>
    public struct OrderInfo
    {
        /// <summary>
        /// ByValTStr SizeConst includes the terminating null, so InstId holds at most 30
        /// characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string InstId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string ExchangeID;

        //OrderRef
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string OrderRef;

        //BrokerOrderSeq
        private int BrokerOrderSeq;

        //RequestId
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string RefId;

        //OrderSysId
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string OrderSysId;

        //DC
        public char DC;
        //KP
        public char KP;
        //int_TotalVolume
        public int TotalVolume;
        //int_LossVolume
        public int LossVolume;

        /// <summary>
        /// 已成交手数
        /// </summary>
        public int ClosedVolume;

        //MaxProfit
        public int MaxProfit;
        //MaxLoss
        public int MaxLoss;

        /// <summary>
        /// 委托价
        /// </summary>
        public double LimitPrice;
        /// <summary>
        /// 成交均价
        /// </summary>
        public double TradedPrice;

        /// <summary>
        /// 订单状态
        /// </summary>
        public char Status;

        /// <summary>
        /// 委托时间tick
        /// </summary>
        public int InsertTick;
        /// <summary>
        /// 相应的实际交易所返回的时间
        /// </summary>
        public int UpdateTick;

        /// <summary>
        /// 交易类型  杠杆交易EXPRESS ：0  玩家间交易 HIGHFREQ ：1
        /// </summary>
        public int OrderType;
        /// <summary>
        /// 微信用           
        /// </summary> 
        public int RspType;
    }
    /// <summary>
    /// The layout must mirror the native trade record field for field; reordering or retyping any
    /// field shifts every later field.
    /// </summary>
    public struct TradedInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string InstId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string OrderSysId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string TradeID;

        public char DC;
        public char KP;

        /// <summary>
        /// 手数
        /// </summary>
        public int Vol;

        /// <summary>
        /// 价格
        /// </summary>
        public double Price;

        /// <summary>
        /// 成交日期
        /// </summary>
        public int Day;

        /// <summary>
        /// 成交时间
        /// </summary> 
        public int UpdateTick;

        /// <summary>
        /// Closed is an int flag or count as sent by the native side; it is kept as a raw value
        /// here.
        /// </summary>
        public int Closed;

        public int RspType;//微信用ctp层加回滞
    }

    /// <summary>
    /// Values are cast to int and sent to LoginTd, so the numbers 0 and 1 are part of the native
    /// contract.
    /// </summary>
    public enum CTP_ENUM
    {
        上期 = 0,
        融行 = 1
    }

    /// <summary>
    /// The implicit numbering starts at 0 and counts up in declaration order, so inserting a member
    /// renumbers every member that follows it.
    /// </summary>
    public enum TRADE_MSG
    {
        TM_OnRspPositionDetail = 0,
        TM_OnRspQryOrder,
        /// <summary>
        /// client to server 报单
        /// </summary>
        TM_OnOrderInsert,
        /// <summary>
        /// OnRspOrderInsert Err
        /// </summary>
        TM_OnRspOrderInsertErr,
        /// <summary>
        /// 交易所更新订单
        /// </summary>
        TM_OnRtnOrder,
        /// <summary>
        /// 交易所更新订单成交
        /// </summary>
        TM_OnRtnTrade,
        /// <summary>
        /// OnRspOrderAcion
        /// </summary>
        TM_OnRspOrderAction
    }

    /// <summary>
    /// Delivered by ref to PositionCallback. Member order defines the native layout, so fields must
    /// not be reordered.
    /// </summary>
    public struct DCTradingInfo
    {
         /// <summary>
         /// 合约
         /// </summary>
         [MarshalAs(UnmanagedType.ByValTStr, SizeConst =31)]
         public string InstId;
         /// <summary>
         /// 多空
         /// </summary>
         public char DC;
         /// <summary>
         /// 昨仓
         /// </summary>
         public int volumeYd;
        /// <summary>
        /// 今仓
        /// </summary>
         public int volumeTd;
        /// <summary>
        /// 委托开仓量
        /// </summary>
         public int volumeOpening;
        /// <summary>
        /// 委托平仓量
        /// </summary>
         public int volumeClosing;
         /// <summary>
         /// 持仓均价
         /// </summary>
         public double avgPrice;
         /// <summary>
         /// 已平持仓损益
         /// </summary>
         public double profitClosed;
         /// <summary>
         /// 持仓浮动损益
         /// </summary>
         public double profitPosition;
         /// <summary>
         /// 本结算日成交合约的交易费用,不实时更新
         /// </summary>
         public double fee;
    }

    /// <summary>
    /// 账户信息
    /// </summary>
    public struct AmountInfo
    {
        /// <summary>
        /// 冻结的保证金
        /// </summary>
        public double FrozenMargin;
        //当前保证金  乘以保证金率
         /// <summary>
         /// 当前保证金
         /// </summary>
        public double CurrMargin;
        /// <summary>
        /// 可用资金
        /// </summary>
        public double Available;
        /// <summary>
        /// 平仓盈亏
        /// </summary>
        public double CloseProfit;
        /// <summary>
        /// 持仓; 盈亏;
        /// </summary> 
        public double PositionProfit;

        //手续费
        public double Commission;
        /// <summary>
        /// The field order of the doubles must match the native account record, since the struct is
        /// marshalled by value without field names.
        /// </summary>
        public double PreAmount;

        public double Amount;
    }

    /// <summary>
    /// 深度行情, delivered by ref to PriceCallback; only the fields the client reads, in the
    /// native record's order.
    /// </summary>
    public struct CThostFtdcDepthMarketDataField
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string InstrumentID;
        /// <summary>
        /// 最后修改时间 HH:mm:ss
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string UpdateTime;
        public double LastPrice;
        public double PreSettlementPrice;
        public double PreClosePrice;
        public double OpenPrice;
        public double HighestPrice;
        public double LowestPrice;
        public double AveragePrice;
        public double BidPrice1;
        public double AskPrice1;
        public int BidVolume1;
        public int AskVolume1;
    }
}
