/*
 * Plain data holders: udpPackage pairs an ip and port with integer fields, and udpTarget holds an
 * array of them.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Management;
using System.Timers;
using System.Data.SQLite;


namespace Device_Manager
{
    public class udpPackage
    {
        public string ip;
        public int port;
        public int iapaddr;
        public int bakaddr;
        public uint iapstate;
        public uint iapanomaly;
        public int zerohandstag;
        public int iapautoid;
    }

    public class udpTarget
    {
        /// <summary>
        /// Null until assigned, since nothing here initializes it.
        /// </summary>
        public udpPackage[] udpTargetBak;
    }
}
