namespace Model
{
    /// <summary>
    /// 用于管理帐户的登录
    /// </summary>
    public class LoginUserModel
    {
        /// <summary>
        /// 帐户ID
        /// </summary>
        public string userid { get; set; }
        /// <summary>
        /// 帐户秘密
        /// </summary>
        public string pw { get; set; }
        /// <summary>
        /// 登录方式
        /// </summary>
        public string login_type { get; set; }
        /// <summary>
        /// 登录类型数据
        /// </summary>
        public string type_data { get; set; }
    }
}
