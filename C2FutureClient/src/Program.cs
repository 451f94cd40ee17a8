/*
 * Starts the client: creates the main web form and a DataCenter that point at each other, which
 * also sets DataCenter's static main so callbacks reach the form, then runs it.
 */
using System;
using System.Windows.Forms;

namespace C2FutureClient
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            WebMain mainipage = new WebMain();
            DataCenter service = new DataCenter(mainipage);
            mainipage.m_dataCenter = service;
            Application.Run(mainipage);
            Application.ExitThread();
        }
    }
}
