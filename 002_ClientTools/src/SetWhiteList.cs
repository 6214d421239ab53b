using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;

namespace ClientTools
{
    /// <summary>
    /// Reads ClientInfo.xml: the external addresses a class needs (root/whiteList), opened in the
    /// Windows firewall while logged in, and whether the paper-pen classroom is installed
    /// (root/zbkt).
    /// </summary>
    public class SetWhiteList
    {
        public static bool iszbkt = false;

        public delegate void ChangeButtonStateDelegate(object sender, AddressUpdateEventArgs e);
        public event ChangeButtonStateDelegate ChangeButtonStateEvent;

        /// <summary>
        /// Type 0 hides the paper-pen button, 1 shows it.
        /// </summary>
        public class AddressUpdateEventArgs : EventArgs
        {
            public int Type { get; set; }
        }

        private const string RuleName = "ClientTools WhiteList";
        private string addresses = "";
        private Common common = new Common();

        /// <summary>
        /// Keeps the comma-separated addresses of root/whiteList.
        /// </summary>
        public void getBeforeWhiteList()
        {
            addresses = string.Join(",", ReadNode("whiteList").Split(',').Select(a => a.Trim()).Where(a => a.Length > 0));
        }

        public void EntryFun()
        {
            iszbkt = ReadNode("zbkt") == "1";
            ChangeButtonStateEvent?.Invoke(this, new AddressUpdateEventArgs { Type = iszbkt ? 1 : 0 });
        }

        /// <summary>
        /// On a login code: reads ClientInfo.xml again (the addresses and the paper-pen flag, whose
        /// event is raised), then opens the addresses in the firewall, replacing the rule of an
        /// earlier login.
        /// </summary>
        public void getWhiteList()
        {
            getBeforeWhiteList();
            EntryFun();
            if (addresses.Length == 0)
            {
                return;
            }
            try
            {
                Netsh("delete rule name=\"" + RuleName + "\"");
                if (Netsh("add rule name=\"" + RuleName + "\" dir=out action=allow remoteip=" + addresses) != 0)
                {
                    common.WriteLog("whitelist not opened: " + addresses);
                }
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }
        }

        public void removeWhiteList()
        {
            try
            {
                Netsh("delete rule name=\"" + RuleName + "\"");
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
            }
        }

        private static int Netsh(string rule)
        {
            ProcessStartInfo info = new ProcessStartInfo("netsh", "advfirewall firewall " + rule);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// The node's text, or "" (logged) when the file or node is missing. The path rule is
        /// MainWindow.ReadXmlNode's.
        /// </summary>
        private string ReadNode(string name)
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory.Replace("plugins", "ClientInfo.xml").TrimEnd('\\').TrimEnd('/');
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(path);
                return xDoc.SelectSingleNode("root/" + name).InnerText.Trim();
            }
            catch (Exception ex)
            {
                common.WriteLog(ex);
                return "";
            }
        }
    }
}
