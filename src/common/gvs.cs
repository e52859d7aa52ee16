/*
 * Static helpers shared across the program. mainfrm is the route by which frmSearch_multi and
 * frmDefaultSet reach the main form and its searchobj, so it must be assigned before either form
 * is built. The three methods keep no state: they test a model name, test reachability by ping and
 * check IPv4 text.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace iConfig.Common
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public class gvs
    {
        public static mainForm mainfrm;

        //新协议的机型（CX系列）
        public static bool isNewDevtype(string devtype)
        {
            return devtype != null && devtype.Trim().ToUpper().EndsWith("CX");
        }

        //ping目标地址，timeout秒内，最多尝试times次
        public static bool TestNetConnected(string ip, int timeout, int times)
        {
            // Each try uses a new Ping that waits timeout seconds. An exception is logged and
            // counts as a failed try. So times of 0 or less gives false without pinging, and the
            // longest wait is about times × timeout seconds.
            for (int i = 0; i < times; i++)
            {
                try
                {
                    using (Ping ping = new Ping())
                    {
                        if (ping.Send(ip, timeout * 1000).Status == IPStatus.Success)
                        {
                            return true;
                        }
                    }
                }
                catch (System.Exception err)
                {
                    LOG.LogOut.Error(err.ToString());
                }
            }
            return false;
        }

        public static bool CheckIPAddr(string ip)
        {
            IPAddress addr;
            // IPAddress.TryParse alone accepts short forms, so four dot-separated parts are also
            // required; "10.1" fails here. Null also gives false.
            return ip != null && ip.Split('.').Length == 4 && IPAddress.TryParse(ip, out addr);
        }
    }
}
