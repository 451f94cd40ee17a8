/*
 * Holds the client's shared trading state and connects it to ICtp. It logs in to market data and
 * trading, loads and caches the contract list from a file ICtp writes, and keeps the accounts that
 * have logged in. Price, order, trade, position and fund callbacks arrive in static methods and
 * are forwarded to the WebMain in the static main field. That field must first be set through the
 * WebMain constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using Model;
using Util;
using Ctp;

namespace C2FutureClient
{
    public class DataCenter
    {
        /// <summary>
        /// Static, so every instance shares it and the last DataCenter(WebMain) constructed decides
        /// where all callbacks go; while it is null, callbacks are dropped.
        /// </summary>
        public static WebMain main = null;
        public AccountModel m_Account;
        public List<InstInfo> m_ListInst = new List<InstInfo>();
        public List<MdInstModel> m_MdInstList = new List<MdInstModel>();
        public List<AccountModel> m_ListAccount = new List<AccountModel>();
        public List<PreOrderModel> m_ListPreOrder = new List<PreOrderModel>();
        public List<ShowOrderModel> m_OrderShowList = new List<ShowOrderModel>();
        public List<ShowPositionModel> m_PoShowList = new List<ShowPositionModel>();
        public bool m_bLoginMd;
        
        public DataCenter(WebMain mObj)
        {
            main = mObj;
        }

        public DataCenter()
        {
        }

        ~DataCenter()
        {
        }

        /// <summary>
        /// Returns 1 when ICtp.LoginMd gives a non-negative result and -1 otherwise; only on
        /// success is the price callback created and registered, so quotes are not wired up after a
        /// failed login.
        /// </summary>
        public int LoginMd(string brokerid,string addr)
        {
            int ret = ICtp.LoginMd(brokerid, addr);           
            if (ret < 0)
            {
                m_bLoginMd = false;
            }
            else
            {
                m_bLoginMd = true;
                // Stored in the static field rather than a local, so the delegate handed to ICtp
                // stays referenced after this method returns.
                PriceFun = new ICtp.PriceCallback(PriceCallbackFun);
                ICtp.SetPriceCallback(PriceFun);
            }

            if (!m_bLoginMd)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Returns 0 if the same user_id is already logged in and 1 on a new login. It returns -1
        /// for a missing user id, password, broker id or trading address, when every broker id
        /// fails, or on any exception.
        /// </summary>
        public int LoginTd(AccountModel loginModel)
        {
            try
            {
                //1、先看是否登录
                AccountModel existModel = m_ListAccount.FirstOrDefault(x => x.user_id == loginModel.user_id);
                if (existModel != null && existModel.login_status == 1)
                {
                    return 0;
                }

                //2、检测量
                if (string.IsNullOrEmpty(loginModel.user_id))
                {
                    return -1;
                }
                if (string.IsNullOrEmpty(loginModel.user_pw))
                {
                    return -1;
                }
                if (string.IsNullOrEmpty(loginModel.broker_id))
                {
                    return -1;
                }
                if (string.IsNullOrEmpty(loginModel.td_addr))
                {
                    return -1;
                }

                //3、开始登录
                string[] arr = loginModel.broker_id.Split(new char[] { ',' });
                bool bFind = false;
                for (int i = arr.Length - 1; i >= 0; i--)
                {
                    int ret = ICtp.DoLoginTd(loginModel.user_id, loginModel.user_pw, arr[i], loginModel.td_addr);
                    if (ret >= 0)
                    {
                        loginModel.broker_id = arr[i];
                        loginModel.login_status = 1;
                        bFind = true;
                        break;
                    }
                }

                if (bFind)
                {
                    //4、注册交易回调
                    Log.log("登录成功:" + loginModel.user_id, true);
                    ICtp.SetTdCallBack(loginModel.user_id, OrderFun, TradedFun, PositionFun, AmountFun);

                    // A known but logged-out account keeps its stored entry and only has its
                    // status set; a new account object is added as given.
                    if (existModel == null)
                    {
                        m_ListAccount.Add(loginModel);
                    }
                    else
                    {
                        existModel.login_status = 1;
                    }
                    return 1;
                }

                Log.log("登录失败:" + loginModel.user_id, true);
                return -1;
            }
            catch (Exception ex)
            {
                Log.log("登录异常:" + ex.Message, true);
                return -1;
            }
        }
        
        // 获取所有合约
        public List<InstInfo> GetAllInsInfo(bool bUpdate = false)
        {
            if (m_ListInst.Count > 0 && !bUpdate)
            {
                return m_ListInst;
            }
            m_ListInst.Clear();

            //从DLL找文件
            string strFileOut = Path.Combine(Environment.CurrentDirectory, "instid.ini");
            int nCount = ICtp.WriteInstFile(strFileOut);
            if (nCount <= 0)
            {
                Log.log("获取合约数据失败.", true);
                return m_ListInst;
            }

            List<string> arrInst = FileOper.ReadLines(strFileOut, Encoding.Default);
            for (int i = 0; i < arrInst.Count; i++)
            {
                // Lines with fewer than five comma fields are skipped. The id is removed from the
                // name, and multiplier and tick come from the last two fields, so
                // "X1,X1Foo,EX,10,0.5" gives id X1, name Foo, exchange EX, multiplier 10 and tick
                // 0.5.
                string[] arrInstInfo = arrInst[i].Split(new char[] { ',' });
                if (arrInstInfo.Length >= 5)
                {
                    InstInfo instInfo = new InstInfo();
                    instInfo.InstId = arrInstInfo[0];
                    instInfo.InstName = arrInstInfo[1].Replace(instInfo.InstId, string.Empty);
                    instInfo.ExchangeId = arrInstInfo[2];
                    instInfo.Multi = CommonMethod.toInt(arrInstInfo[arrInstInfo.Length - 2], 1);
                    instInfo.PriceTick = CommonMethod.toDouble(arrInstInfo[arrInstInfo.Length - 1], 1);
                    m_ListInst.Add(instInfo);
                }                
            }

            return m_ListInst;
        }

        public InstInfo GetInstInfo(string instid)
        {
            if (m_ListInst == null)
            {
                return null;
            }

            return GetAllInsInfo(false).FirstOrDefault(x => x.InstId == instid);
        }

        public string GetInstInfoName(string instid)
        {
            if (m_ListInst == null)
            {
                return string.Empty;
            }

            InstInfo info = GetAllInsInfo(false).FirstOrDefault(x => x.InstId == instid);
            if (info == null)
            {
                return string.Empty;
            }
            // Strips every digit from the stored name, so "Foo2" becomes "Foo"; an unknown id
            // gives an empty string.
            return Regex.Replace(info.InstName, @"\d", "");
        }

        //行情委托回调
        static ICtp.PriceCallback PriceFun = new ICtp.PriceCallback(PriceCallbackFun);
        /// <summary>
        /// Hands each quote to the main form's BeginInvokeMarket. The static callbacks below follow
        /// the same pattern and turn the StringBuilder user id into a string, so the form can tell
        /// which account the report belongs to.
        /// </summary>
        static void PriceCallbackFun(ref CThostFtdcDepthMarketDataField pData)
        {
            if (main != null)
            {
                main.BeginInvokeMarket(pData);
            }
        }

        //报单回报
        static ICtp.OrderCallback OrderFun = new ICtp.OrderCallback(OrderCallbackFun);
        static void OrderCallbackFun(StringBuilder UserId, ref OrderInfo orderInfo)
        {
            if (main != null)
            {
                main.BeginInvokeOrder(UserId.ToString(), orderInfo);
            }
        }

        //报单成功的回报
        static ICtp.TradedCallback TradedFun = new ICtp.TradedCallback(TradedCallbackFun);
        static void TradedCallbackFun(StringBuilder UserId, ref TradedInfo tradedInfo)
        {
            if (main != null)
            {
                main.BeginInvokeTraded(UserId.ToString(), tradedInfo);
            }
        }

        //持仓查询回报
        static ICtp.PositionCallback PositionFun = new ICtp.PositionCallback(PositionCallbackFun);
        static void PositionCallbackFun(StringBuilder UserId, ref DCTradingInfo tradingInfo)
        {
            if (main != null)
            {
                main.BeginInvokePosition(UserId.ToString(), tradingInfo);
            }
        }

        //资金查询回报
        static ICtp.AmountCallback AmountFun = new ICtp.AmountCallback(AmountCallbackFun);
        static void AmountCallbackFun(StringBuilder UserId, ref AmountInfo amountInfo)
        {
            if (main != null)
            {
                main.BeginInvokeAmount(UserId.ToString(), amountInfo);
            }
        }
    }
}
