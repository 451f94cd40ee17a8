using System;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace C2FutureClient
{
    /// <summary>
    /// The broker list shipped next to the exe (broker.xml): name, broker id (or ids separated by
    /// commas), trade address and market-data address of each broker.
    /// </summary>
    public class BrokerXml
    {
        static readonly string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "broker.xml");

        /// <summary>
        /// One table row a broker, cells in the order name, id, trade address, market-data address.
        /// </summary>
        public string GetListHtml()
        {
            if (!File.Exists(FileName))
            {
                return string.Empty;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(FileName);
            StringBuilder html = new StringBuilder();
            foreach (XmlElement broker in doc.SelectNodes("/brokers/broker"))
            {
                html.Append("<tr>");
                foreach (string attr in new string[] { "name", "id", "td_addr", "md_addr" })
                {
                    html.Append("<td>" + SecurityElement.Escape(broker.GetAttribute(attr)) + "</td>");
                }
                html.Append("</tr>");
            }
            return html.ToString();
        }
    }
}
