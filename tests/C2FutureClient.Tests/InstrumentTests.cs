/*
 * Checks instrument lookup on DataCenter, the broker table BrokerXml builds from broker.xml, and
 * the rest-time answers TradingTime gives per exchange, against fixed test data.
 */
using System.Linq;
using Ctp;
using Xunit;

namespace C2FutureClient.Tests
{
    public class InstrumentTests
    {
        [Fact]
        public void GetAllInsInfo_ReadsTheInstrumentFileTheLibraryWrites()
        {
            DataCenter dc = new DataCenter();
            Assert.Equal(new[] { "rb2405", "cu2405", "m2405", "i2405", "SR405", "FG405", "IF2405" },
                dc.GetAllInsInfo().Select(x => x.InstId));

            InstInfo rb = dc.GetInstInfo("rb2405");
            Assert.Equal("螺纹钢2405", rb.InstName);
            Assert.Equal("SHFE", rb.ExchangeId);
            Assert.Equal(10, rb.Multi);
            Assert.Equal(1, rb.PriceTick);
            // IF2405 differs from rb2405 in both multiplier (300) and tick (0.2), so each field is
            // checked on two instruments.
            Assert.Equal(300, dc.GetInstInfo("IF2405").Multi);
            Assert.Equal(0.2, dc.GetInstInfo("IF2405").PriceTick);

            // The short name drops the contract month digits, and an unknown instrument gives an
            // empty string.
            Assert.Equal("螺纹钢", dc.GetInstInfoName("rb2405"));
            Assert.Equal(string.Empty, dc.GetInstInfoName("xx2405"));
        }

        [Fact]
        public void BrokerList_GivesOneRowABrokerForThePages()
        {
            string html = new BrokerXml().GetListHtml();
            // The html starts with "<tr>", so splitting on it with empty entries removed leaves
            // one piece per row: here, two brokers.
            Assert.Equal(2, html.Split(new[] { "<tr>" }, System.StringSplitOptions.RemoveEmptyEntries).Length);
            // A broker with several ids keeps them comma-joined in one cell.
            Assert.Contains("<tr><td>模拟期货二</td><td>8888,8080</td><td>tcp://127.0.0.1:51205</td><td>tcp://127.0.0.1:51213</td></tr>", html);
        }

        [Theory]
        [InlineData("SHFE", "09:30:00", 0)]
        [InlineData("DCE", "10:20:00", 1)]
        [InlineData("CZCE", "14:00:00", 0)]
        [InlineData("SHFE", "21:30:00", 0)]
        [InlineData("SHFE", "01:30:00", 0)]
        [InlineData("SHFE", "02:30:00", 1)]
        [InlineData("DCE", "18:00:00", 1)]
        [InlineData("CFFEX", "09:10:00", 1)]
        [InlineData("CFFEX", "13:10:00", 0)]
        [InlineData("CFFEX", "15:10:00", 0)]
        [InlineData("CFFEX", "21:30:00", 1)]
        public void IsRestTime_AnswersFromTheExchangeSessions(string exchange, string time, int rest)
        {
            // IsRestTime returns 1 while the exchange is in a break and 0 while it trades; for
            // example, DCE at 10:20 and CFFEX at 21:30 are breaks.
            Assert.Equal(rest, TradingTime.IsRestTime(exchange, time));
        }
    }
}
