/*
 * Settings and progress for one device search. It holds serial-port parameters that default to
 * 9600 baud, 8 data bits, no parity and one stop bit. It also holds an address range of 1 to 247,
 * IP range and network fields, counters, and retry and timing values. The two static tables are
 * shared by all searches: type code to type name, and serial number to Device.
 */
using System;
using System.Collections;
using System.IO.Ports;

namespace iConfig.Models
{
    /// <summary>
    /// 搜索设置（通道、地址段、IP段、计数、重试与延时）
    /// </summary>
    public class searchObj
    {
        public static Hashtable DeviceType = new Hashtable();    //类型码 -> 类型名
        public static Hashtable SearchDevHash = new Hashtable(); //SN -> Device

        public string comPort = "";
        public int baudRate = 9600;
        public Parity parity = Parity.None;
        public int dataBits = 8;
        public StopBits stopBits = StopBits.One;

        public int beginaddr = 1;
        public int endaddr = 247;
        public string beginip = "";
        public string endip = "";
        public int searchAllIpCounts;

        public string currentip = "";
        public string subnets = "";
        public string defaultGateway = "";
        public string broadcastip = "";

        public int currSearchCount;
        public int successCount;
        public int retrytimes = 3;
        public int ReplyMaxDelayTime = 3000;
        public int BroadcastInterval = 300;
        public DateTime beginTime = DateTime.Now;
    }
}
