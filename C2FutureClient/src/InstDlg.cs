/*
 * Shows a web page for picking contracts. On first load it fills the page with every contract and
 * the user's saved selection. On OK it writes the page's chosen ids to the INI file under the
 * user's section. The page address comes from the Host app setting, and the page must provide the
 * btOK and ids elements and the InitInstDialog script.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Util;
using Ctp;
using System.Configuration;

namespace C2FutureClient
{
    public partial class InstDlg : Form
    {
        /// <summary>
        /// DocumentCompleted can fire more than once for one page, so this flag makes the setup run
        /// only the first time.
        /// </summary>
        bool bDocCompleted = false;
        private string m_UserId = string.Empty;
        List<InstInfo> m_lstInstInfo;
        public InstDlg(List<InstInfo> lstInst, string UserId)
        {
            m_UserId = UserId;
            m_lstInstInfo = lstInst;
            InitializeComponent();

            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            ////加载地址
            string strHost = ConfigurationManager.AppSettings["Host"];
            if (string.IsNullOrEmpty(strHost))
            {
                MessageBox.Show("配置文件错误,未设置Host");
                return;
            }

            // A Host without a trailing slash gets one, so the relative page path joins correctly.
            if (strHost.Substring(strHost.Length - 1) != "/")
            {
                strHost += "/";
            }
            this.broswer_inst.Url = new Uri(strHost + "WebClient/ShowInst.html");
        }

        private void InstDlg_Load(object sender, EventArgs e)
        {

        }

        private void broswer_inst_Completed(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (bDocCompleted)
            {
                return;
            }
            bDocCompleted = true;

            //动态添加脚本事件            
            HtmlDocument doc = this.broswer_inst.Document;
            HtmlElement OKBtn = doc.GetElementById("btOK");
            if (OKBtn != null)
            {
                OKBtn.Click += HtmlOK_Click;
            }

            //插入合约
            string strFmt1 = "<tr rel=\"{0} {1}\"><td>{0}</td><td>{1}</td><td><span rel=\"{0}\" class=\"add_s\">8</span></td></tr>";
            string strFmt2 = "<tr><td>{0}</td><td><span rel=\"{0}\" class=\"del_s\">r</span></td></tr>";
            StringBuilder strListAll = new StringBuilder();
            StringBuilder strListSel = new StringBuilder();
            // With no contract list nothing is injected, not even the saved selection.
            if (m_lstInstInfo != null)
            {
                for (int i = 0; i < m_lstInstInfo.Count; i++)
                {
                    strListAll.Append(string.Format(strFmt1, m_lstInstInfo[i].InstId, m_lstInstInfo[i].InstName));
                }

                //读取合约配置
                string strInitId = CommonMethod.toString(INIHelper.Read(m_UserId, "inst"));
                string[] strInstArr = strInitId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strInstArr.Length; i++)
                {
                    strListSel.Append(string.Format(strFmt2, strInstArr[i]));
                }

                try
                {
                    object[] val = new object[] { strListAll.ToString(), strListSel.ToString() };
                    // Depends on the page defining the script function InitInstDialog. An exception
                    // here is shown, and the dialog stays open without data.
                    this.broswer_inst.Document.InvokeScript("InitInstDialog", val);
                    bDocCompleted = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("初始化合约错误:" + ex.Message);
                }
            }
        }

        public void HtmlOK_Click(object sender, System.EventArgs e)
        {
            HtmlDocument doc = this.broswer_inst.Document;
            HtmlElement ids = doc.GetElementById("ids");
            if (ids != null)
            {
                // The page keeps the chosen ids in the value of element ids; that value is trimmed
                // and saved, and the dialog closes with OK only when the element exists.
                string strInst = ids.GetAttribute("value").Trim();
                INIHelper.Write(m_UserId, "inst", strInst);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show("无法保存");
            }
        }
    }
}
