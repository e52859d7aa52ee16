/*
 * Plain data holders for one searched device: serial number, address, type, IP, new address and
 * IP, version strings, and one point-data object per protocol, each created empty with the device.
 * String fields start as "" rather than null, so callers can compare or concatenate them without
 * null checks.
 */
using System;
using System.Collections;

namespace iConfig.Models
{
    /// <summary>
    /// 一台设备
    /// </summary>
    public class Device
    {
        public int Did;
        public string Sn = "";
        public int Addr;
        public string Devtype = "";
        public string Ipaddr = "";
        public string Channelname = "";
        public int Newaddr;
        public string Newipaddr = "";
        public bool ConfirmSearchFlag;
        public string BeforeUpVer = "";
        public string sVersion = "";
        public DevPoint devpoint = new DevPoint();
        public NewPoint newpoint = new NewPoint();
    }

    /// <summary>
    /// 设备点表数据（旧协议）
    /// </summary>
    public class DevPoint
    {
        public Hashtable HsInfoView = new Hashtable();
        public DateTime time_5000;
        public int bcEtotal_30037;
        public int language_30036;
    }

    /// <summary>
    /// 设备点表数据（新协议）
    /// </summary>
    public class NewPoint
    {
        public int altitude_30112;
    }
}
