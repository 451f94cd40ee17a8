namespace Model
{
    /// <summary>
    /// 用于保存运行中的策略信息
    /// </summary>
    public class RunModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 策略id
        /// </summary>
        public long strategy_id { get; set; }
        /// <summary>
        /// 策略提供者
        /// </summary>
        public long owner_id { get; set; }
        /// <summary>
        /// 策略名称
        /// </summary>
        public string strategy_name { get; set; }
        /// <summary>
        /// 子策略名称
        /// </summary>
        public string child_name { get; set; }
        /// <summary>
        /// 帐号id
        /// </summary>
        public string userid { get; set; }
        /// <summary>
        /// 帐号代码
        /// </summary>
        public string brokerid { get; set; }
        /// <summary>
        /// 帐号公司
        /// </summary>
        public string company { get; set; }
        /// <summary>
        /// 帐号秘密
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// 下单交易所代码
        /// </summary>
        public string slops { get; set; }
        /// <summary>
        /// 下单比例
        /// </summary>
        public int volume_multiply { get; set; }
        /// <summary>
        /// 下单总开关
        /// </summary>
        public int dc { get; set; }
        /// <summary>
        /// 下单账户开关
        /// </summary>
        public int inuse { get; set; }
        /// <summary>
        /// 运行实例
        /// </summary>
        public string runserver { get; set; }
      
    }
}
