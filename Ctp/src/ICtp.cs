/*
 * Wraps the native C2Order.dll for market data and trading. ICtp declares the P/Invoke entry
 * points, and its Ctp_-prefixed static methods forward to them, mostly dropping a brokerid
 * argument that the native calls do not take. Quotes, order updates, fills, positions and account
 * balances come back only through the delegates registered with SetPriceCallback and
 * SetTdCallBack, as the structs declared alongside. CtpMethod turns the single-char codes used in
 * those structs and in DoOrder (direction, open/close, hedge flag, status) into Chinese display
 * text and back. TradingTime tells whether a clock time falls inside an exchange session.
 */
using System;
using System.Text;

namespace Ctp
{
    public class ICtp
    {
        /// <summary>
        /// Every DllImport in this class resolves against this one library name, so all market-data
        /// and trading calls go into the same native module loaded once per process.
        /// </summary>
        private const string path = "C2Order.dll";

        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int LoginMd(string brokerid,string addr);

        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int SubscribeMd(string inst, bool bUnSub = false);
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int IsZZInstId(string inst, string inst2);

        /// <summary>
        /// 取得最小变动价位
        /// </summary>
        /// <param name="inst"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static double GetPriceTick(string inst);

        /// <summary>
        /// The parameter named path is in scope only inside the call; the attribute argument still
        /// refers to the DLL-name constant.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int WriteInstFile(string path);
        /// <summary>
        /// 登录交易
        /// </summary>
        /// <param name="userid">投资者代码</param>
        /// <param name="pw">帐号密码</param>
        /// <param name="brokerid">经纪商代码</param>
        /// <param name="addr">交易UI地址</param>
        /// <returns>0表示是非法登录</returns>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int LoginTd(string userid, string pw, string brokerid, string addr, int ctp_type);

        /// <summary>
        /// Derives ctp_type from the broker id through GetCtpType, so a broker id containing
        /// "rohon" or an empty one logs in as 融行 (1) and any other id as 上期 (0).
        /// </summary>
        public static int DoLoginTd( string userid, string pw, string brokerid, string addr)
        {
            return LoginTd(userid, pw, brokerid, addr, (int)ICtp.GetCtpType(brokerid));
        }
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int StopTd(string userid, string brokerid);

        /// <summary>
        /// 查询资金账户是否登录
        /// </summary>
        /// <param name="userid">资金账户</param>
        /// <returns>0已登录 -1未登录</returns>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int CheckTdLogin(string userid, string brokerid);

        /// <summary>
        /// 查询资金更新资金状态，耗时较长
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int ReqAmount(string userid, string brokerid);

        /// <summary>
        /// 市价或限价委托，支持部分成交
        /// </summary>
        /// <param name="userid">资金账户</param>
        /// <param name="instrument">合约代码</param>
        /// <param name="dc">买卖方向 0买1卖</param>
        /// <param name="offset">开平方向 0开 1平 3平今 4平昨</param>
        /// <param name="price">委托价格</param>
        /// <param name="volume">手数</param>
        /// <param name="refid">请求id 保证唯一性：即每一次委托都有唯一不同的请求id长度21</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int DoOrder(string userid, string brokerid, string instrument, char dc, char offset, double price, int volume, char CombHedgeFlag, string refid = "");

        /// <summary>
        /// 撤掉帐号该合约所有的的单
        /// </summary>
        /// <param name="userid">资金账户</param>
        /// <param name="instrument">合约代码</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(path, EntryPoint = "DoCancel")]
        public extern static int CancelOrder(string userid, string brokerid, string instrument, char dc, char offset);

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="userid">资金账户</param>
        /// <param name="brokerid">经纪商代码</param>
        /// <param name="orderRef">委托报单引用</param>
        /// <param name="sysRef">委托报单编号</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static int CancelOrder(string userid, string brokerid, string orderRef, string sysRef);
        /// <summary>
        /// 启动dll内部的循环线程处理命令消息
        /// </summary>
        /// <param name="dir"></param>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static void StartMainThread(string dir);

        /// <summary>
        /// 停止dll内部的循环线程处理命令消息
        /// </summary>
        [System.Runtime.InteropServices.DllImport(path)]
        public extern static void StopMainThread();

        /// <summary>
        /// The native side hands the quote record by reference. CThostFtdcDepthMarketDataField must
        /// keep the native field order and the fixed string sizes, or every field after a mismatch
        /// reads shifted bytes.
        /// </summary>
        public delegate void PriceCallback(ref CThostFtdcDepthMarketDataField pDepthMarketData);

        /// <summary>
        /// Cdecl here governs only the SetPriceCallback call itself. The delegate passed in is not
        /// stored by this class, so the caller has to hold a reference to it for as long as the DLL
        /// may invoke it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static void SetPriceCallback(PriceCallback callback);
        
        /// <summary>
        /// In these four trading callbacks the native code fills UserId as a character buffer, so
        /// one handler can tell which logged-in account an update belongs to. The struct arrives by
        /// reference in its native layout.
        /// </summary>
        public delegate void OrderCallback(StringBuilder UserId, ref OrderInfo orderInfo);
        public delegate void TradedCallback(StringBuilder UserId, ref TradedInfo tradedInfo);
        public delegate void PositionCallback(StringBuilder UserId, ref DCTradingInfo tradingInfo);
        public delegate void AmountCallback(StringBuilder UserId, ref AmountInfo amountInfo);

        /// <summary>
        /// Registers all four trading handlers for one account in a single call. As with the price
        /// callback, the caller must keep the delegates alive while that account stays logged in.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(path, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public extern static void SetTdCallBack(string userid, OrderCallback callback, TradedCallback callback2, PositionCallback callback3, AmountCallback callback4);

        /// <summary>
        /// Example: "RohonTest" lowercases to contain "rohon" and yields 融行. "9999" yields 上期. An
        /// empty string also yields 融行.
        /// </summary>
        public static CTP_ENUM GetCtpType(string brokerid)
        {
            if(brokerid.ToLower().IndexOf("rohon")>=0 || brokerid==string.Empty)
            {
                return CTP_ENUM.融行;
            }
            return CTP_ENUM.上期;
        }

        public static int Ctp_LoginMd(string brokerid, string addr)
        {
            return ICtp.LoginMd(brokerid, addr);
        }

        /// <summary>
        /// The broker id is accepted for a uniform Ctp_ signature but is not passed on;
        /// subscription goes through the single native market-data session.
        /// </summary>
        public static int Ctp_SubscribeMd(string brokerid, string inst, bool bUnSub = false)
        {
            return ICtp.SubscribeMd(inst, bUnSub);
        }

        /// <summary>
        /// Unlike the other Ctp_ wrappers, this is an instance method, so calling it needs an ICtp
        /// object.
        /// </summary>
        public int Ctp_IsZZInstId(string brokerid,string inst, string inst2)
        {
            return ICtp.IsZZInstId(inst, inst2);
        }

        public static double Ctp_GetPriceTick(string brokerid, string inst)
        {
            return ICtp.GetPriceTick(inst);
        }

        public static int Ctp_WriteInstFile(string brokerid, string path)
        {
            return ICtp.WriteInstFile(path);
        }

        /// <summary>
        /// Always passes 上期 as the mode, whatever the broker id is. For a broker id that GetCtpType
        /// would classify as 融行, only DoLoginTd sends mode 1.
        /// </summary>
        public static int Ctp_LoginTd(string userid, string pw, string brokerid, string addr)
        {
            int mode = (int)CTP_ENUM.上期;
            return ICtp.LoginTd(userid, pw, brokerid, addr, mode);
        }

        public static int Ctp_StopTd(string userid, string brokerid)
        {
            return ICtp.StopTd(userid, brokerid);

        }

        public static int Ctp_ReqAmount(string userid, string brokerid)
        {
            return ICtp.ReqAmount(userid, brokerid);
        }

        /// <summary>
        /// Passes every argument through unchanged. dc and offset use the ORDER_DC and ORDER_KP
        /// codes, and refid defaults to an empty string when no request id is supplied.
        /// </summary>
        public static int Ctp_DoOrder(string userid, string brokerid, string instrument, char dc, char offset, double price, int volume, char CombHedgeFlag, string refid = "")
        {
            return ICtp.DoOrder(userid, brokerid, instrument, dc, offset, price, volume, CombHedgeFlag, refid);
        }

        /// <summary>
        /// Binds to the native DoCancel export, which by its own summary cancels all of the
        /// account's orders in one instrument. The four-string overload below targets a single
        /// order by its references.
        /// </summary>
        public static int Ctp_CancelOrder(string userid, string brokerid, string instrument, char dc, char offset)
        {
            return ICtp.CancelOrder(userid, brokerid, instrument, dc, offset);
        }

        public static int Ctp_CancelOrder(string userid, string brokerid, string orderRef, string sysRef)
        {
            return ICtp.CancelOrder(userid, brokerid, orderRef, sysRef);

        }

        /// <summary>
        /// Only dir reaches the native call; brokerid is ignored, as it is in the stop,
        /// price-callback and trading-callback wrappers below.
        /// </summary>
        public static void Ctp_StartMainThread(string brokerid, string dir)
        {
            ICtp.StartMainThread(dir);

        }

        public static void Ctp_StopMainThread(string brokerid)
        {
            ICtp.StopMainThread();
        }

        public static void Ctp_SetPriceCallback(string brokerid, PriceCallback callback)
        {
            ICtp.SetPriceCallback(callback);

        }

        public static void Ctp_SetTdCallBack(string brokerid, string userid, ICtp.OrderCallback callback, ICtp.TradedCallback callback2, ICtp.PositionCallback callback3, ICtp.AmountCallback callback4)
        {
            ICtp.SetTdCallBack(userid, callback, callback2, callback3, callback4);
        }
    }

    public class InstInfo
    {
        public string InstId { get; set; }
        public string InstName { get; set; }
        public string ExchangeId { get; set; }
        public int Multi { get; set; }
        public double PriceTick { get; set; }
    }

    /// <summary>
    /// These are the status chars given their own names. MapOrderStatus also accepts '1' to '4' and
    /// 'a', which have no constants here.
    /// </summary>
    public class OrderStautsType
    {
        public const char AllTraded = '0';
        public const char Submitted = 's';
        public const char Canceled = '5';
        public const char Error = 'x';
    }

    public class ORDER_DC
    {
        public const char Buy = '0';
        public const char Sell = '1';
    }

    /// <summary>
    /// Offset code '4' (平昨, close yesterday) has no constant. MapKP and MapKP2 handle it as a
    /// literal so the four offsets listed on DoOrder round-trip.
    /// </summary>
    public class ORDER_KP
    {
        public const char Open = '0';
        public const char Close = '1';
        public const char CloseToday = '3';
    }

    public class CtpMethod
    {
        /// <summary>
        /// '1' and '3' share the text of Submitted and '2' and '4' share the text of Canceled.
        /// Example: status '3' returns "已提交".
        /// </summary>
        public static string MapOrderStatus(char status)
        {
            switch (status)
            {
                case OrderStautsType.AllTraded:
                    return "全成";
                case OrderStautsType.Submitted:
                    return "已提交";
                case OrderStautsType.Canceled:
                    return "已撤";
                case OrderStautsType.Error:
                    return "错误";
                case '1':
                case '3':
                    return "已提交";
                case '2':
                case '4':
                    return "已撤";
                // Status 'a' deliberately maps to empty text rather than falling through to the
                // raw char.
                case 'a':
                    return "";
                // Any unlisted status is shown as the raw character itself, so an unexpected code
                // stays visible instead of being hidden.
                default:
                    return status.ToString();
            }
        }

        /// <summary>
        /// Comparison is exact and case-sensitive. "shfe" or an unknown exchange code is returned
        /// unchanged.
        /// </summary>
        public static string MapExchangeId(string ExchangeId)
        {
            if (ExchangeId == "SHFE")
            {
                return "上期所";
            }
            else if (ExchangeId == "DCE")
            {
                return "大连商品";
            }
            else if (ExchangeId == "CZCE")
            {
                return "郑州商品";
            }
            else if (ExchangeId == "CFFEX")
            {
                return "中金所";
            }

            return ExchangeId;
        }

        /// <summary>
        /// Returns the opposite direction. Anything that is not Buy, including the ' ' that MapDC2
        /// returns for unknown text, yields Buy.
        /// </summary>
        public static char GetDC2(char DC)
        {
            if (DC == ORDER_DC.Buy)
            {
                return ORDER_DC.Sell;
            }
            else
            {
                return ORDER_DC.Buy;
            }
        }

        /// <summary>
        /// Open maps to Close, and every other code maps to Open, including CloseToday '3', '4' and
        /// ' '. Example: '3' returns '0'.
        /// </summary>
        public static char GetKP2(char KP)
        {
            if (KP == ORDER_KP.Open)
            {
                return ORDER_KP.Close;
            }
            else
            {
                return ORDER_KP.Open;
            }
        }

        public static string MapDC(char DC)
        {
            switch (DC)
            {
                case ORDER_DC.Buy:
                    return "买";
                case ORDER_DC.Sell:
                    return "卖";
                default:
                    return DC.ToString();
            }

        }

        /// <summary>
        /// Inverse of MapDC for "买" and "卖". Any other text, including null, returns ' ', which
        /// DoOrder would receive as-is if passed on.
        /// </summary>
        public static char MapDC2(string DC)
        {
            switch (DC)
            {
                case "买":
                    return ORDER_DC.Buy;
                case "卖":
                    return ORDER_DC.Sell;
                default:
                    return ' ';
            }
        }

        public static string MapKP(char KP)
        {
            switch (KP)
            {
                case ORDER_KP.Open:
                    return "开";
                case ORDER_KP.Close:
                    return "平";
                case ORDER_KP.CloseToday:
                    return "平今";
                case '4':
                    return "平昨";
                default:
                    return KP.ToString();
            }

        }

        /// <summary>
        /// Inverse of MapKP for all four labels. Unknown text returns ' '.
        /// </summary>
        public static char MapKP2(string KP)
        {
            switch (KP)
            {
                case "开":
                    return ORDER_KP.Open;
                case "平":
                    return ORDER_KP.Close;
                case "平今":
                    return ORDER_KP.CloseToday;
                case "平昨":
                    return '4';
                default:
                    return ' ';
            }
        }

        public static string MapFlag(char Flag)
        {

            switch (Flag)
            {
                case '1':
                    return "投机";
                case '2':
                    return "套利";
                case '3':
                    return "套保";
                default:
                    return Flag.ToString();
            }
        }

        /// <summary>
        /// Inverse of MapFlag. The codes '1', '2' and '3' round-trip with their labels, and other
        /// text returns ' '.
        /// </summary>
        public static char MapFlag2(string Flag)
        {
            switch (Flag)
            {
                case "投机":
                    return '1';
                case "套利":
                    return '2';
                case "套保":
                    return '3';
                default:
                    return ' ';
            }
        }
    }

    /// <summary>
    /// All constants are seconds since midnight, so they compare directly against the parsed time
    /// in IsRestTime. Example: 10:15 is 10*3600+15*60 = 36900.
    /// </summary>
    public class TradingTime
    {
        /// <summary>
        /// 09:00
        /// </summary>
        private const long googs_time_00 = 9L * 3600;
        /// <summary>
        /// 10:15
        /// </summary>
        private const long googs_time_01 = 10 * 3600 + 15 * 60;
        /// <summary>
        ///  10:30
        /// </summary>
        private const long googs_time_02 = 10 * 3600 + 30 * 60;
        /// <summary>
        /// 11:30
        /// </summary>
        private const long googs_time_03 = 11 * 3600 + 30 * 60;
        /// <summary>
        /// 13:30
        /// </summary>
        private const long googs_time_10 = 13 * 3600 + 30 * 60;
        /// <summary>
        /// 15:00
        /// </summary>
        private const long googs_time_11 = 15 * 3600;
        /// <summary>
        /// 21:00
        /// </summary>
        private const long googs_time_20 = 21 * 3600;
        /// <summary>
        /// 02:30
        /// </summary>
        private const long googs_time_21 = 2 * 3600 + 30 * 60;

        /// <summary>
        /// 09:15 
        /// </summary>
        private const long finance_time_00 = 9 * 3600 + 15 * 60;

        /// <summary>
        /// 11:30 
        /// </summary>
        private const long finance_time_03 = 11 * 3600 + 30 * 60;

        /// <summary>
        /// 13:00 
        /// </summary>
        private const long finance_time_10 = 13 * 3600;

        /// <summary>
        /// 15:15 
        /// </summary>
        private const long finance_time_11 = 15L * 3600 + 15 * 60;
        /// <param name="exchange"></param>
        /// <param name="time">当地时间</param>
        /// <returns>1 in a rest period, 0 inside a session; CFFEX keeps the financial sessions, every other exchange the goods sessions</returns>
        public static int IsRestTime(string exchange, string time)
        {
            // TimeSpan.Parse accepts text such as "10:20:00" and throws FormatException on
            // malformed input. Example: "10:20" gives 37200 seconds, which lies between 36900
            // (10:15) and 37800 (10:30), so a goods exchange returns 1.
            long t = (long)TimeSpan.Parse(time).TotalSeconds;
            // Only the exact string "CFFEX" selects the financial sessions. Any other value,
            // including null or a lowercase "cffex", falls through to the goods schedule.
            if (exchange == "CFFEX")
            {
                // Start bounds are inclusive and end bounds exclusive. Example: "12:00" is 43200
                // seconds, which is past 41400 (11:30) and before 46800 (13:00), so it returns 1.
                // "15:15" also returns 1.
                return (t >= finance_time_00 && t < finance_time_03) || (t >= finance_time_10 && t < finance_time_11) ? 0 : 1;
            }

            // The night session runs past midnight, to 02:30.
            return (t >= googs_time_00 && t < googs_time_01) || (t >= googs_time_02 && t < googs_time_03) ||
                (t >= googs_time_10 && t < googs_time_11) || t >= googs_time_20 || t < googs_time_21 ? 0 : 1;
        }
    }
}
