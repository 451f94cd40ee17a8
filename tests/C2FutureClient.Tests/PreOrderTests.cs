using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Ctp;
using Model;
using Xunit;

namespace C2FutureClient.Tests
{
    /// <summary>
    /// Conditional orders fire on the stand-in's quotes as they reach the main window.
    /// </summary>
    public class PreOrderTests : IDisposable
    {
        const string User = "200001";
        const string Broker = "8080";
        static readonly List<OrderInfo> Orders = new List<OrderInfo>();
        static readonly List<DCTradingInfo> Positions = new List<DCTradingInfo>();
        static readonly ICtp.OrderCallback OnOrder = (StringBuilder u, ref OrderInfo x) => { lock (Orders) Orders.Add(x); };
        static readonly ICtp.PositionCallback OnPosition = (StringBuilder u, ref DCTradingInfo x) => { lock (Positions) Positions.Add(x); };

        public void Dispose()
        {
            ICtp.StopMainThread();
        }

        static PreOrderModel Stop(string index, float loss)
        {
            return new PreOrderModel
            {
                PreIndex = index, UserId = User, InstId = "cu2405", DC = ORDER_DC.Sell, KP = ORDER_KP.Close, Flag = '1', Vol = 1,
                PreType = PreOrderEnum.止损.ToString(), Loss = loss, FromTime = DateTime.Now.Ticks, EndTime = DateTime.Now.AddMinutes(10).Ticks, TotalTimes = 1
            };
        }

        /// <summary>
        /// Mono's WebBrowser has no Document: the client's InvokeScript throws and it shows a MessageBox, closed here.
        /// </summary>
        static System.Windows.Forms.Timer CloseMessageBoxes(Form main)
        {
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != main).ToList()) f.Close(); };
            closer.Start();
            return closer;
        }

        static void Call(WebMain main, string method)
        {
            typeof(WebMain).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
        }

        [Fact]
        public void ASavedTakeProfitKeepsItsThresholdsWhenTheClientLoadsItAgain()
        {
            WebMain saving = new WebMain();
            saving.m_dataCenter = new DataCenter(saving);
            PreOrderModel saved = Stop("9", 0);
            saved.PreType = PreOrderEnum.止盈.ToString();
            saved.Profit = 30;
            saved.Loss2 = 10;
            saving.m_dataCenter.m_ListPreOrder.Add(saved);
            Call(saving, "SavePreOrderList");

            // loaded as ShowLogin loads it at the next start
            WebMain loading = new WebMain();
            loading.m_dataCenter = new DataCenter(loading);
            using (CloseMessageBoxes(loading))
            {
                Call(loading, "InitPreOrderList");
            }
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "preorder.cfg"));
            PreOrderModel loaded = Assert.Single(loading.m_dataCenter.m_ListPreOrder);
            Assert.Equal(30, loaded.Profit);
            Assert.Equal(10, loaded.Loss2);
        }

        [Fact]
        public void AStopLossClosesAHeldPositionWhenAQuoteCrossesTheStop()
        {
            // joined as Program.Main joins them, logged in as WebLogin.DoLogin and started as ShowLogin does
            WebMain main = new WebMain();
            DataCenter dc = new DataCenter(main);
            main.m_dataCenter = dc;
            Assert.NotEqual(IntPtr.Zero, main.Handle);   // created as Application.Run creates it: BeginInvokeMarket posts to it
            Assert.Equal(1, dc.LoginMd(Broker, "tcp://127.0.0.1:51213"));
            Assert.Equal(1, dc.LoginTd(new AccountModel { user_id = User, user_pw = "123456", broker_id = Broker, td_addr = "tcp://127.0.0.1:51205" }));
            // the account's orders and positions come to the test: under Mono the order page can't show them
            ICtp.SetTdCallBack(User, OnOrder, null, OnPosition, null);
            ICtp.StartMainThread(Path.Combine(Path.GetTempPath(), "c2order-tests"));
            ICtp.SubscribeMd("cu2405", false);

            // a held lot, listed as UpdatePosition lists it
            ICtp.DoOrder(User, Broker, "cu2405", ORDER_DC.Buy, ORDER_KP.Open, 70000, 1, '1', "");
            DCTradingInfo held = OrderTests.WaitFor(Positions, x => x.InstId == "cu2405" && x.volumeTd > 0);
            dc.m_PoShowList.Add(new ShowPositionModel { UserId = User, InstId = "cu2405", DC = held.DC, volumeTd = held.volumeTd, avgPrice = held.avgPrice });

            // stops at the entry price and far below it, saved as HtmlSavePre_Click saves them
            PreOrderModel atEntry = Stop("1", 0), below = Stop("2", 1000);
            dc.m_ListPreOrder.Add(atEntry);
            dc.m_ListPreOrder.Add(below);

            using (CloseMessageBoxes(main))
            {
                OrderInfo close = OrderTests.WaitFor(Orders, x => x.KP == ORDER_KP.Close);
                Assert.Equal(ORDER_DC.Sell, close.DC);
                Assert.True(close.LimitPrice <= held.avgPrice);
            }
            Assert.Equal(1, atEntry.OkTimes);
            Assert.Equal(0, below.OkTimes);
            lock (Orders) Assert.Single(Orders.Where(x => x.KP == ORDER_KP.Close).Select(x => x.OrderRef).Distinct());
        }
    }
}
