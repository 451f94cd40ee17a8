/*
 * Runs a login dialog built on a web page whose address comes from the Host setting. On first load
 * it fills the fields from the last saved account, asks the page to build its broker list and
 * hooks the OK button. On OK it logs in to market data and then trading through DataCenter. Only
 * after both succeed does it save the account details and close with OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Model;
using Util;
using Ctp;
using System.Configuration;

namespace C2FutureClient
{
    public partial class WebLogin : Form
    {
        /// <summary>
        /// Shared with the caller; a successful login stores the account in its m_Account.
        /// </summary>
        public DataCenter m_datacenter;
        bool bDocCompleted = false;
        public WebLogin(DataCenter datacenter)
        {
            m_datacenter = datacenter;
            InitializeComponent();     
       
            ////加载地址
            string strHost = ConfigurationManager.AppSettings["Host"];
            if (string.IsNullOrEmpty(strHost))
            {
                MessageBox.Show("配置文件错误,未设置Host");
                return;
            }

            if (strHost.Substring(strHost.Length - 1) != "/")
            {
                strHost += "/";
            }
            this.broswer_login.Url = new Uri(strHost + "WebClient/wf_ctplogin.aspx");
        }
        
        /// <summary>
        /// Guarded by bDocCompleted because DocumentCompleted can fire several times for one page.
        /// </summary>
        private void broswer_login_Completed(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (bDocCompleted)
            {
                return;
            }
            bDocCompleted = true;

            //从持久化数据加载默认值            
            HtmlDocument doc = this.broswer_login.Document;

            //默认帐号
            string defaultUser = CommonMethod.toString(INIHelper.Read("account", "default"));
            // The saved login is user|broker id|broker name|trading address|market address under
            // the default user's section, as HtmlOK_Click writes it. The password is not part of
            // it, and the fields are filled only when exactly five parts are found.
            string[] strLogin = CommonMethod.toString(INIHelper.Read(defaultUser, "login")).Trim().Split(new char[] { '|' });
            if (strLogin.Count() == 5)
            {
                HtmlElement user_id = doc.GetElementById("user_id");
                if (user_id != null) user_id.SetAttribute("value", strLogin[0]);

                HtmlElement broker_id = doc.GetElementById("broker_id");
                if (broker_id != null) broker_id.SetAttribute("value", strLogin[1]);

                HtmlElement broker_name = doc.GetElementById("broker_name");
                if (broker_name != null) broker_name.SetAttribute("value", strLogin[2]);

                HtmlElement td_addr = doc.GetElementById("td_addr");
                if (td_addr != null) td_addr.SetAttribute("value", strLogin[3]);

                HtmlElement md_addr = doc.GetElementById("md_addr");
                if (md_addr != null) md_addr.SetAttribute("value", strLogin[4]);
            }

            //注册地址
            string strListHtml = new BrokerXml().GetListHtml();
            HtmlElement tBroker = doc.GetElementById("tBroker");
            // initBrokerList is called only when the page has a tBroker element and BrokerXml
            // produced some HTML.
            if (tBroker != null && !string.IsNullOrEmpty(strListHtml))
            {
                object[] val = new object[] { strListHtml };
                this.broswer_login.Document.InvokeScript("initBrokerList", val);
            }
                       
            //动态添加脚本事件            
            HtmlElement OKBtn = doc.GetElementById("btOK");
            if (OKBtn != null)
            {
                OKBtn.Click += HtmlOK_Click;
            }
        }

        public void HtmlOK_Click(object sender, System.EventArgs e)
        {
            HtmlDocument doc = this.broswer_login.Document;

            HtmlElement broker_name = doc.GetElementById("broker_name");
            HtmlElement broker_id = doc.GetElementById("broker_id");
            HtmlElement user_id = doc.GetElementById("user_id");
            HtmlElement user_pw = doc.GetElementById("user_pw");
            HtmlElement td_addr = doc.GetElementById("td_addr");
            HtmlElement md_addr = doc.GetElementById("md_addr");

            if (broker_id == null || user_id == null || user_pw == null || broker_name == null)
            {
                MessageBox.Show("无法保存");
                return;
            }

            //检测用户名和密码
            AccountModel userModel = new AccountModel();
            userModel.broker_name = broker_name.GetAttribute("value");
            userModel.broker_id = broker_id.GetAttribute("value");
            userModel.user_id = user_id.GetAttribute("value");
            userModel.user_pw = user_pw.GetAttribute("value");
            userModel.td_addr = td_addr.GetAttribute("value");
            userModel.md_addr = md_addr.GetAttribute("value");
            // Anything but a positive result from DoLogin leaves the dialog open; DoLogin has
            // already shown the error.
            if (DoLogin(userModel) <= 0)
            {
                return;
            }

            //保存默认帐号配置
            INIHelper.Write(userModel.user_id, "login", userModel.user_id + "|" + userModel.broker_id + "|" + userModel.broker_name + "|" + userModel.td_addr + "|" + userModel.md_addr);
            // Records which user's saved login to prefill next time.
            INIHelper.Write("account", "default", userModel.user_id);
           
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Tries the market-data login with each comma-separated broker id from last to first and
        /// stops at the first that works, so "A,B" tries B then A. LoginTd then repeats its own
        /// search over the list. Only a negative LoginTd result fails, so an already logged-in
        /// account (0) still counts as success. Returns 1 or -1.
        /// </summary>
        private int DoLogin(AccountModel userModel)
        {
            try
            {
                //先登录行情
                bool bFound = false;
                string[] strBrokerIDArr = userModel.broker_id.Split(new char[] { ',' });
                for (int i = strBrokerIDArr.Length - 1; i >= 0; i--)
                {
                    if (m_datacenter.LoginMd(strBrokerIDArr[i], userModel.md_addr) > 0)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    MessageBox.Show("登录行情失败.");
                    return -1;
                }

                int nRet = m_datacenter.LoginTd(userModel);
                if (nRet < 0)
                {
                    MessageBox.Show("提示：登录失败.");
                    return -1;
                }
                // After a new login, LoginTd has narrowed broker_id to the single id that worked,
                // and that is what gets saved. When the account was already logged in (0),
                // broker_id keeps the full list as typed.
                m_datacenter.m_Account = userModel;
                return 1;

            }
            catch (Exception ex)
            {
                MessageBox.Show("提示：登录失败," + ex.Message);
                return -1;
            }
        }
    }
}
