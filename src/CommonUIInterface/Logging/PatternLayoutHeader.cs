/*
 * A log4net pattern layout that builds a default banner header when none is set at construction.
 * The banner includes a product title, the construction time, the company and the informational
 * version from the assembly info. Both constructors apply the same check. A Header assigned
 * afterwards, for example by configuration, replaces this banner.
 */
using log4net.Layout;
using CommonUIInterface.Properties;
using System;
using System.Globalization;

namespace CommonUIInterface.Logging
{
    public class PatternLayoutHeader : PatternLayout
    {
        public PatternLayoutHeader() : base()
        {
            if (Header == null || Header.Length == 0)
            {
                setDefaultHeader();
            }
        }

        public PatternLayoutHeader(string pattern) : base(pattern)
        {
            if (Header == null || Header.Length == 0)
            {
                setDefaultHeader();
            }
        }

        private void setDefaultHeader()
        {
            MyAssemblyInfo myAssemblyInfo = new MyAssemblyInfo();
            Header += "*********************************************************************************" + "\r\n";
            Header += "                          --- AMS Machine Studio ---" + "\r\n";
            Header += "=================================================================================" + "\r\n";
            Header += "\r\n";
            // The timestamp is fixed when the layout object is constructed and is formatted with
            // the current culture.
            Header += " Date:          " + DateTime.Now.ToString(CultureInfo.CurrentCulture) + "\r\n";
            Header += " Company:       " + myAssemblyInfo.Company + "\r\n";
            Header += "\r\n";
            Header += " Release:       " + myAssemblyInfo.InformationalVersion + "\r\n";
            Header += "\r\n";
            // Each line ends with CRLF, including the closing rule, so the first log entry starts
            // on a new line.
            Header += "*********************************************************************************" + "\r\n";
        }
    }
}
