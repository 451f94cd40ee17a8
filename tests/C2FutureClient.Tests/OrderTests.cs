/*
 * Drives orders through the ICtp binding against a test trade server and checks what its native
 * callbacks report. Each test instance logs in user 100001, registers static callbacks that append
 * to shared lists, subscribes to rb2405 and m2405 quotes and starts the binding's main thread;
 * Dispose stops that thread. Tests poll the lists with WaitFor and LastPrice, match entries by
 * order ref or OrderSysId, and check order, trade, position and fund fields against each other and
 * against the multiplier and margin arithmetic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ctp;
using Model;
using Xunit;

namespace C2FutureClient.Tests
{
    /// <summary>
    /// Orders sent through the binding come back through its callbacks, read into the managed
    /// structs, so the fields prove the layouts.
    /// </summary>
    public class OrderTests : IDisposable
    {
        const string User = "100001";
        const string Broker = "9999";
        /// <summary>
        /// These lists are static so the static callbacks can reach them; they persist across
        /// tests, which is why each wait matches a specific ref or id.
        /// </summary>
        static readonly List<OrderInfo> Orders = new List<OrderInfo>();
        static readonly List<TradedInfo> Trades = new List<TradedInfo>();
        static readonly List<DCTradingInfo> Positions = new List<DCTradingInfo>();
        static readonly List<AmountInfo> Amounts = new List<AmountInfo>();
        static readonly Dictionary<string, CThostFtdcDepthMarketDataField> Quotes = new Dictionary<string, CThostFtdcDepthMarketDataField>();
        /// <summary>
        /// Keeping the delegates in static readonly fields leaves them reachable for as long as the
        /// native side may call them.
        /// </summary>
        static readonly ICtp.OrderCallback OnOrder = (StringBuilder u, ref OrderInfo x) => Add(Orders, u, x);
        static readonly ICtp.TradedCallback OnTraded = (StringBuilder u, ref TradedInfo x) => Add(Trades, u, x);
        static readonly ICtp.PositionCallback OnPosition = (StringBuilder u, ref DCTradingInfo x) => Add(Positions, u, x);
        static readonly ICtp.AmountCallback OnAmount = (StringBuilder u, ref AmountInfo x) => Add(Amounts, u, x);
        static readonly ICtp.PriceCallback OnPrice = (ref CThostFtdcDepthMarketDataField x) => { lock (Quotes) Quotes[x.InstrumentID] = x; };

        static void Add<T>(List<T> list, StringBuilder user, T item)
        {
            Assert.Equal(User, user.ToString());
            // Callbacks arrive off the test thread, so these adds and WaitFor's reads share the
            // list's lock.
            lock (list) list.Add(item);
        }

        /// <summary>
        /// Waits for a callback, running the window messages that the client's BeginInvoke posts.
        /// </summary>
        internal static T WaitFor<T>(List<T> list, Func<T, bool> match)
        {
            // It makes up to 100 polls 100 ms apart, about ten seconds, and returns the last
            // matching entry, so a later status wins over an earlier one.
            for (int i = 0; i < 100; i++)
            {
                lock (list)
                {
                    if (list.Any(match)) return list.Last(match);
                }
                // Pumps this thread's message queue so work posted with BeginInvoke can run
                // between polls.
                Application.DoEvents();
                Thread.Sleep(100);
            }
            throw new TimeoutException("no callback came");
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so login, callback registration, subscription
        /// and thread start repeat for every test.
        /// </summary>
        public OrderTests()
        {
            AccountModel account = new AccountModel { user_id = User, user_pw = "123456", broker_id = Broker, td_addr = "tcp://127.0.0.1:41205" };
            Assert.Equal(1, new DataCenter().LoginTd(account));
            ICtp.SetTdCallBack(User, OnOrder, OnTraded, OnPosition, OnAmount);
            ICtp.SetPriceCallback(OnPrice);
            ICtp.SubscribeMd("rb2405,m2405", false);
            ICtp.StartMainThread(Path.Combine(Path.GetTempPath(), "c2order-tests"));
        }

        public void Dispose()
        {
            ICtp.StopMainThread();
        }

        /// <summary>
        /// Polls for about ten seconds for an instrument's first quote and returns its last price.
        /// </summary>
        static double LastPrice(string inst)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (Quotes)
                {
                    if (Quotes.ContainsKey(inst)) return Quotes[inst].LastPrice;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no quote came");
        }

        [Fact]
        public void AFilledOrderComesBackAsOrderTradePositionAndFunds()
        {
            double last = LastPrice("rb2405");
            CThostFtdcDepthMarketDataField quote;
            lock (Quotes) quote = Quotes["rb2405"];
            Assert.Equal(3500, quote.PreSettlementPrice);
            Assert.Equal(3520, quote.PreClosePrice);
            // a quote carries the local time it was sent at
            double age = (DateTime.Now.TimeOfDay - TimeSpan.Parse(quote.UpdateTime)).TotalSeconds;
            // Adding a day before the modulo handles midnight: a quote sent at 23:59:58 and read
            // at 00:00:02 gives -86396, and adding 86400 gives 4 seconds.
            Assert.InRange((age + 86400) % 86400, 0, 10);
            Assert.True(quote.AskPrice1 > quote.BidPrice1 && quote.BidVolume1 > 0 && quote.AskVolume1 > 0);

            // The buy limit sits 50 above the last price, and the test then expects it to fill in
            // full.
            int orderRef = ICtp.DoOrder(User, Broker, "rb2405", ORDER_DC.Buy, ORDER_KP.Open, last + 50, 2, '1', "req1");
            Assert.True(orderRef > 0);
            OrderInfo submitted = WaitFor(Orders, x => x.OrderRef == orderRef.ToString() && x.Status == OrderStautsType.Submitted);
            Assert.Equal("rb2405", submitted.InstId);
            Assert.Equal("SHFE", submitted.ExchangeID);
            Assert.Equal("req1", submitted.RefId);
            Assert.NotEmpty(submitted.OrderSysId);
            Assert.Equal(ORDER_DC.Buy, submitted.DC);
            Assert.Equal(ORDER_KP.Open, submitted.KP);
            Assert.Equal(2, submitted.TotalVolume);
            // LossVolume is the volume still open: both lots at submission, and 0 once filled,
            // when ClosedVolume holds the 2 traded.
            Assert.Equal(2, submitted.LossVolume);
            Assert.Equal(last + 50, submitted.LimitPrice);

            OrderInfo filled = WaitFor(Orders, x => x.OrderSysId == submitted.OrderSysId && x.Status == OrderStautsType.AllTraded);
            Assert.Equal(0, filled.LossVolume);
            Assert.Equal(2, filled.ClosedVolume);
            TradedInfo trade = WaitFor(Trades, x => x.OrderSysId == submitted.OrderSysId);
            Assert.Equal("rb2405", trade.InstId);
            Assert.NotEmpty(trade.TradeID);
            Assert.Equal(ORDER_DC.Buy, trade.DC);
            Assert.Equal(ORDER_KP.Open, trade.KP);
            Assert.Equal(2, trade.Vol);
            Assert.Equal(filled.TradedPrice, trade.Price);
            Assert.True(trade.Price <= last + 50);
            // UpdateTick is an HHmmss number of the kind CommonMethod.HmsToStr formats, so it lies
            // between 0 and 235959.
            Assert.InRange(trade.UpdateTick, 0, 235959);
            DCTradingInfo opened = WaitFor(Positions, x => x.InstId == "rb2405" && x.volumeTd == 2);
            Assert.Equal(ORDER_DC.Buy, opened.DC);
            Assert.Equal(trade.Price, opened.avgPrice);
            Assert.Equal(0, opened.volumeYd);
            Assert.Equal(0, opened.volumeOpening);

            // closing more than is held is refused, closing part of it books the difference
            Assert.Equal(-1, ICtp.DoOrder(User, Broker, "rb2405", ORDER_DC.Sell, ORDER_KP.Close, 1, 3, '1', ""));
            // A sell limit of 1 sits below any quote, and the new ref is expected to be above the
            // opening order's.
            int closeRef = ICtp.DoOrder(User, Broker, "rb2405", ORDER_DC.Sell, ORDER_KP.Close, 1, 1, '1', "");
            Assert.True(closeRef > orderRef);
            TradedInfo closeTrade = WaitFor(Trades, x => x.KP == ORDER_KP.Close);
            DCTradingInfo closed = WaitFor(Positions, x => x.InstId == "rb2405" && x.volumeTd == 1);
            Assert.Equal(ORDER_DC.Buy, closed.DC);
            Assert.Equal(0, closed.volumeClosing);
            // Closed profit is the price difference times rb2405's multiplier of 10: opening at
            // 3550 and closing at 3540 gives -100.
            Assert.Equal((closeTrade.Price - opened.avgPrice) * 10, closed.profitClosed, 6);

            // ReqAmount returns 0 once the request is sent; the figures arrive later through the
            // amount callback.
            Assert.Equal(0, ICtp.ReqAmount(User, Broker));
            AmountInfo funds = WaitFor(Amounts, x => true);
            Assert.Equal(1000000, funds.PreAmount);
            Assert.Equal(closed.profitClosed, funds.CloseProfit, 6);
            // Margin covers the one remaining lot at 10% of its value: an average of 3550 × 10 × 1
            // × 0.1 gives 3550.
            Assert.Equal(opened.avgPrice * 10 * 1 * 0.1, funds.CurrMargin, 6);
            Assert.Equal(0, funds.FrozenMargin);
            Assert.Equal(0, funds.Commission);
            // Equity is the prior balance plus closed and open profit, and Available is equity
            // minus used and frozen margin.
            Assert.Equal(funds.PreAmount + funds.CloseProfit + funds.PositionProfit, funds.Amount, 6);
            Assert.Equal(funds.Amount - funds.CurrMargin - funds.FrozenMargin, funds.Available, 6);
        }

        [Fact]
        public void APendingOrderIsCancelledByItsRefsOrByInstrument()
        {
            double last = LastPrice("m2405");
            // A bid 500 under the last price is expected to stay unfilled, so it can then be
            // cancelled.
            int orderRef = ICtp.DoOrder(User, Broker, "m2405", ORDER_DC.Buy, ORDER_KP.Open, last - 500, 3, '1', "");
            OrderInfo pending = WaitFor(Orders, x => x.OrderRef == orderRef.ToString());
            Assert.True(ICtp.CancelOrder(User, Broker, pending.OrderRef, pending.OrderSysId) > 0);
            OrderInfo cancelled = WaitFor(Orders, x => x.OrderSysId == pending.OrderSysId && x.Status == OrderStautsType.Canceled);
            Assert.Equal(3, cancelled.LossVolume);
            Assert.Equal("已撤", CtpMethod.MapOrderStatus(cancelled.Status));
            // Cancelling an order that is already cancelled returns 0.
            Assert.Equal(0, ICtp.CancelOrder(User, Broker, pending.OrderRef, pending.OrderSysId));

            int sellRef = ICtp.DoOrder(User, Broker, "m2405", ORDER_DC.Sell, ORDER_KP.Open, last + 500, 1, '1', "");
            // This overload cancels pending orders by instrument, direction and offset instead of
            // by their refs.
            Assert.True(ICtp.CancelOrder(User, Broker, "m2405", ORDER_DC.Sell, ORDER_KP.Open) > 0);
            WaitFor(Orders, x => x.OrderRef == sellRef.ToString() && x.Status == OrderStautsType.Canceled);
        }

        [Fact]
        public void DoOrderRefusesWhatCannotBeSent()
        {
            // The refused cases are a user who is not logged in, an unknown instrument, a zero
            // volume, and a close-today sell of m2405, which this class never holds long.
            Assert.Equal(-1, ICtp.DoOrder("200002", "8080", "m2405", ORDER_DC.Buy, ORDER_KP.Open, 3000, 1, '1', ""));
            Assert.Equal(-1, ICtp.DoOrder(User, Broker, "xx2405", ORDER_DC.Buy, ORDER_KP.Open, 3000, 1, '1', ""));
            Assert.Equal(-1, ICtp.DoOrder(User, Broker, "m2405", ORDER_DC.Buy, ORDER_KP.Open, 3000, 0, '1', ""));
            Assert.Equal(-1, ICtp.DoOrder(User, Broker, "m2405", ORDER_DC.Sell, ORDER_KP.CloseToday, 3000, 1, '1', ""));
        }
    }
}
