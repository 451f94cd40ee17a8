/*
 * Runs a futures-trading window made of two embedded browser pages, a market page and an order
 * page, both loaded from the configured Host. The form drives the pages by calling their
 * JavaScript functions through InvokeScript, and it reacts to clicks, key-ups and focus on page
 * elements found by id. The BeginInvoke* methods queue market, order, trade, position and amount
 * data onto the UI thread. There the Update* methods change the shared lists in m_dataCenter and
 * render HTML rows; a market tick also runs conditional orders and recomputes floating profit.
 * Nothing trades until Load has hidden the form and the login dialog has returned OK; only then
 * are the market, the CTP thread, accounts and conditional orders set up. Accounts and subscribed
 * instruments are kept through INIHelper, and conditional orders are kept in preorder.cfg as one
 * JSON object per line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Configuration;

using Ctp;
using Model;
using Util;

namespace C2FutureClient
{
    /// <summary>
    /// Owns both browsers and keeps their pages in step with m_dataCenter. Every Update* and
    /// Html*_Click method runs on the UI thread, because the browser documents are only touched
    /// there.
    /// </summary>
    public class WebMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// WndProc compares these command codes with the WParam of a system-command message. Only
        /// the resize, maximize and restore codes trigger the panel re-layout.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MAXIMIZE = 0xF030; //最大化的编码             
        private const int SC_MINIMIZE = 0xF020; //最小化的编码             
        private const int SC_RESTORE = 0xF120;  //还原的编码             
        private const int SC_CLOSE = 0xF060;  //关闭的编码

        /// <summary>
        /// The WParam is compared for an exact match, so a drag is recognised only when it carries
        /// exactly one of these three values.
        /// </summary>
        private const int SC_RESIZE_Horizontal = 0xF002;  //拖动纵向边框的编码 
        private const int SC_RESIZE_Vertical = 0xF006;  //拖动横向边框的编码
        private const int SC_RESIZE_Both = 0xF008;  //拖动右下角的编码             

        /// <summary>
        /// Aliases for the designer's broswer_main and broswer_order. The constructor assigns them
        /// only after a Host setting is found; if it returns early they stay null.
        /// </summary>
        System.Windows.Forms.WebBrowser BMain;
        System.Windows.Forms.WebBrowser BOrder;

        /// <summary>
        /// Shared state for accounts, instruments, orders, positions and conditional orders. It
        /// must be set by the creator of the form before Load runs, since ShowLogin passes it to
        /// the login dialog and every handler reads it.
        /// </summary>
        public DataCenter m_dataCenter;   //数据中心 

        /// <summary>
        /// Realse stops this thread by raising m_bStopThread and polling its state. If the thread
        /// has not stopped after about five seconds, Realse aborts it.
        /// </summary>
        public Thread m_thread;
        /// <summary>
        /// Realse is the only method here that sets this stop request.
        /// </summary>
        private bool m_bStopThread;

        /// <summary>
        /// Delegate types whose signatures match the Update* methods, so that BeginInvoke can pass
        /// the feed arguments through unchanged.
        /// </summary>
        public delegate void InvokeMarketDelegate(CThostFtdcDepthMarketDataField pDepthMarketData);
        public delegate void InvokeOrderDelegate(string UserId, OrderInfo oi);
        public delegate void InvokeTradedDelegate(string UserId, TradedInfo pInfo);
        public delegate void InvokePositonDelegate(string UserId, DCTradingInfo pInfo);
        public delegate void InvokeAmountDelegate(string UserId, AmountInfo pInfo);

        /// <summary>
        /// Held by InitMarket while it resets the bShow flags and by AddMdInst while it adds to
        /// m_MdInstList. The same thread can enter it again, which InitMarket relies on when it
        /// calls AddMdInst inside the lock.
        /// </summary>
        public object locker = new object();

        /// <summary>
        /// Delegate instances are built once in the constructor and reused by every BeginInvoke*
        /// call, so no delegate is allocated per message.
        /// </summary>
        public InvokeMarketDelegate InvokeMarketFun;
        public InvokeOrderDelegate InvokeOrderFun;
        public InvokeTradedDelegate InvokeTradedFun;
        public InvokePositonDelegate InvokePositionFun;
        public InvokeAmountDelegate InvokeAmountFun;

        /// <summary>
        /// When m_bShowMarket is false, BeginInvokeMarket drops ticks before they are queued. The
        /// other two flags are only returned by CheckUpdateOrder and CheckUpdatePositon.
        /// </summary>
        public bool m_bShowMarket = true;
        public bool m_bShowOrder = true;
        public bool m_bShowPositon = true;

        public WebMain()
        {
            InitializeComponent();

            // The size comes from appSettings width and height, with 1200 and 612 passed to toInt
            // as the fallback values.
            this.Width = CommonMethod.toInt(ConfigurationManager.AppSettings["width"], 1200);
            this.Height = CommonMethod.toInt(ConfigurationManager.AppSettings["height"], 612);

            //初始化
            string strHost = ConfigurationManager.AppSettings["Host"];
            // A missing Host shows a message and leaves the constructor early. BMain, BOrder and
            // all five Invoke* delegates are then still null.
            if (string.IsNullOrEmpty(strHost))
            {
                MessageBox.Show("配置文件错误,未设置Host");
                return;
            }
            if (strHost.Substring(strHost.Length - 1) != "/")
            {
                strHost += "/";
            }

            //创建主窗口
            BMain = broswer_main;
            BOrder = broswer_order;

            // Setting Url starts navigation. The DocumentCompleted handlers hook the page elements
            // once each page has loaded.
            BMain.Url = new Uri(strHost + "WebClient/WebMd.html");
            BOrder.Url = new Uri(strHost + "WebClient/WebOrder.html"); 

            // Each delegate is bound to the UI method that its BeginInvoke* counterpart queues.
            InvokeMarketFun = new InvokeMarketDelegate(UpdateMarket);
            InvokeOrderFun = new InvokeOrderDelegate(UpdateOrder);
            InvokeTradedFun = new InvokeTradedDelegate(UpdateTraded);
            InvokePositionFun = new InvokePositonDelegate(UpdatePosition);
            InvokeAmountFun = new InvokeAmountDelegate(UpdateAmount);
        }

        /// <summary>
        /// Turns off drag-and-drop, browser shortcuts and the context menu on both pages. It then
        /// sets the caption from the INI system section and starts the login flow.
        /// </summary>
        private void WebMain_Load(object sender, EventArgs e)
        {
            BMain.AllowWebBrowserDrop = false;
            BMain.WebBrowserShortcutsEnabled = false;
            BMain.IsWebBrowserContextMenuEnabled = false;

            BOrder.AllowWebBrowserDrop = false;
            BOrder.WebBrowserShortcutsEnabled = false;
            BOrder.IsWebBrowserContextMenuEnabled = false;

            // The caption is the INI title followed by "-版本:" and the INI ver value, and it
            // replaces the designer's default text.
            this.Text = INIHelper.Read("system", "title") + "-版本:" + INIHelper.Read("system", "ver");

            ShowLogin();
        }

        //登录 
        private void ShowLogin()
        {
            // The main window stays hidden while the modal login runs. Any result other than OK
            // releases the CTP thread and closes the form without showing it.
            this.Hide();
            WebLogin loginForm = new WebLogin(m_dataCenter);
            DialogResult res = loginForm.ShowDialog();
            if (res != System.Windows.Forms.DialogResult.OK)
            {
                Realse();
                this.Close();
                return;
            }

            loginForm.Close();

            // The market list is filled before the CTP main thread starts, and it is keyed to the
            // account the login dialog left in m_dataCenter.m_Account.
            InitMarket();

            //启动线程
            ICtp.StartMainThread(System.IO.Path.Combine(Environment.CurrentDirectory, "Log"));

            // The logged-in user's INI section holds a comma list under "inst". A non-empty list
            // is passed whole to SubscribeMd once the thread is running.
            string inst = CommonMethod.toString(INIHelper.Read(m_dataCenter.m_Account.user_id, "inst"));
            if (inst != string.Empty)
            {
                ICtp.SubscribeMd(inst, false);
            }

            // The form is shown before the account list, the current account and the conditional
            // orders are pushed into the pages, since those steps call scripts on both documents.
            this.Show();

            //初始化订阅账户列表
            InitAccountHtml();

            //初始化当前账户
            SetCurAccount(m_dataCenter.m_Account.user_id);

            //初始化条件单
            InitPreOrderList();

            //初始化经济公司
            string brokerHtml = new BrokerXml().GetListHtml();
            // setHtml takes a selector and an HTML string. Here the broker list's rows fill the
            // body of the tBroker table.
            object[] arg = { "#tBroker tbody", brokerHtml };
            BMain.Document.InvokeScript("setHtml", arg);
        }

        /// <summary>
        /// Closing the form stops the CTP main thread and any worker thread through Realse.
        /// </summary>
        private void WebMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            Realse();
        }

        /// <summary>
        /// Stops the CTP main thread first and then waits for m_thread. Setting m_thread to null
        /// afterwards means a later call skips the wait.
        /// </summary>
        private void Realse()
        {
            ICtp.StopMainThread();

            if (m_thread != null)
            {
                m_bStopThread = true;

                // Polls every 100 ms and aborts once the counter passes 50, so the wait lasts at
                // most about 5.1 seconds.
                int bCount = 0;
                while (m_thread.ThreadState != ThreadState.Stopped)
                {
                    Thread.Sleep(100);
                    ++bCount;
                    if (bCount > 50)
                    {
                        m_thread.Abort();
                        break;
                    }
                }

                m_thread = null;
            }
        }

        /// <summary>
        /// DocumentCompleted can fire more than once for one page. The flag hooks the buttons only
        /// on the first event, so no click handler is attached twice.
        /// </summary>
        bool bDocCompleted = false;
        private void broswer_main_DocCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (bDocCompleted)
            {
                return;
            }
            bDocCompleted = true;


            HtmlDocument doc = BMain.Document;

            // Each button is optional: an id the page lacks is skipped, and that feature stays
            // inactive.
            HtmlElement bt_showInst = doc.GetElementById("bt_showInst");
            if (bt_showInst != null)
            {
                bt_showInst.Click += new HtmlElementEventHandler(HtmlShowInst_Click);
            }

            HtmlElement bt_selInst = doc.GetElementById("bt_selInst");
            if (bt_selInst != null)
            {
                bt_selInst.Click += new HtmlElementEventHandler(HtmlSelInst_Click);
            }

            HtmlElement bt_saveaccount = doc.GetElementById("bt_saveaccount");
            if (bt_saveaccount != null)
            {
                bt_saveaccount.Click += new HtmlElementEventHandler(HtmlSaveAccount_Click);
            }

            HtmlElement bt_delaccount = doc.GetElementById("bt_delaccount");
            if (bt_delaccount != null)
            {
                bt_delaccount.Click += new HtmlElementEventHandler(HtmlDelAccount_Click);
            }

            HtmlElement bt_curaccount = doc.GetElementById("bt_curaccount");
            if (bt_curaccount != null)
            {
                bt_curaccount.Click += new HtmlElementEventHandler(HtmlCurAccount_Click);
            }
        }

        /// <summary>
        /// Guard flag for the order page, with the same role as bDocCompleted.
        /// </summary>
        bool bDocCompleted2 = false;
        private void broswer_order_DocCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (bDocCompleted2)
            {
                return;
            }
            bDocCompleted2 = true;

            BindOrderClick();
        }


        #region 行情模块
        /// <summary>
        /// Rebuilds the market table from the user's saved list. Only listed instruments are marked
        /// as shown, and unknown ones are added and subscribed. A blank row per instrument goes to
        /// the page, with cells that UpdateMarket fills later.
        /// </summary>
        public void InitMarket()
        {
            HtmlDocument doc = BMain.Document;

            // If tMdBody is missing, the page has not loaded or lacks the table, and nothing is
            // changed.
            HtmlElement tm = doc.GetElementById("tMdBody");
            if (tm == null)
            {
                return;
            }

            string instargs = CommonMethod.toString(INIHelper.Read(m_dataCenter.m_Account.user_id, "inst"));
            // A saved value "IF1,rb1" splits into two ids. Each id gets one md_ row in the same
            // order.
            string[] argsInst = instargs.Split(new char[] { ',' });

            // Every flag is cleared first, so instruments dropped from the list stop rendering.
            // They stay in m_MdInstList and still feed position profit and conditional orders.
            lock (locker)
            {
                foreach (MdInstModel model in m_dataCenter.m_MdInstList)
                {
                    model.bShow = false;
                }

                for (int i = 0; i < argsInst.Length; ++i)
                {
                    // An instrument already tracked only has its display flag turned back on; it
                    // is not subscribed again here.
                    MdInstModel model = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId == argsInst[i]);
                    if (model != null)
                    {
                        model.bShow = true;
                        continue;
                    }

                    // Runs while locker is held. AddMdInst takes the same lock again, which a C#
                    // lock allows on the same thread.
                    AddMdInst(argsInst[i], true);
                }
            }


            StringBuilder context = new StringBuilder();
            // Fourteen cells per row. The first shows the id and the rest start empty; the row id
            // "md_" plus the instrument id lets UpdateMarket's script find it.
            string template_tr = @"<tr id=""md_{0}"">
                            <td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td><td>{6}</td>
                            <td>{7}</td><td>{8}</td><td>{9}</td><td>{10}</td><td>{11}</td><td>{12}</td><td>{13}</td>
                          </tr>";
            for (int i = 0; i < argsInst.Length; ++i)
            {
                context.Append(string.Format(template_tr, argsInst[i],
                    string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                    string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                    string.Empty, string.Empty));
            }

            // Script errors are swallowed, so a page without InitMarket leaves the table unchanged
            // without notice.
            try
            {
                object[] args = { context.ToString(), instargs };
                BMain.Document.InvokeScript("InitMarket", args);
            }
            catch
            {
            }
        }

        //通知界面更新行情
        public void BeginInvokeMarket(CThostFtdcDepthMarketDataField pData)
        {
            // Returning here also skips conditional-order handling and profit updates, because
            // both run inside UpdateMarket.
            if (!m_bShowMarket)
            {
                return;
            }

            // Queues UpdateMarket on the UI thread and returns at once. Ticks are therefore
            // handled in arrival order, but after this call has returned.
            this.BMain.BeginInvoke(this.InvokeMarketFun, pData);
        }

        //UI更新行情
        //1 更新订阅的模型
        //2 本地条件单处理
        //3 组合成html
        //4 更新html
        //5 更新订阅订单持仓的浮动盈亏显示
        public void UpdateMarket(CThostFtdcDepthMarketDataField pData)
        {
            // Conditional orders are checked before the unchanged-price test below, so they see
            // every tick. Only entries for this instrument with runs left (TotalTimes > OkTimes)
            // are passed on.
            if (m_dataCenter.m_ListPreOrder.Where(x => x.InstId == pData.InstrumentID && x.TotalTimes > x.OkTimes).Count() > 0)
            {
                int count = m_dataCenter.m_ListPreOrder.Count;
                for (int i = 0; i < count; ++i)
                {
                    PreOrderModel pre = m_dataCenter.m_ListPreOrder[i];
                    if (pre.InstId != pData.InstrumentID || pre.TotalTimes <= pre.OkTimes)
                    {
                        continue;
                    }

                    DoWithPreOrder(pData, pre);
                }
            }

            // Unknown instruments and ticks whose last price equals the stored one stop here. Such
            // ticks refresh neither the row nor the position profit.
            MdInstModel model = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId == pData.InstrumentID);
            if (model == null || model.LastPrice == pData.LastPrice)
            {
                return;
            }

            // The display name is looked up only once, on the first tick that finds it empty.
            if (model.InstName == string.Empty)
            {
                model.InstName = m_dataCenter.GetInstInfoName(model.InstId);
            }

            // The new price is stored before rendering, so a repeat of the same price is skipped
            // next time. Positions read it too when their profit is recomputed.
            model.LastPrice = pData.LastPrice;
            if (model.bShow)   //更新行情
            {
                try
                {
                    // Row content without the tr tag, so the page script can replace the cells of
                    // row md_<id>. Cell order matches the header built in InitMarket.
                    string template_tr =
@"<td class=""InstId bold"">{0}</td><td>{1}</td><td class=""LastPrice bold"">{2}</td><td class=""Rate bold"">{3}%</td><td>{4}</td><td>{5}</td><td>{6}</td>
                            <td>{7}</td><td>{8}</td><td>{9}</td><td>{10}</td><td>{11}</td><td>{12}</td><td>{13}</td>";
                    // Change against the previous settlement in percent. For example, last 3550
                    // against 3500 gives 100 × 50 / 3500 = 1.4286, shown as "1.43%"; the unrounded
                    // value is also passed to the script.
                    double rate = 100 * (pData.LastPrice - pData.PreSettlementPrice) / pData.PreSettlementPrice;
                    string tr = string.Format(template_tr, pData.InstrumentID, model.InstName, pData.LastPrice, rate.ToString("f2"),
                        pData.BidPrice1, pData.AskPrice1, pData.BidVolume1, pData.AskVolume1,
                        pData.HighestPrice, pData.LowestPrice, pData.PreClosePrice, pData.OpenPrice,
                        pData.AveragePrice.ToString("f0"), pData.UpdateTime);
                    // The script gets the instrument id to find the row, the new cells, and the
                    // raw rate, for example to colour the change.
                    object[] args = {pData.InstrumentID,tr,rate};
                    BMain.Document.InvokeScript("UpdateMarket", args);                    
                }
                catch
                {
                }
            }

            // Profit work runs only when some account holds a non-zero position in this
            // instrument. Zero-volume entries stay in the list but are skipped.
            List<ShowPositionModel> lsposition = m_dataCenter.m_PoShowList;
            if (lsposition.Where(x => x.InstId == pData.InstrumentID && (x.volumeTd > 0 || x.volumeYd > 0)).Count() > 0)
            {
                try
                {

                    // The instrument table is fetched once per tick, outside the loop. It supplies
                    // the contract multiplier.
                    List<InstInfo> lsInst = m_dataCenter.GetAllInsInfo(false);
                    int count = lsposition.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        if (lsposition[i].InstId != pData.InstrumentID)
                        {
                            continue;
                        }

                        ShowPositionModel po = lsposition[i];
                        // Yesterday's and today's volumes are added, so 2 + 1 lots give vol 3.
                        int vol = po.volumeTd + po.volumeYd;
                        if (vol == 0)
                        {
                            continue;
                        }

                        InstInfo info = lsInst.FirstOrDefault(x => x.InstId == pData.InstrumentID);
                        if (info == null)
                        {
                            continue;
                        }

                        // Floating P/L = (last - avg) * contract multiplier * lots, rounded to a
                        // whole number. Example: (3550 - 3500) * 10 * 2 = 1000. A short position
                        // (ORDER_DC.Sell) has its sign flipped.
                        double profit = (pData.LastPrice - po.avgPrice) * info.Multi * vol;
                        profit = Math.Round(profit, 0);
                        if (po.DC == ORDER_DC.Sell)
                        {
                            profit = -profit;
                        }
                        // The profit is kept on the shared model. UpdateProfit then gets the user,
                        // instrument, direction, profit and average price, which lets it find the
                        // row that UpdatePosition rendered.
                        po.profitPosition = profit;

                        object[] arg = { po.UserId, pData.InstrumentID, po.DC, profit, po.avgPrice };
                        BOrder.Document.InvokeScript("UpdateProfit", arg);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is reported in a dialog; the rest of the positions in this tick
                    // are then not updated.
                    MessageBox.Show("更新持仓盈利错误:" + ex.Message);
                }
            }
        }

        #endregion

        #region 账户
        //查询资金
        public void HtmlQryAmount_Click(object sender, EventArgs e)
        {
            // Resolves the account shown in account_id on the order page. Unknown, empty or
            // not-logged-in accounts (login_status other than 1) get a page message instead of a
            // request. A missing element throws and ends in the error dialog.
            try
            {
                HtmlDocument doc = BOrder.Document;
                HtmlElement hUserId = doc.GetElementById("account_id");
                string AccountId = hUserId.InnerText.Trim();
                AccountModel ac = m_dataCenter.m_ListAccount.FirstOrDefault(x => x.user_id == AccountId);
                if (AccountId == string.Empty || ac == null || ac.login_status != 1)
                {
                    object[] args = { "当前账户错误,或账户未登录." };
                    BOrder.Document.InvokeScript("showMsg", args);
                    return;
                }

                // Sends the funds query for that account and its broker.
                ICtp.ReqAmount(ac.user_id, ac.broker_id);
            }
            catch (Exception ex)
            {
                MessageBox.Show("查询资金错误:" + ex.Message);
            }
        }
        #endregion


        #region 交易模块 订单

        //下单状态更新
        public void BeginInvokeOrder(string userid, OrderInfo oi)
        {
            // Updates that carry neither an exchange id nor a local reference are dropped, since
            // UpdateOrder could not match them to a row.
            if (oi.OrderSysId.Trim() == string.Empty && oi.OrderRef.Trim() == string.Empty)
            {
                return;
            }
            // Queued on the order browser's UI thread; unlike market ticks, no display flag
            // filters these.
            this.BOrder.BeginInvoke(this.InvokeOrderFun, userid, oi);
        }

        //是否显示订单更新
        public bool CheckUpdateOrder()
        {
            // Only reports m_bShowOrder. BeginInvokeOrder and UpdateOrder do not read it.
            return m_bShowOrder;
        }

        //订单更新
        public void UpdateOrder(string UserId, OrderInfo oi)
        {
            // Finds the row by OrderSysId when one is present, and falls back to OrderRef. An
            // order first seen with only its OrderRef is then found again by that reference after
            // it gains an exchange id.
            ShowOrderModel orderMode = null;
            try
            {
                List<ShowOrderModel> lsOrder = m_dataCenter.m_OrderShowList;
                if (oi.OrderSysId.Trim() != string.Empty)
                {
                    orderMode = lsOrder.FirstOrDefault(x => x.OrderSysId == oi.OrderSysId);
                }
                if (orderMode == null)
                {
                    orderMode = lsOrder.FirstOrDefault(x => x.OrderRef == oi.OrderRef);
                }

                if (orderMode == null)
                {
                    orderMode = new ShowOrderModel();

                    orderMode.UserId = UserId;
                    orderMode.OrderRef = oi.OrderRef;
                    orderMode.OrderSysId = oi.OrderSysId;
                    orderMode.Status = oi.Status;
                    orderMode.InstId = oi.InstId;
                    orderMode.DC = oi.DC;
                    orderMode.KP = oi.KP;
                    orderMode.LimitPrice = oi.LimitPrice;
                    orderMode.TotalVolume = oi.TotalVolume;
                    // TradedVolume is TotalVolume minus LossVolume; for example, 5 lots with
                    // LossVolume 2 give 3.
                    orderMode.TradedVolume = oi.TotalVolume - oi.LossVolume;
                    orderMode.InsertTime = oi.InsertTick;
                    // The row number starts at 1 and comes from the list count. Cancel and edit
                    // locate orders by this Index, so entries must not be removed from
                    // m_OrderShowList.
                    orderMode.Index = lsOrder.Count + 1;

                    lsOrder.Add(orderMode);
                }
                else
                {
                    // For a known order only the ids, status and volumes are refreshed. The
                    // instrument, direction, offset, price and insert time keep their first
                    // values.
                    orderMode.OrderRef = oi.OrderRef;
                    orderMode.OrderSysId = oi.OrderSysId;
                    orderMode.Status = oi.Status;
                    orderMode.TotalVolume = oi.TotalVolume;
                    orderMode.TradedVolume = oi.TotalVolume - oi.LossVolume;
                }

                //更新html
                string dc = CtpMethod.MapDC(orderMode.DC);
                // Direction and offset are turned into their display text for the combined
                // order-info cell.
                string kp = CtpMethod.MapKP(orderMode.KP);
                // An insert time of 0 or less shows "--" instead of a formatted time.
                string time = orderMode.InsertTime <= 0 ? "--" : CommonMethod.HmsToStr(orderMode.InsertTime);
                // Only a Submitted order gets a cancel link, and the link's rel attribute carries the
                // row Index.
                string cancel = OrderStautsType.Submitted != orderMode.Status ? "--" :
                   "<span class=\"link cancel_order\" rel=\"" + orderMode.Index.ToString() + "\">撤单<span>";
                // The status text is rendered into the row and also passed separately as the
                // fourth script argument.
                string status = CtpMethod.MapOrderStatus(orderMode.Status);
                // Twelve placeholders: the user id goes in the first cell, and instrument,
                // direction, offset, price and lots share one cell.
                string trH = @"<td class=""user_id"">{11}</td><td class=""Index"">{0}</td><td class=""TL order_info"">{1},{2},{3},{4},{5}手</td>
                   <td>{6}</td><td>{7}</td><td class=""Status"">{8}</td><td>{9}</td><td>{10}</td>";
                string tr = string.Format(trH, orderMode.Index, orderMode.InstId, dc, kp, orderMode.LimitPrice, orderMode.TotalVolume,
                    status, orderMode.TradedVolume, time, orderMode.OrderSysId, cancel, UserId);

                // The page finds the row by user and Index. It replaces the row, or adds it when
                // none exists.
                object[] args = { UserId, orderMode.Index.ToString(), tr, CtpMethod.MapOrderStatus(orderMode.Status) };
                BOrder.Document.InvokeScript("UpdateOrder", args);
            }
            catch (Exception ex)
            {
                MessageBox.Show("更新订单错误:" + ex.Message);
            }
        }
        #endregion

        #region 交易模块 成交 

        public void BeginInvokeTraded(string userid, TradedInfo pInfo)
        {
            // Every trade is queued; there is no filter and no display flag.
            this.BOrder.BeginInvoke(this.InvokeTradedFun, userid, pInfo);
        }

        /// <summary>
        /// Running trade number for all accounts. It is incremented before formatting, so the first
        /// trade shows 1, and it is never reset.
        /// </summary>
        private int m_TradedIndex = 0;
        public void UpdateTraded(string UserId, TradedInfo info)
        {
            // The user_id attribute on the tr lets the page filter or remove trade rows by
            // account.
            string trH = @"<tr user_id=""{8}""><td class=""user_id"">{8}</td><td class=""Index"">{0}</td><td class=""TL traded_info"">{1},{2},{3}</td>
                   <td>{4}</td><td>{5}</td><td>{6}</td><td>{7}</td></tr>";
            string tr = string.Format(trH, ++m_TradedIndex, info.InstId, CtpMethod.MapDC(info.DC), CtpMethod.MapKP(info.KP),
                info.Price, info.Vol, CommonMethod.HmsToStr(info.UpdateTick), info.OrderSysId, UserId);

            object[] args = { "#tTradedBody", tr };
            // Trades are only appended; an earlier trade row is never updated.
            BOrder.Document.InvokeScript("appendHtml", args);

        }

        #endregion

        #region 交易模块 持仓

        public void BeginInvokePosition(string userid, DCTradingInfo pInfo)
        {
            // Position updates are queued without the m_bShowPositon check that CheckUpdatePositon
            // exposes.
            this.BOrder.BeginInvoke(this.InvokePositionFun, userid, pInfo);
        }

        //是否显示持仓更新
        public bool CheckUpdatePositon()
        {
            // Only returns m_bShowPositon.
            return m_bShowPositon;
        }

        //更新持仓  所有状态传过来的都是都是最终的状态
        public void UpdatePosition(string UserId, DCTradingInfo ti)
        {
            // Row content keyed on the page by user, instrument and direction. Average price is
            // shown with one decimal, and the profit cell uses the profit in the incoming data.
            string template_tr = @"<td class=""user_id"">{8}</td><td class=""InstId"">{0}</td><td class=""DC"">{1}</td><td class=""volumeYd"">{2}</td><td class=""volumeTd"">{3}</td><td>{4}</td><td class=""volumeClosing"">{5}</td><td class=""avgPrice"">{6}</td><td  class=""Profit"">{7}</td>";

            try
            {
                // A position with no volume left is removed from the page. Its model below is
                // still updated, so it remains in m_PoShowList with zero volume.
                if (ti.volumeYd + ti.volumeTd == 0)
                {
                    object[] arg1 = { UserId, ti.InstId, ti.DC };
                    BOrder.Document.InvokeScript("DelPosition", arg1);
                }
                else
                {
                    string tr = string.Format(template_tr, ti.InstId, ti.DC == ORDER_DC.Buy ? "买" : "卖",
                        ti.volumeYd, ti.volumeTd, ti.volumeOpening, ti.volumeClosing, ti.avgPrice.ToString("f1"), ti.profitPosition, UserId);

                    object[] arg = { UserId, ti.InstId, ti.DC, tr };
                    BOrder.Document.InvokeScript("UpdatePosition", arg);

                    // Open positions subscribe their instrument without showing it in the market
                    // table, so ticks keep arriving for the profit figures.
                    AddMdInst(ti.InstId, false);
                }

                //更新持仓对象
                List<ShowPositionModel> lsPosition = m_dataCenter.m_PoShowList;
                // A position model is unique per user, instrument and direction; a match is
                // overwritten with the latest volumes and average price.
                ShowPositionModel po = lsPosition.FirstOrDefault(x => x.UserId == UserId && x.InstId == ti.InstId && x.DC == ti.DC);
                if (po == null)
                {
                    po = new ShowPositionModel();
                    po.UserId = UserId;
                    po.InstId = ti.InstId;
                    po.DC = ti.DC;
                    po.volumeYd = ti.volumeYd;
                    po.volumeTd = ti.volumeTd;
                    po.volumeOpening = ti.volumeOpening;
                    po.volumeClosing = ti.volumeClosing;
                    po.avgPrice = ti.avgPrice;
                    po.Price = 0;
                    po.profitPosition = 0;

                    lsPosition.Add(po);
                }
                else
                {
                    po.volumeYd = ti.volumeYd;
                    po.volumeTd = ti.volumeTd;
                    po.volumeOpening = ti.volumeOpening;
                    po.volumeClosing = ti.volumeClosing;
                    po.avgPrice = ti.avgPrice;
                    po.Price = 0;
                    po.profitPosition = 0;
                }


                //计算浮动盈亏
                MdInstModel miModel = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId == po.InstId);
                // The rendered row already holds the incoming profit. The value computed here is
                // stored only on the model, and the page gets it with the next price change
                // through UpdateProfit.
                InstInfo info = m_dataCenter.GetInstInfo(po.InstId);
                if (miModel != null && info != null)
                {
                    // Same formula as in UpdateMarket, but using the last stored price of the
                    // instrument rather than a fresh tick.
                    double profit = (miModel.LastPrice - po.avgPrice) * info.Multi * (po.volumeTd + po.volumeYd);
                    profit = Math.Round(profit, 0);
                    if (po.DC == ORDER_DC.Sell)
                    {
                        profit = -profit;
                    }
                    po.profitPosition = profit;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("更新持仓错误:" + ex.Message);
            }
        }
        #endregion

        public void BeginInvokeAmount(string UserId, AmountInfo pInfo)
        {
            // Queues UpdateAmount on the order browser's UI thread.
            this.BOrder.BeginInvoke(this.InvokeAmountFun, UserId, pInfo);
        }

        //资金信息更新
        public void UpdateAmount(string UserId, AmountInfo info)
        {
            // Six amounts with no decimals, in order: equity, position profit, close profit,
            // available, margin, frozen margin. For example, 123456.7 is shown as 123457.
            string span = @"动态权益：<span class=""bold"">{0:F0}</span>
                        ,持仓盈亏：<span class=""bold"">{1:F0}</span>，
                        <span>平仓盈亏：{2:F0}，可用资金:{3:F0},占用保证金:{4:F0},下单冻结：{5:F0}</span>";
            string html = string.Format(span, info.Amount, info.PositionProfit, info.CloseProfit, info.Available, info.CurrMargin, info.FrozenMargin);
            object[] args = { "#amount_info", html };
            // The text replaces the contents of the amount_info element.
            BOrder.Document.InvokeScript("setHtml", args);
        }

        #region 委托模块

        public string GetCurAccount()
        {
            // Reads the account shown in account_id on the order page; a missing element or any
            // other error gives an empty string.
            try
            {
                HtmlDocument doc = BOrder.Document;
                HtmlElement hUserId = doc.GetElementById("account_id");
                return hUserId.InnerText.Trim();
            }
            catch
            {
                return string.Empty;
            }
        }

        //保存账户
        public void HtmlSaveAccount_Click(object sender, EventArgs e)
        {
            // The page puts the edited account as JSON into the rel attribute of bt_saveaccount,
            // with quotes written as &quot;. The handler decodes it, logs in, logs out or re-logs
            // in as needed, and writes the result back to INI.
            HtmlDocument doc = BMain.Document;

            //获取账户
            HtmlElement bt_saveaccount = doc.GetElementById("bt_saveaccount");
            if (bt_saveaccount == null)
            {
                return;
            }
            string argrel = bt_saveaccount.GetAttribute("rel");
            if (string.IsNullOrEmpty(argrel))
            {
                return;
            }
            // Turns &quot; back into real quotes before parsing.
            string vJson = argrel.Replace("&quot;", "\"");

            AccountModel accountMode = JsonClass.JsonToObj<AccountModel>(vJson, null);
            if (accountMode == null)
            {
                object[] args = { "当前账户错误,或账户未登录." };
                BMain.Document.InvokeScript("showMsg", args);
                return;
            }

            //修改账户
            AccountModel am = m_dataCenter.m_ListAccount.FirstOrDefault(x => x.user_id == accountMode.user_id);
            // A new account is logged in only when the page asks for login_status 1. A negative
            // LoginTd result marks it as logged out.
            if (am == null)
            {
                if (accountMode.login_status == 1)
                {
                    //连接报盘 登录
                    if (m_dataCenter.LoginTd(accountMode) < 0)
                    {
                        accountMode.login_status = 0;
                    }
                }

                // LoginTd has listed the account if it logged in.
                if (accountMode.login_status != 1)
                {
                    m_dataCenter.m_ListAccount.Add(accountMode);
                }
            }
            else
            {
                // An existing account switched to offline has its trading session stopped and is
                // marked 0. It stays in the list.
                if (accountMode.login_status != 1)
                {
                    ICtp.StopTd(am.user_id, am.broker_id);
                    am.login_status = 0;
                }
                else
                {
                    // An account that is already logged in is reconnected only when its trading
                    // address has changed; otherwise nothing is sent.
                    if (am.login_status != 1 ||
                        am.td_addr != accountMode.td_addr)
                    {
                        // The old session is stopped before the new login, so two sessions never
                        // run for the same user.
                        if (am.login_status == 1)
                        {
                            ICtp.StopTd(am.user_id, am.broker_id);
                            am.login_status = 0;
                        }

                        if (m_dataCenter.LoginTd(accountMode) >= 0)
                        {
                            // The saved account, with its new address and resolved broker id,
                            // takes the old one's place in the list.
                            m_dataCenter.m_ListAccount[m_dataCenter.m_ListAccount.IndexOf(am)] = accountMode;
                        }
                        else
                        {
                            // On a failed re-login the list keeps the old model, which by now is
                            // marked logged out.
                            accountMode.login_status = 0;
                        }
                    }
                }
            }

            //保存账户配置  配置文件不保存密码
            INIHelper.Write(accountMode.user_id, "login",
                accountMode.user_id + "|" + accountMode.broker_id + "|" + accountMode.broker_name + "|" + accountMode.td_addr + "|" + accountMode.md_addr);

            // The "login" entry just written has five fields separated by "|", which
            // InitAccountHtml needs to rebuild the account. The account list is then stored as
            // distinct ids joined by commas.
            string logins = string.Join(",", m_dataCenter.m_ListAccount.Select(x => x.user_id).Distinct().ToArray());
            INIHelper.Write("account", "list", logins);

            // The third argument is "0" for saved accounts. InitAccountHtml passes "1" for the
            // account that logged in at start-up.
            object[] arg2 = { accountMode.user_id, accountMode.login_status, "0" };
            BMain.Document.InvokeScript("setLoginHtml", arg2);
        }

        //设置当前操作的账户
        public void HtmlCurAccount_Click(object sender, EventArgs e)
        {
            // The page puts the chosen user id in the rel attribute. The id goes to the order page
            // as is, without a check against the account list.
            HtmlDocument doc = BMain.Document;
            HtmlElement hCurAccount = doc.GetElementById("bt_curaccount");
            if (hCurAccount != null)
            {
                string user_id = hCurAccount.GetAttribute("rel");
                SetCurAccount(user_id);
            }
        }

        //删除账户
        public void HtmlDelAccount_Click(object sender, EventArgs e)
        {
            // Stops the session of a logged-in account and removes the first matching entry. It
            // then rewrites the account list in INI and tells both pages to drop the account.
            HtmlDocument doc = BMain.Document;
            HtmlElement hDelAccount = doc.GetElementById("bt_delaccount");
            if (hDelAccount != null)
            {
                string userid = hDelAccount.GetAttribute("rel");
                if (string.IsNullOrEmpty(userid))
                {
                    return;
                }

                AccountModel ac = m_dataCenter.m_ListAccount.FirstOrDefault(x => x.user_id == userid);
                if (ac != null)
                {
                    if (ac.login_status == 1)
                    {
                        ICtp.StopTd(ac.user_id, ac.broker_id);
                    }

                    // FindIndex gets the same first match as ac, so the entry removed is the one
                    // whose session was stopped.
                    int index = m_dataCenter.m_ListAccount.FindIndex(x => x.user_id == userid);
                    m_dataCenter.m_ListAccount.RemoveAt(index);
                }

                string logins = string.Join(",", m_dataCenter.m_ListAccount.Select(x => x.user_id).Distinct().ToArray());
                INIHelper.Write("account", "list", logins);

                object[] arg = { userid };                
                BMain.Document.InvokeScript("delAccountHtml", arg);

                // Both pages are told to delete even when the id was not in the list, so they stay
                // consistent with the INI list.
                BOrder.Document.InvokeScript("delAccountHtml", arg);
            }
        }

        //初始化账户目录
        public void InitAccountHtml()
        {
            // Shows the account that logged in at start-up first. Every other saved id is rebuilt
            // from its five-field INI "login" entry, with an empty password and status 0, and is
            // added to m_ListAccount and the page.
            try
            {
                List<string> ls = INIHelper.Read("account", "list").Split(new char[] { ',' }).ToList();

                // One argument array is reused for every setAccountHtml call; only its first
                // element changes.
                object[] args = { string.Empty };
                if (m_dataCenter.m_Account != null)
                {
                    // Only the first occurrence of the current user's id is removed from the saved
                    // list, so it is not listed twice.
                    ls.Remove(m_dataCenter.m_Account.user_id);
                    args[0] = JsonClass.Obj2Json(m_dataCenter.m_Account, null);
                    BMain.Document.InvokeScript("setAccountHtml", args);

                    object[] arg2 = { m_dataCenter.m_Account.user_id, m_dataCenter.m_Account.login_status, "1" };
                    BMain.Document.InvokeScript("setLoginHtml", arg2);
                }

                //其他账户
                for (int i = 0; i < ls.Count; ++i)
                {
                    // An entry that does not split into exactly five fields is skipped, so a value
                    // containing "|" in any field is never restored.
                    string[] loginInfo = CommonMethod.toString(INIHelper.Read(ls[i], "login")).Trim().Split(new char[] { '|' });
                    if (loginInfo.Length != 5)
                    {
                        continue;
                    }

                    AccountModel ac = new AccountModel();
                    ac.user_id = loginInfo[0];
                    ac.broker_id = loginInfo[1];
                    ac.broker_name = loginInfo[2];
                    ac.td_addr = loginInfo[3];
                    ac.md_addr = loginInfo[4];
                    ac.user_pw = string.Empty;
                    ac.login_status = 0;
                    ac.account_type = 0;
                    m_dataCenter.m_ListAccount.Add(ac);
                    args[0] = JsonClass.Obj2Json(ac, null);

                    BMain.Document.InvokeScript("setAccountHtml", args);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置当前账户信息错误:" + ex.Message);
            }
        }

        //设置当前操作账户
        public void SetCurAccount(string user_id)
        {
            try
            {
                // Tells the order page which account later order, cancel and funds actions use;
                // GetCurAccount reads it back from the page.
                object[] args = { user_id };
                BOrder.Document.InvokeScript("setAccount", args);
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置当前账户错误:" + ex.Message);
            }
        }
        #endregion


        #region 交易模块 委托 
        /// <summary>
        /// Hooks the order page: instrument autocomplete on key-up, price prefill on focus, and the
        /// order, cancel, edit, funds and conditional-order buttons. An id the page lacks leaves
        /// its feature unbound.
        /// </summary>
        private void BindOrderClick()
        {
            HtmlDocument doc = BOrder.Document;

            HtmlElement hInstId = doc.GetElementById("InstId");
            if (hInstId != null)
            {
                hInstId.KeyUp += new HtmlElementEventHandler(HtmlInst_Keyup);
            }

            HtmlElement hPrice = doc.GetElementById("Price");
            if (hPrice != null)
            {
                hPrice.GotFocus += new HtmlElementEventHandler(HtmlPrice_Focus);
            }

            HtmlElement bt_commit_order = doc.GetElementById("bt_commit_order2");
            if (bt_commit_order != null)
            {
                bt_commit_order.Click += new HtmlElementEventHandler(HtmlDoOrder_Click);
            }

            HtmlElement bt_cancel_order = doc.GetElementById("bt_cancel_order");
            if (bt_cancel_order != null)
            {
                bt_cancel_order.Click += new HtmlElementEventHandler(HtmlDoCancel_Click);
            }

            HtmlElement bt_edit_order = doc.GetElementById("bt_edit_order");
            if (bt_edit_order != null)
            {
                bt_edit_order.Click += new HtmlElementEventHandler(HtmlDoEditOrder_Click);
            }

            HtmlElement bt_amount = doc.GetElementById("bt_amount");
            if (bt_amount != null)
            {
                bt_amount.Click += new HtmlElementEventHandler(HtmlQryAmount_Click);
            }

            HtmlElement bt_savepre = doc.GetElementById("bt_savepre");
            if (bt_savepre != null)
            {
                bt_savepre.Click += new HtmlElementEventHandler(HtmlSavePre_Click);
            }

            HtmlElement bt_delpre = doc.GetElementById("bt_delpre");
            if (bt_delpre != null)
            {
                bt_delpre.Click += new HtmlElementEventHandler(HtmlDelPre_Click);
            }
        }

        //发单请求
        public void HtmlDoOrder_Click(object sender, EventArgs e)
        {
            // Checks in turn that the form elements exist, that the account is logged in, that the
            // fields are filled and valid, and that the instrument is known. Then it sends one
            // order and reports the result with a message and a sound.
            HtmlDocument doc = BOrder.Document;
            HtmlElement hUserId = doc.GetElementById("account_id");
            HtmlElement hInstId = doc.GetElementById("InstId");
            HtmlElement hVol = doc.GetElementById("Vol");
            HtmlElement hDC = doc.GetElementById("DC");
            HtmlElement hKP = doc.GetElementById("KP");
            HtmlElement hPrice = doc.GetElementById("Price");
            HtmlElement hFlag = doc.GetElementById("Flag");

            if (hInstId == null || hVol == null || hDC == null || hKP == null || hPrice == null || hFlag == null)
            {
                object[] args = { "委托项数据错误!" };
                BOrder.Document.InvokeScript("showMsg", args);
                return;
            }

            string AccountId = hUserId.InnerText.Trim();
            AccountModel ac = m_dataCenter.m_ListAccount.FirstOrDefault(x => x.user_id == AccountId);
            if (AccountId == string.Empty || ac == null || ac.login_status != 1)
            {
                object[] args = { "当前账户错误,或账户未登录." };
                BOrder.Document.InvokeScript("showMsg", args);
                return;
            }

            string InstId = hInstId.GetAttribute("value").Trim();
            // Values that cannot be parsed become 0. A volume of 0 is rejected below, while a
            // price of 0 is passed on.
            int Vol = CommonMethod.toInt(hVol.GetAttribute("value").Trim(), 0);
            string strDC = hDC.GetAttribute("value").Trim();
            string strKP = hKP.GetAttribute("value").Trim();
            double Price = CommonMethod.toDouble(hPrice.GetAttribute("value").Trim(), 0);
            string strFlag = hFlag.GetAttribute("value").Trim();

            // The Map*2 helpers return ' ' for text they do not recognise, and the check below
            // treats that as invalid input.
            char dc = CtpMethod.MapDC2(strDC);
            char kp = CtpMethod.MapKP2(strKP);
            char flag = CtpMethod.MapFlag2(strFlag);
            if (InstId == string.Empty || strDC == string.Empty || strKP == string.Empty || strFlag == string.Empty ||
                Vol <= 0 || dc == ' ' || kp == ' ' || flag == ' ')
            {
                object[] args = { "委托项数据为空或非法!" };
                BOrder.Document.InvokeScript("showMsg", args);
                return;
            }

            // The instrument must exist in the full instrument table, not only among the
            // subscribed ones.
            if (m_dataCenter.GetAllInsInfo(false).FirstOrDefault(x => x.InstId == InstId) == null)
            {
                object[] args = { "合约错误!" };
                BOrder.Document.InvokeScript("showMsg", args);
                return;
            }


            // A result above 0 means the request was sent. Acceptance and fills arrive later
            // through BeginInvokeOrder and BeginInvokeTraded.
            if (ICtp.DoOrder(ac.user_id, ac.broker_id, InstId, dc, kp, Price, Vol, flag, string.Empty) > 0)
            {
                object[] args = { "报单已提交!" };
                BOrder.Document.InvokeScript("showMsg", args);
                PlaySound.Play((int)wavType.报单正确);
                return;
            }
            object[] args2 = { "报单失败!" };
            BOrder.Document.InvokeScript("showMsg", args2);
            PlaySound.Play((int)wavType.报单错误);
        }

        //撤单
        public void HtmlDoCancel_Click(object sender, EventArgs e)
        {
            // The page writes the row Index of the chosen order into the value of bt_cancel_order.
            // The matching model's OrderRef and OrderSysId are then sent for cancellation with the
            // current account.
            HtmlDocument doc = BOrder.Document;
            HtmlElement hUserId = doc.GetElementById("account_id");
            HtmlElement bt_cancel_order = doc.GetElementById("bt_cancel_order");
            if (hUserId == null || bt_cancel_order == null)
            {
                object[] arg = { "撤单项错误!" };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }

            // A value that cannot be parsed becomes -1, which the check below rejects.
            int index = CommonMethod.toInt(bt_cancel_order.GetAttribute("value").Trim(), -1);

            string AccountId = hUserId.InnerText.Trim();
            AccountModel ac = m_dataCenter.m_ListAccount.FirstOrDefault(x => x.user_id == AccountId);
            if (AccountId == string.Empty || ac == null || ac.login_status != 1)
            {
                object[] arg = { "当前账户错误,或账户未登录." };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }

            // The lookup uses the 1-based Index that UpdateOrder assigned.
            ShowOrderModel orderMode = m_dataCenter.m_OrderShowList.FirstOrDefault(x => x.Index == index);
            if (index == -1 || orderMode == null)
            {
                object[] arg = { "撤单参数错误!" };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }

            if (ICtp.CancelOrder(ac.user_id, ac.broker_id, orderMode.OrderRef, orderMode.OrderSysId) > 0)
            {
                // Success here means the cancel request was sent; the order's new status arrives
                // later as an order update.
                object[] arg = { "撤单成功!" };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }
            object[] arg2 = { "撤单失败!" };
            BOrder.Document.InvokeScript("showMsg", arg2);
        }

        //修改单子
        public void HtmlDoEditOrder_Click(object sender, EventArgs e)
        {
            // Prefills the order form from an existing order. It sends nothing, and it leaves the
            // original order in place.
            HtmlDocument doc = BOrder.Document;
            HtmlElement bt_edit_order = doc.GetElementById("bt_edit_order");
            if (bt_edit_order == null)
            {
                object[] arg = { "修改单项序号错误!" };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }

            int index = CommonMethod.toInt(bt_edit_order.GetAttribute("value").Trim(), -1);
            ShowOrderModel orderModel = m_dataCenter.m_OrderShowList.FirstOrDefault(x => x.Index == index);
            if (index == -1 || orderModel == null)
            {
                object[] arg = { "修改单项序号错误!" };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }

            // The remaining lots are the total minus the traded count; for example, 5 total with 3
            // traded gives 2.
            int vol = orderModel.TotalVolume - orderModel.TradedVolume;
            string dc = CtpMethod.MapDC(orderModel.DC);
            string kp = CtpMethod.MapKP(orderModel.KP);
            // If the instrument has no entry in m_ListInst, the handler returns without any
            // message.
            InstInfo info = m_dataCenter.m_ListInst.FirstOrDefault(x => x.InstId == orderModel.InstId);
            if (info == null)
            {
                return;
            }
            float tick = (float)info.PriceTick;

            object[] args = { orderModel.InstId, orderModel.LimitPrice, vol, dc, kp, tick };
            BOrder.Document.InvokeScript("setOrderHtml", args);
        }

        //合约监听
        public void HtmlInst_Keyup(object sender, EventArgs e)
        {
            // Autocompletes only while the field holds one or two characters. An exact id fills
            // the price; otherwise the field takes the first subscribed id that starts with the
            // text. Because that id is longer than two characters, later key-ups leave it alone.
            try
            {
                HtmlDocument doc = BOrder.Document;
                HtmlElement hInst = doc.GetElementById("InstId");
                if (hInst != null)
                {
                    string txt = hInst.GetAttribute("value");
                    if (txt == string.Empty || txt.Length > 2)
                    {
                        return;
                    }

                    //精确匹配
                    MdInstModel ms = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId == txt);
                    // An exact match keeps the typed id and copies the latest price and tick size
                    // into the form.
                    if (ms != null)
                    {
                        SetHtmlPrice(txt);
                        return;
                    }

                    // An IndexOf result of 0 means the id starts with the typed text; only
                    // instruments in m_MdInstList are searched.
                    ms = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId.IndexOf(txt) == 0);
                    if (ms == null)
                    {
                        return;
                    }

                    hInst.SetAttribute("value", ms.InstId);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("查询资金错误:" + ex.Message);
            }
        }

        /// <summary>
        /// Fills the price only when the field is empty on focus, so a price the user typed is
        /// never overwritten.
        /// </summary>
        public void HtmlPrice_Focus(object sender, EventArgs e)
        {
            try
            {
                HtmlDocument doc = BOrder.Document;
                HtmlElement hPrice = doc.GetElementById("Price");
                if (hPrice != null && hPrice.GetAttribute("value") != string.Empty)
                {
                    return;
                }

                HtmlElement hInst = doc.GetElementById("InstId");
                if (hInst == null)
                {
                    return;
                }
                string strInst = hInst.GetAttribute("value");
                if (strInst != string.Empty)
                {
                    SetHtmlPrice(strInst);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("查询资金错误:" + ex.Message);
            }
        }

        //设置下单最新价和反向开平
        private void SetOrderHtml(string inst)
        {
            // Prepares an order that reverses the current account's position when one has lots not
            // already being closed. Otherwise it prepares a 1-lot buy-open at the last price.
            // Instruments not in m_MdInstList are ignored.
            MdInstModel showInst = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId == inst);
            if (showInst == null)
            {
                return;
            }

            int vol = 0;
            float tick = 0;
            string dc = string.Empty;
            string kp = string.Empty;

            string curAccount = GetCurAccount();
            // Free lots are today's plus yesterday's minus closing; for example, 3 + 2 - 1 = 4.
            // The first position that qualifies is used, so if both sides hold lots only one is
            // offered.
            ShowPositionModel position = m_dataCenter.m_PoShowList.Where(x => x.UserId == curAccount && x.InstId == inst && x.volumeTd + x.volumeYd - x.volumeClosing > 0).FirstOrDefault();
            if (position != null)
            {
                // The order goes in the opposite direction to the position and closes it; it uses
                // all free lots.
                dc = position.DC == ORDER_DC.Buy ? "卖" : "买";
                kp = "平";
                vol = position.volumeTd + position.volumeYd - position.volumeClosing;
            }
            else
            {
                dc = "买";
                kp = "开";
                vol = 1;
            }

            // The tick size stays 0 when the instrument is missing from the table.
            InstInfo info = m_dataCenter.GetAllInsInfo(false).FirstOrDefault(x => x.InstId == showInst.InstId);
            if (info != null)
            {
                tick = (float)info.PriceTick;
            }

            object[] args = { inst, showInst.LastPrice, vol, dc, kp, tick };
            BOrder.Document.InvokeScript("setOrderHtml", args);
        }

        //设置下单最新价
        private void SetHtmlPrice(string inst)
        {
            // Copies the stored last price and the instrument's price tick into the form.
            // Instruments that are not subscribed leave the form unchanged.
            MdInstModel showInst = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId == inst);
            if (showInst == null)
            {
                return;
            }

            HtmlDocument doc = BOrder.Document;

            HtmlElement hPrice = doc.GetElementById("Price");
            if (hPrice != null)
            {
                hPrice.SetAttribute("value", showInst.LastPrice.ToString());
            }

            HtmlElement hPriceTick = doc.GetElementById("PriceTick");
            InstInfo info = m_dataCenter.GetInstInfo(showInst.InstId);
            if (info != null && hPriceTick != null)
            {
                hPriceTick.SetAttribute("value", info.PriceTick.ToString());
            }
        }
        #endregion

        #region 交易模块 预约单

        //预约单保存
        public void HtmlSavePre_Click(object sender, EventArgs e)
        {
            // The page puts the conditional order as JSON into the rel attribute of bt_savepre.
            // The order is matched by PreIndex and updated, or created, and the whole list is then
            // written to preorder.cfg.
            HtmlDocument doc = BOrder.Document;

            HtmlElement bt_savepre = doc.GetElementById("bt_savepre");
            if (bt_savepre == null)
            {
                object[] arg = { "条件单信息错误,bt_savepre不存在." };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }

            string argrel = bt_savepre.GetAttribute("rel");
            if (string.IsNullOrEmpty(argrel))
            {
                object[] arg = { "条件单信息错误,数据为空." };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }
            // Turns &quot; back into quotes, as in HtmlSaveAccount_Click.
            string vJson = argrel.Replace("&quot;", "\"");

            PreOrderJsModel preJsMode = JsonClass.JsonToObj<PreOrderJsModel>(vJson, null);
            if (preJsMode == null)
            {
                object[] arg = { "条件单信息错误,无法解析." };
                BOrder.Document.InvokeScript("showMsg", arg);
                return;
            }

            PreOrderModel preMode = m_dataCenter.m_ListPreOrder.FirstOrDefault(x => x.PreIndex == preJsMode.PreIndex);
            if (preMode == null)
            {
                preMode = new PreOrderModel();
            }
            // Text fields go through the same Map*2 and number helpers as manual orders. Values
            // that cannot be parsed become 0.
            preMode.PreIndex = preJsMode.PreIndex;
            preMode.UserId = preJsMode.UserId;
            preMode.InstId = preJsMode.InstId;
            preMode.DC = CtpMethod.MapDC2(preJsMode.DC);
            preMode.KP = CtpMethod.MapKP2(preJsMode.KP);
            preMode.Flag = CtpMethod.MapFlag2(preJsMode.Flag);
            preMode.Vol = CommonMethod.toInt(preJsMode.Vol, 0);
            preMode.PreType = preJsMode.PreType;
            preMode.Price = CommonMethod.toFloat(preJsMode.Price, 0);
            preMode.Loss = CommonMethod.toFloat(preJsMode.Loss, 0);
            preMode.Profit = CommonMethod.toFloat(preJsMode.Profit, 0);
            preMode.Loss2 = CommonMethod.toFloat(preJsMode.Loss2, 0);
            preMode.TotalTimes = preJsMode.TotalTimes;
            preMode.OkTimes = preJsMode.OkTimes;

            IFormatProvider format = new System.Globalization.CultureInfo("zh-TW", true);
            DateTime dt1;
            DateTime dt2;
            // Both times must match "yyyy-MM-dd HH:mm:ss" exactly. When either fails, an existing
            // entry keeps the fields assigned above, but the file is not rewritten and a new entry
            // is not added.
            if (!DateTime.TryParseExact(preJsMode.FromTime, "yyyy-MM-dd HH:mm:ss",
                format, System.Globalization.DateTimeStyles.None, out dt1) ||
                !DateTime.TryParseExact(preJsMode.EndTime, "yyyy-MM-dd HH:mm:ss",
                format, System.Globalization.DateTimeStyles.None, out dt2))
            {
                object[] arg3 = { preJsMode.PreIndex, "错误" };
                BOrder.Document.InvokeScript("setPreStatusHtml", arg3);
                return;
            }
            
            // The times are stored as DateTime ticks. DoWithPreOrder compares them with a tick
            // value built from the market UpdateTime.
            preMode.FromTime = dt1.Ticks;
            preMode.EndTime = dt2.Ticks;

            // A new model is added only at this point, after both times have parsed.
            PreOrderModel pre2 = m_dataCenter.m_ListPreOrder.FirstOrDefault(x => x.PreIndex == preJsMode.PreIndex);
            if (pre2 == null)
            {
                m_dataCenter.m_ListPreOrder.Add(preMode);
            }

            // The whole file is rewritten on every save.
            SavePreOrderList();

            //更新状态
            if (preMode.TotalTimes > preMode.OkTimes)
            {
                // Orders with runs left get their instrument subscribed, so ticks reach
                // UpdateMarket and DoWithPreOrder even when it is not shown.
                AddMdInst(preMode.InstId, false);
            }

            // The page shows the run count as OkTimes out of TotalTimes.
            object[] arg2 = { preMode.PreIndex, preMode.OkTimes, preMode.TotalTimes };
            BOrder.Document.InvokeScript("setPreStatusHtml", arg2);
        }

        //预约单删除
        public void HtmlDelPre_Click(object sender, EventArgs e)
        {
            // The PreIndex in the rel attribute of bt_delpre selects the order. Every entry with
            // that PreIndex is removed, and the file is rewritten before the page row is deleted.
            HtmlDocument doc = BOrder.Document;
            HtmlElement bt_delpre = doc.GetElementById("bt_delpre");
            if (bt_delpre == null)
            {
                return;
            }
            string pre_index = bt_delpre.GetAttribute("rel");
            if (string.IsNullOrEmpty(pre_index))
            {
                return;
            }

            m_dataCenter.m_ListPreOrder.RemoveAll(x => x.PreIndex == pre_index);

            SavePreOrderList();

            try
            {
                object[] args = { pre_index };
                BOrder.Document.InvokeScript("delPreOrderHtml", args);
            }
            catch (Exception ex)
            {
                MessageBox.Show("设置当前账户错误:" + ex.Message);
            }
        }

        //保存条件单
        private void SavePreOrderList()
        {
            // Overwrites the file (append is false) with one JSON object per line.
            // InitPreOrderList reads it back in that form.
            string fName = AppDomain.CurrentDomain.BaseDirectory + @"\preorder.cfg";

            System.IO.StreamWriter sw = new System.IO.StreamWriter(fName, false);
            int count = m_dataCenter.m_ListPreOrder.Count;
            for (int i = 0; i < count; ++i)
            {
                sw.WriteLine(JsonClass.Obj2Json(m_dataCenter.m_ListPreOrder[i], null));
            }

            sw.Flush();
            sw.Close();
        }

        //初始化预约单
        private void InitPreOrderList()
        {
            // Loads saved conditional orders one line at a time. Lines that do not parse and
            // repeated PreIndex values are skipped. Each loaded order is shown on the order page.
            PreOrderJsModel desMode = new PreOrderJsModel();
            string str;

            string fName = AppDomain.CurrentDomain.BaseDirectory + @"\preorder.cfg";
            if (!System.IO.File.Exists(fName))
            {
                return;
            }

            using (System.IO.StreamReader sr = new System.IO.StreamReader(fName))
            {
                while (sr.Peek() >= 0)
                {
                    //初始化内存数据
                    str = sr.ReadLine();
                    // Each line is parsed on its own, so one bad line does not stop the others.
                    PreOrderModel preMode = JsonClass.JsonToObj<PreOrderModel>(str, null);
                    if (preMode == null)
                    {
                        continue;
                    }
                    if (m_dataCenter.m_ListPreOrder.FirstOrDefault(x => x.PreIndex == preMode.PreIndex) != null)
                    {
                        continue;
                    }
                    //更新OkTimes为0
                    preMode.TotalTimes = 0;
                    // Counters are reset, so every loaded order starts with TotalTimes equal to
                    // OkTimes at 0. UpdateMarket ignores it until it is saved again with runs
                    // left, which also resets any trailing peak.
                    preMode.OkTimes = 0;
                    preMode.MaxProfit = 0;
                    m_dataCenter.m_ListPreOrder.Add(preMode);


                    //初始化iframe界面
                    desMode.PreIndex = preMode.PreIndex;
                    // One display object is reused for every line. That is possible because it is
                    // serialized before the next line changes it.
                    desMode.UserId = preMode.UserId;
                    desMode.InstId = preMode.InstId;
                    desMode.DC = CtpMethod.MapDC(preMode.DC);
                    desMode.KP = CtpMethod.MapKP(preMode.KP);
                    desMode.Flag = CtpMethod.MapFlag(preMode.Flag);
                    desMode.Vol = preMode.Vol.ToString();
                    desMode.PreType = preMode.PreType;
                    desMode.Price = preMode.Price.ToString();
                    desMode.Loss = preMode.Loss.ToString();
                    desMode.Profit = preMode.Profit.ToString();
                    desMode.Loss2 = preMode.Loss2.ToString();
                    desMode.TotalTimes = preMode.TotalTimes;
                    desMode.OkTimes = preMode.OkTimes;
                    // The times are turned back into the same format that HtmlSavePre_Click
                    // parses, so a reloaded order can be saved unchanged.
                    desMode.FromTime = CommonMethod.TickToTime(preMode.FromTime).ToString("yyyy-MM-dd HH:mm:ss");
                    desMode.EndTime = CommonMethod.TickToTime(preMode.EndTime).ToString("yyyy-MM-dd HH:mm:ss");

                    try
                    {
                        str = JsonClass.Obj2Json(desMode, null);
                        object[] arg = { str };
                        BOrder.Document.InvokeScript("setPreOrderHtml", arg);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("设置当前账户错误:" + ex.Message);
                    }
                }
            }
        }

        //处理条件单
        public int DoWithPreOrder(CThostFtdcDepthMarketDataField pData, PreOrderModel preModel)
        {
            // Returns 1 when an order was sent, 0 when nothing fired, and -1 when the time cannot
            // be built or an error occurs. Only a return of 1 counts a run.
            int ret = 0;
            try
            {
                //check 时间是否过
                long tick = CommonMethod.StrToTick(DateTime.Now.ToString("yyyyMMdd") + " " + pData.UpdateTime, "yyyyMMdd HH:mm:ss");
                // The tick time is today's date plus the tick's UpdateTime, parsed as "yyyyMMdd
                // HH:mm:ss". The window check below includes both end times.
                if (tick < 0)
                {
                    return -1;
                }

                if (tick < preModel.FromTime || tick > preModel.EndTime)
                {
                    return 0;
                }

                if (preModel.OkTimes >= preModel.TotalTimes)
                {
                    return 0;
                }

                AccountModel ac = m_dataCenter.m_ListAccount.FirstOrDefault(x => x.user_id == preModel.UserId);
                if (ac == null || ac.login_status != 1)
                {
                    return 0;
                }

                List<ShowPositionModel> ls = m_dataCenter.m_PoShowList;
                // PreOrderEnum.预埋 sends at the stored Price as soon as the time window is reached.
                // PreOrderEnum.止损 and PreOrderEnum.止盈 need an opposite-side position and send at
                // the tick's last price.
                if (PreOrderEnum.预埋.ToString() == preModel.PreType)
                {
                    // A closing order with Vol 0 closes the whole position on the other side. A
                    // position is "opposite" when its DC differs from the order's DC, since a sell
                    // closes a long.
                    if (preModel.KP != ORDER_KP.Open && preModel.Vol == 0)
                    {
                        ShowPositionModel po1 =
                            ls.FirstOrDefault(x => x.UserId == preModel.UserId && x.InstId == preModel.InstId && x.DC != preModel.DC);
                        if (po1 != null && po1.volumeTd + po1.volumeYd > 0)
                        {
                            if (ICtp.DoOrder(preModel.UserId, ac.broker_id, preModel.InstId, preModel.DC, preModel.KP,
                               preModel.Price, po1.volumeTd + po1.volumeYd, preModel.Flag, string.Empty) > 0)
                            {
                                ret = 1;
                            }
                        }
                    }
                    else
                    {
                        // Other cases send the stored Vol at the stored Price, whatever position
                        // is held.
                        if (ICtp.DoOrder(preModel.UserId, ac.broker_id, preModel.InstId, preModel.DC, preModel.KP,
                            preModel.Price, preModel.Vol, preModel.Flag, string.Empty) > 0)
                        {
                            ret = 1;
                        }
                    }
                }
                else if (PreOrderEnum.止损.ToString() == preModel.PreType)
                {
                    // Needs a non-zero position on the other side and a closing offset; an opening
                    // offset never fires here.
                    ShowPositionModel po =
                           ls.FirstOrDefault(x => x.UserId == preModel.UserId && x.InstId == preModel.InstId && x.DC != preModel.DC);
                    if (po == null || po.volumeTd + po.volumeYd <= 0 ||
                        preModel.KP == ORDER_KP.Open)
                    {
                        return 0;
                    }

                    //如果价格破止损
                    if ((po.DC == ORDER_DC.Buy && pData.LastPrice <= po.avgPrice - preModel.Loss) ||
                        (po.DC == ORDER_DC.Sell && pData.LastPrice >= po.avgPrice + preModel.Loss))
                    {
                        // Fires once the price has moved Loss points against the average. For
                        // example, a long at 3500 with Loss 20 fires at 3480 or below, and a short
                        // fires at 3520 or above. Vol 0 closes the whole position.
                        int vol = preModel.Vol == 0 ? (po.volumeTd + po.volumeYd) : preModel.Vol;

                        if (ICtp.DoOrder(preModel.UserId, ac.broker_id, preModel.InstId,
                            preModel.DC, preModel.KP, pData.LastPrice, vol, preModel.Flag, string.Empty) > 0)
                        {
                            ret = 1;
                        }
                    }
                }
                else if (PreOrderEnum.止盈.ToString() == preModel.PreType)
                {
                    // Trailing exit: it needs the same closing position as PreOrderEnum.止损.
                    ShowPositionModel po =
                           ls.FirstOrDefault(x => x.UserId == preModel.UserId && x.InstId == preModel.InstId && x.DC != preModel.DC);
                    if (po == null || po.volumeTd + po.volumeYd <= 0 ||
                        preModel.KP == ORDER_KP.Open)
                    {
                        return 0;
                    }

                    //如果价格处于盈利
                    if ((po.DC == ORDER_DC.Buy && pData.LastPrice >= po.avgPrice) ||
                        (po.DC == ORDER_DC.Sell && pData.LastPrice <= po.avgPrice))
                    {
                        // While the price is in profit, MaxProfit keeps the largest move from the
                        // average in price points. Below the average this block does not run, so
                        // the peak is kept.
                        double profit = Math.Abs(pData.LastPrice - po.avgPrice);
                        if (profit > preModel.MaxProfit)
                        {
                            preModel.MaxProfit = (float)profit;
                        }

                        // Fires when the peak has reached Profit and the price has pulled back by
                        // Loss2. For example, a long at 3500 with Profit 30 and Loss2 10 peaks at
                        // 3540 (40); at 3530 the profit is 30 and 40 − 30 ≥ 10, so it sends at
                        // 3530.
                        if (preModel.MaxProfit >= preModel.Profit && (preModel.MaxProfit - profit >= preModel.Loss2))
                        {
                            int vol = preModel.Vol == 0 ? (po.volumeTd + po.volumeYd) : preModel.Vol;
                            if (ICtp.DoOrder(preModel.UserId, ac.broker_id, preModel.InstId,
                               preModel.DC, preModel.KP, pData.LastPrice, vol, preModel.Flag, string.Empty) > 0)
                            {
                                ret = 1;
                            }
                        }
                    }
                }


                // A sent order uses up one run. With TotalTimes 1 it fires once, and then
                // UpdateMarket stops passing it in; the new count is shown on the page but not
                // saved to the file.
                if (ret == 1)
                {
                    preModel.OkTimes += 1;
                    //修改状态
                    object[] args = { preModel.PreIndex, preModel.OkTimes, preModel.TotalTimes };
                    BOrder.Document.InvokeScript("setPreStatusHtml", args);
                }
                return ret;
            }
            catch (Exception ex)
            {
                // Errors are shown in a dialog on the UI thread, and that tick is treated as not
                // fired.
                MessageBox.Show("处理条件单错误:" + ex.Message);
                return -1;
            }
        }

        #endregion

        #region 行情模块控制

        //行情模块监控
        public void HtmlShowInst_Click(object sender, EventArgs e)
        {
            //显示合约界面
            List<InstInfo> lsInst = m_dataCenter.GetAllInsInfo(false);
            // The dialog gets the full instrument table and the user id. After OK the user's
            // "inst" INI value is read again, subscribed as a whole, and the market table is
            // rebuilt from it.
            InstDlg dlg = new InstDlg(lsInst, m_dataCenter.m_Account.user_id);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string inst = CommonMethod.toString(INIHelper.Read(m_dataCenter.m_Account.user_id, "inst"));
                ICtp.SubscribeMd(inst, false);
                InitMarket();
            }
            // Close is called whatever the dialog returned.
            dlg.Close();
        }

        public void HtmlSelInst_Click(object sender, EventArgs e)
        {
            // The page puts the clicked instrument id in the rel attribute of bt_selInst.
            // SetOrderHtml then prepares an order for it.
            HtmlDocument doc = BMain.Document;
            HtmlElement bt_selInst = doc.GetElementById("bt_selInst");
            if (bt_selInst != null)
            {
                string inst = bt_selInst.GetAttribute("rel");
                SetOrderHtml(inst);
            }
        }

        #region 添加订阅合约

        /// <summary>
        /// Adds and subscribes an instrument once; if it is already tracked, its bShow flag is left
        /// as it is. InitMarket sets that flag itself for known ids.
        /// </summary>
        private void AddMdInst(string InstId, bool bShow)
        {
            // The existence check runs before the lock and the add runs inside it; InitMarket
            // calls this while already holding the lock.
            MdInstModel inst = m_dataCenter.m_MdInstList.FirstOrDefault(x => x.InstId == InstId);
            if (inst == null)
            {
                lock (locker)
                {
                    inst = new MdInstModel();
                    inst.InstId = InstId;
                    inst.bShow = bShow;
                    inst.InstName = m_dataCenter.GetInstInfoName(InstId);

                    m_dataCenter.m_MdInstList.Add(inst);
                    //订阅行情
                    ICtp.SubscribeMd(InstId, false);
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// After the default handling of a resize, maximize or restore command, the lower panel is
        /// pinned to the bottom at its own height and the upper panel fills the rest. For example,
        /// a 612-high form with a 234-high panel2 puts panel2 at 378 and gives panel1 378.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_SYSCOMMAND)
            {
                int Wparam = m.WParam.ToInt32();
                if (Wparam == SC_RESIZE_Horizontal ||
                    Wparam == SC_RESIZE_Vertical ||
                    Wparam == SC_RESIZE_Both ||
                    Wparam == SC_MAXIMIZE ||
                    Wparam == SC_RESTORE)
                {
                    // While minimized, the command is handled normally and the panels keep their
                    // layout.
                    if (WindowState == FormWindowState.Minimized)
                    {
                        base.WndProc(ref m); return;
                    }
                    base.WndProc(ref m);
                    // The outer form Size, not ClientSize, is used for the panel sizes.
                    Size AfterSize = this.Size;

                    this.panel2.Width = AfterSize.Width;
                    this.panel2.Top = AfterSize.Height - this.panel2.Height;

                    this.panel1.Width = AfterSize.Width;
                    this.panel1.Height = AfterSize.Height - this.panel2.Height;
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        #region .net生成

        /// <summary>
        /// Designer-owned controls: each panel holds one browser that is docked to fill it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.WebBrowser broswer_main;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.WebBrowser broswer_order;

        /// <summary>
        /// Disposes the designer container and then the form; the controls inside the form go with
        /// it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the two panels with their browsers, a fixed border and no maximize box. It also
        /// wires the DocumentCompleted, Load and FormClosed handlers, and no other code here
        /// attaches them.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.broswer_main = new System.Windows.Forms.WebBrowser();
            this.panel2 = new System.Windows.Forms.Panel();
            this.broswer_order = new System.Windows.Forms.WebBrowser();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.broswer_main);
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1180, 329);
            this.panel1.TabIndex = 0;
            // 
            // broswer_main
            // 
            this.broswer_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.broswer_main.Location = new System.Drawing.Point(0, 0);
            this.broswer_main.MinimumSize = new System.Drawing.Size(20, 20);
            this.broswer_main.Name = "broswer_main";
            this.broswer_main.Size = new System.Drawing.Size(1180, 329);
            this.broswer_main.TabIndex = 0;
            this.broswer_main.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.broswer_main_DocCompleted);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.broswer_order);
            this.panel2.Location = new System.Drawing.Point(2, 337);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1180, 234);
            this.panel2.TabIndex = 1;
            // 
            // broswer_order
            // 
            this.broswer_order.Dock = System.Windows.Forms.DockStyle.Fill;
            this.broswer_order.Location = new System.Drawing.Point(0, 0);
            this.broswer_order.MinimumSize = new System.Drawing.Size(20, 20);
            this.broswer_order.Name = "broswer_order";
            this.broswer_order.Size = new System.Drawing.Size(1180, 234);
            this.broswer_order.TabIndex = 0;
            this.broswer_order.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.broswer_order_DocCompleted);
            // 
            // WebMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 573);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "WebMain";
            this.Text = "期货交易客户端-CTP全期货公司版";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.WebMain_FormClosed);
            this.Load += new System.EventHandler(this.WebMain_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
