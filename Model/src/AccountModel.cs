namespace Model
{
    /// <summary>
    /// A new instance starts with account_type 0 (a test account) and login_status 0 (logging in),
    /// not -1 (waiting). Neither int is range-checked here, so any value outside the documented
    /// codes can be stored.
    /// </summary>
    public class AccountModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// 用户密码
        /// </summary>
        public string user_pw { get; set; }
        /// <summary>
        /// 期货公司
        /// </summary>
        public string broker_name { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        public string broker_id { get; set; }
        /// <summary>
        /// 交易地址
        /// </summary>
        public string td_addr { get; set; }
        /// <summary>
        /// 行情地址
        /// </summary>
        public string md_addr { get; set; }
        /// <summary>
        /// 账户类型 0：测试账户 1：模拟账户 2：实盘账户
        /// </summary>
        public int account_type { get; set; }
        /// <summary>
        /// 登录状态 -1等待登陆 0正在登陆中 1登陆成功 2登陆失败
        /// </summary>
        public int login_status { get; set; }
    }
}
