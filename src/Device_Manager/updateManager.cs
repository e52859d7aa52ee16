/*
 * Holds the base shared by the upgrade engines and the serial/TCP upgrade setup. fatherUpData
 * carries the stop flag, progress counters and retry count read by both engines, plus helpers for
 * the 30-byte version field and for loading the code image from an SGU file. updateManager parses
 * its part entries into per-target arrays of an updata, fills in image, CRC and line settings,
 * then runs it. GetUpdateFile must be called first, and thismf must be set before updatestart.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using iConfig;
using iConfig.Language;

namespace Device_Manager
{
    /// <summary>
    /// 升级引擎的基类（串口/TCP的updata，UDP的UdpIapUp），界面线程读取其进度并可停止
    /// </summary>
    public class fatherUpData
    {
        public bool iapstop = false;           //停止升级
        public int upgradedfilelen = 0;        //已发送的文件长度
        public int levelonepagno = 0;          //一级向下发包计数
        public int[] DspPackageNum = new int[1];
        public int UPDATE_SEC_OUT = 10;        //通讯重试次数

        /// <summary>
        /// Does nothing here; UdpIapUp overrides it to log every target out.
        /// </summary>
        public virtual void timerStopTick()
        {
        }

        //升级文件版本，30字节，不足补0
        public static byte[] VerBytes(string ver)
        {
            // ASCII bytes, at most 30, zero-padded: "V1.2" fills 4 bytes and leaves 26 zeros, null
            // gives 30 zeros, and non-ASCII characters become '?'.
            byte[] b = new byte[30];
            byte[] s = Encoding.ASCII.GetBytes(ver ?? "");
            Array.Copy(s, b, Math.Min(s.Length, 30));
            return b;
        }

        //解析SGU文件，返回解密后的代码区
        public static byte[] LoadCode(string path)
        {
            // A null analysis result throws before any file is read.
            if (SguFileCls.sguAnaly(path, Application.StartupPath) == null)
            {
                throw new Exception("File error");
            }
            // Only the bare file name is kept: "C:\fw\a.sgu" reads "a.bin" from the application
            // folder.
            return BinFile.Read(Application.StartupPath + "\\" + Path.GetFileNameWithoutExtension(path.Replace('\\', '/')) + ".bin");
        }
    }

    /// <summary>
    /// 串口/TCP升级管理：按 "级数,地址,自动升级标志" 准备updata并执行
    /// </summary>
    public class updateManager
    {
        public mainForm thismf;
        public byte[] Aescodebyte;
        private int ilevel, itarget, icmd;
        private string[] part;
        private string ver;

        public updateManager(int ilevel, int itarget, int icmd, string[] part, string ver)
        {
            this.ilevel = ilevel;
            this.itarget = itarget;
            this.icmd = icmd;
            this.part = part;
            this.ver = ver;
        }

        public void GetUpdateFile(string path)
        {
            Aescodebyte = fatherUpData.LoadCode(path);
        }

        public void updatestart(fatherUpData father)
        {
            // Any other engine type throws InvalidCastException here, outside the try below.
            updata up = (updata)father;
            int n = part.Length;
            up.mainform = thismf;
            up.channelType = LanType.channeltype;
            up.channelId = new int[n];
            up.iapaddr = new int[n];
            up.iapautoid = new int[n];
            for (int i = 0; i < n; i++)
            {
                // Each entry needs three comma-separated integers, stored as channelId, iapaddr
                // and iapautoid: "1,3,0" gives 1, 3, 0; fewer fields throw outside the try.
                string[] s = part[i].Split(',');
                up.channelId[i] = Convert.ToInt32(s[0]);
                up.iapaddr[i] = Convert.ToInt32(s[1]);
                up.iapautoid[i] = Convert.ToInt32(s[2]);
            }
            // All targets start in play, while all results start as failed (1) further down.
            up.zerohandstag = Enumerable.Repeat(1, n).ToArray();
            up.iapstate = new uint[n];
            up.iapanomaly = new uint[n];
            up.DspPackageNum = new int[n];
            up.targetnum = ilevel;
            // With itarget 0 the first entry's address is used.
            up.targetaddr = itarget != 0 ? itarget : up.iapaddr[0];
            up.iapcmd = icmd;
            up.bitrate = thismf.searchobj.baudRate;
            up.upBroadcastInterval = thismf.objDevSearchList.objIapCfgInfo.iBroadcastInterval;
            up.filever = fatherUpData.VerBytes(ver);
            up.filedata = Aescodebyte;
            up.filelen = Aescodebyte.Length;
            up.filecrc = SguFileCls.CRC32Ret4(Aescodebyte);
            thismf.formupstate = Enumerable.Repeat(1, n).ToArray();   //1 失败，4 成功
            try
            {
                up.iapupdata(null);
            }
            catch (Exception ex)
            {
                iConfig.LOG.LogOut.Error(ex.ToString());
                thismf.memoEditAppend(LanType.getText("msgUpExit4", "upgrade failure,exit."), 2);
            }
        }
    }

    /// <summary>
    /// 二进制文件读写
    /// </summary>
    public static class BinFile
    {
        public static byte[] Read(string path)
        {
            return File.ReadAllBytes(path);
        }

        public static void Write(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }
    }
}
