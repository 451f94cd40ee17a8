/*
 * Checks DataCenter's market-data and trade logins against the test servers, including broker-id
 * fallback, repeated users and refused credentials.
 */
using Ctp;
using Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C2FutureClient.Tests
{
    public class LoginTests
    {
        static AccountModel Account(string user, string pw, string broker, string addr = "tcp://127.0.0.1:51205")
        {
            return new AccountModel { user_id = user, user_pw = pw, broker_id = broker, td_addr = addr };
        }

        [Fact]
        public void LoginMd_NeedsAKnownBrokerAndAnAddress()
        {
            DataCenter dc = new DataCenter();
            Assert.Equal(1, dc.LoginMd("9999", "tcp://127.0.0.1:41213"));
            Assert.True(dc.m_bLoginMd);
            // An unknown broker id or an empty address fails with -1, and a failed login clears
            // the m_bLoginMd flag that the earlier success set.
            Assert.Equal(-1, dc.LoginMd("1234", "tcp://127.0.0.1:41213"));
            Assert.Equal(-1, dc.LoginMd("9999", ""));
            Assert.False(dc.m_bLoginMd);
        }

        [Fact]
        public void LoginTd_TriesTheBrokerListFromTheLastIdAndKeepsTheOneThatWorked()
        {
            DataCenter dc = new DataCenter();
            AccountModel both = Account("200001", "123456", "8888,8080");
            // With "8888,8080" the ids are tried from the last one; 8080 succeeds and broker_id is
            // rewritten to that single id, and the same account object is kept in m_ListAccount.
            Assert.Equal(1, dc.LoginTd(both));
            Assert.Equal("8080", both.broker_id);
            Assert.Equal(1, both.login_status);
            Assert.Same(both, Assert.Single(dc.m_ListAccount));
            Assert.Equal(0, ICtp.CheckTdLogin("200001", "8080"));

            AccountModel first = Account("100001", "123456", "9999,8888");
            Assert.Equal(1, dc.LoginTd(first));
            // Here the last id, 8888, fails for this user, so the earlier 9999 is tried and kept.
            Assert.Equal("9999", first.broker_id);

            // the same user again is already logged in
            Assert.Equal(0, dc.LoginTd(Account("200001", "123456", "8888,8080")));
            // A repeated user returns 0 and is not added a second time.
            Assert.Equal(2, dc.m_ListAccount.Count);
        }

        [Fact]
        public void AfterALogin_AnInstrumentIsNamedWithNoEarlierLoadOfTheInstrumentList()
        {
            DataCenter dc = new DataCenter();
            Assert.Equal(1, dc.LoginMd("9999", "tcp://127.0.0.1:41213"));
            Assert.Equal(1, dc.LoginTd(Account("100001", "123456", "9999")));
            Assert.Equal("螺纹钢", dc.GetInstInfoName("rb2405"));
            Assert.Equal(0.2, dc.GetInstInfo("IF2405").PriceTick);
        }

        [Fact]
        public void LoginTd_RefusesAWrongPasswordAndAnEmptyField()
        {
            DataCenter dc = new DataCenter();
            // User 200002 is refused with this password, with an empty password and with an empty
            // address; no failure adds an account or leaves a native login.
            Assert.Equal(-1, dc.LoginTd(Account("200002", "123456", "8080")));
            Assert.Equal(-1, dc.LoginTd(Account("200002", "", "8080")));
            Assert.Equal(-1, dc.LoginTd(Account("200002", "654321", "8080", "")));
            Assert.Empty(dc.m_ListAccount);
            Assert.Equal(-1, ICtp.CheckTdLogin("200002", "8080"));
        }
    }
}
