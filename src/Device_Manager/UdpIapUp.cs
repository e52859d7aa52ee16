/*
 * Upgrades the firmware of several network devices at once over UDP, with Modbus-style requests
 * (function 3 reads, function 16 writes) sent to the broadcast address on port 502 and devices
 * told apart by unit id. UdpManager loads the code image, builds one udpPackage per device and
 * hands them to a UdpIapUp. Its iapupdata runs three phases: prepare each device (version check,
 * login, target, file record), send every data package to each device still in play, then finish
 * each one by resending lost packages and polling its state. A target's zerohandstag marks whether
 * it is still in play, and mainForm.formupstate holds the result per index.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using iConfig;
using iConfig.Language;
using iConfig.Models;

namespace Device_Manager
{
    /// <summary>
    /// UDP升级管理：多台网络设备，每台一个udpPackage
    /// </summary>
    public class UdpManager
    {
        /// <summary>
        /// Filled by GetUpdateFile, which must run before updatestart because the image and its CRC
        /// are taken from here.
        /// </summary>
        public byte[] Aescodebyte;
        private mainForm mf;
        private string psn, ver;
        private Device[] devs;
        private string[] addrs;
        private int ilevel;

        /// <summary>
        /// devs and addrs are paired by index; addrs needs at least as many entries as devs, each a
        /// decimal address.
        /// </summary>
        public UdpManager(mainForm mf, string psn, Device[] devs, string[] addrs, int ilevel, string ver)
        {
            this.mf = mf;
            this.psn = psn;
            this.devs = devs;
            this.addrs = addrs;
            this.ilevel = ilevel;
            this.ver = ver;
        }

        public void GetUpdateFile(string path)
        {
            Aescodebyte = fatherUpData.LoadCode(path);
        }

        public void updatestart(fatherUpData father)
        {
            // Any other engine type throws InvalidCastException here, outside the try below.
            UdpIapUp up = (UdpIapUp)father;
            int n = devs.Length;
            up.mainform = mf;
            up.targetnum = ilevel;
            up.filever = fatherUpData.VerBytes(ver);
            up.filedata = Aescodebyte;
            up.filecrc = SguFileCls.CRC32Ret4(Aescodebyte);
            up.DspPackageNum = new int[n];
            up.target.udpTargetBak = new udpPackage[n];
            for (int i = 0; i < n; i++)
            {
                int addr = Convert.ToInt32(addrs[i]);
                // The parsed address serves as both unit id and bakaddr; the autoid only depends
                // on whether the version string equals the main form's unknown-version text.
                up.target.udpTargetBak[i] = new udpPackage { ip = devs[i].Ipaddr, port = 502, iapaddr = addr, bakaddr = addr, iapautoid = ver == mf.strUnknow ? 42405 : 170 };
            }
            // Every device starts as failed; only a successful finish sets its entry to 4, so a
            // stop or an exception leaves the rest at 1.
            mf.formupstate = Enumerable.Repeat(1, n).ToArray();   //1 失败，4 成功
            try
            {
                up.iapupdata();
            }
            catch (Exception ex)
            {
                iConfig.LOG.LogOut.Error(ex.ToString());
                mf.memoEditAppend(LanType.getText("msgUpExit4", "upgrade failure,exit."), 2);
            }
        }
    }

    /// <summary>
    /// IAP V2 升级（UDP）：帧发往 broadcastip:502，单元号为设备地址
    /// </summary>
    public class UdpIapUp : fatherUpData
    {
        public mainForm mainform;
        public udpTarget target = new udpTarget();
        public byte[] filever = new byte[30];
        public byte[] filedata;
        public byte[] filecrc = new byte[4];
        public int targetnum = 0;
        public int filepkglen = 208;
        public int iaptimeout = 5;
        private string appVer;
        private bool facestop = false;

        public UdpIapUp(string sguAppVer)
        {
            this.appVer = sguAppVer;
        }

        public override void timerStopTick()
        {
            // facestop is set before the logouts so trans still sends them, one attempt each,
            // although iapstop is set.
            facestop = true;
            if (target.udpTargetBak == null) return;
            foreach (udpPackage p in target.udpTargetBak)
            {
                hands(p, 0x55);
            }
        }

        public void iapupdata()
        {
            // The retry count is taken from the IAP configuration at the start of each run.
            UPDATE_SEC_OUT = mainform.objDevSearchList.objIapCfgInfo.ireSentPackNum;
            udpPackage[] all = target.udpTargetBak;
            for (int i = 0; i < all.Length && !iapstop; i++)
            {
                // A device that fails any step of prepare gets 0 and receives no data packages.
                all[i].zerohandstag = prepare(all[i]) ? 1 : 0;
            }
            // Ceiling division: a 1000-byte image with 208-byte packages gives (1000+207)/208 = 5
            // packages, the last at offset 832 with 168 bytes.
            int tol = (filedata.Length + filepkglen - 1) / filepkglen;
            for (int no = 1; no <= tol && !iapstop; no++)
            {
                int offset = (no - 1) * filepkglen;
                byte[] pkg = package(no, offset, Math.Min(filepkglen, filedata.Length - offset));
                show(0, LanType.getText("msgUpSet4", "Send upgrade data,the package serial number:") + " " + no + "/" + tol, 1);
                foreach (udpPackage p in all)
                {
                    // A failed write drops only that device for the remaining packages; the others
                    // carry on.
                    if (p.zerohandstag == 1 && !write(p.iapaddr, 20044, pkg))
                    {
                        p.zerohandstag = 0;
                        show(p.iapaddr, LanType.getText("msgUpExit2", "Failed to Loop send data, exit."), 2);
                    }
                }
                // Progress counter for the interface, capped at the file length after the last
                // package.
                upgradedfilelen = Math.Min(no * filepkglen, filedata.Length);
            }
            // Index i of formupstate matches index i of udpTargetBak, which follows the order of
            // devs.
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].zerohandstag == 1 && !iapstop && finish(all[i]))
                {
                    mainform.formupstate[i] = 4;
                    show(all[i].iapaddr, LanType.getText("msgUpExit6", "Upgrade successful,exit."), 2);
                }
                else
                {
                    // Reached for devices dropped earlier, devices that failed in finish, and
                    // every device once iapstop is set.
                    show(all[i].iapaddr, LanType.getText("msgUpExit4", "upgrade failure,exit."), 2);
                }
            }
        }

        //协议版本、登录、目标、升级文件信息，状态应为2（升级中）
        private bool prepare(udpPackage p)
        {
            byte[] r = read(p.iapaddr, 19999, 2);
            if (r == null)
            {
                show(p.iapaddr, LanType.getText("msgUpFail2", "Communication failed! Failed to read the upgrade protocol version of device."), 2);
                return false;
            }
            // Bytes are weighted 16, 1, 4096, 256: bytes 1, 0, 2, 0 give 16 + 8192 = 8208, the
            // only version accepted.
            int ver = r[2] * 4096 + r[3] * 256 + r[0] * 16 + r[1];
            show(p.iapaddr, LanType.getText("msgUpRead0", "Read the upgrade protocol version of device:") + Convert.ToString(ver, 16), 1);
            if (ver != 8208)
            {
                show(p.iapaddr, LanType.getText("msgUpNoData1", "No corresponding upgrade version."), 2);
                return false;
            }
            // The 20018 write carries the target level from targetnum and the device address in
            // its last byte.
            if (!hands(p, 0xAA) || !write(p.iapaddr, 20018, new byte[] { 0, (byte)targetnum, 0xFF, 0xFF, 0, (byte)p.iapaddr }))
            {
                return false;
            }
            // Record layout: bytes 0-29 version, 31 the low byte of autoid, 33 set to 1, 34-37
            // CRC, 38-41 length in words() order, 42-43 package size and 44-45 package count high
            // byte first; bytes 30 and 32 stay 0, and the 46 bytes go out as 23 registers.
            byte[] rec = new byte[46];
            Array.Copy(filever, rec, 30);
            rec[31] = (byte)p.iapautoid;
            rec[33] = 1;
            Array.Copy(filecrc, 0, rec, 34, 4);
            Array.Copy(words(filedata.Length), 0, rec, 38, 4);
            int tol = (filedata.Length + filepkglen - 1) / filepkglen;
            rec[42] = (byte)(filepkglen / 256);
            rec[43] = (byte)(filepkglen % 256);
            rec[44] = (byte)(tol / 256);
            rec[45] = (byte)(tol % 256);
            show(p.iapaddr, LanType.getText("msgUpSet0", "Set upgrade data:"), 1);
            // Short-circuit order means the state is read only after the record write succeeded.
            return write(p.iapaddr, 20021, rec) && state(p) && p.iapstate == updata.UPDATE_STATE_IAPING;
        }

        //补发缺包，再查询状态直到成功(4)或故障(3)
        private bool finish(udpPackage p)
        {
            // Each round reads the first lost package the device reports: number, offset, length
            // and, in bytes 8-9, a remaining count. It resends that package without checking the
            // write, and stops on a zero count or number or after 1000 rounds.
            for (int k = 0; k < 1000 && !iapstop; k++)
            {
                byte[] r = read(p.iapaddr, 20170, 5);
                if (r == null) return false;
                int lostno = r[0] * 256 + r[1];
                // Low word first, high byte first within each word, the inverse of words(): bytes
                // 00 D0 00 00 give 208.
                int lostaddr = r[3] | r[2] << 8 | r[5] << 16 | r[4] << 24;
                if (r[8] * 256 + r[9] == 0 || lostno == 0) break;
                show(p.iapaddr, LanType.getText("msgUpSet5", "Complement package:Send upgrade data,the package serial number: ") + lostno, 1);
                write(p.iapaddr, 20044, package(lostno, lostaddr, r[6] * 256 + r[7]));
            }
            // Up to 100 polls one second apart, so a device has about 100 seconds to report
            // success before it counts as failed.
            for (int k = 0; k < 100 && !iapstop; k++)
            {
                if (!state(p) || p.iapstate == updata.UPDATE_STATE_ERROR) return false;
                if (p.iapstate == updata.UPDATE_STATE_SUCC) return true;
                Thread.Sleep(1000);
            }
            return false;
        }

        private bool state(udpPackage p)
        {
            byte[] r = read(p.iapaddr, 20004, 3);
            if (r == null)
            {
                show(p.iapaddr, LanType.getText("msgUpRead2", "Failed to inquires the upgrade state."), 2);
                return false;
            }
            // State comes from the first two bytes; the anomaly word is decoded low word first
            // like the lost-package offset.
            p.iapstate = (uint)(r[0] * 256 + r[1]);
            p.iapanomaly = (uint)(r[3] | r[2] << 8 | r[5] << 16 | r[4] << 24);
            show(p.iapaddr, LanType.getText("msgUpRead3", "upgrade state:") + p.iapstate + " " + LanType.getText("msgUpRead4", "Upgrade abnormal:") + p.iapanomaly, 1);
            return true;
        }

        //登录0xAA / 退出0x55
        private bool hands(udpPackage p, byte loadbyte)
        {
            show(p.iapaddr, loadbyte == 0xAA ? LanType.getText("msgUpSet3", "Send handshake login information.") : LanType.getText("msgUpSet2", "Send exit command."), 1);
            // 18 bytes make 9 registers; byte 1 carries the login or exit code and byte 11
            // iaptimeout.
            return write(p.iapaddr, 20009, new byte[] { 0, loadbyte, 161, 144, 117, 247, 9, 162, 199, 67, 0, (byte)iaptimeout, 0, 0, 0, 0, 0, 0 });
        }

        //数据包：包号、偏移、长度、数据（补齐为偶数字节）
        private byte[] package(int no, int offset, int len)
        {
            // An 8-byte header (number, offset in words() order, length) precedes the data, plus
            // one zero byte when len is odd: 167 data bytes give 8+167+1 = 176 bytes, 88
            // registers.
            byte[] pkg = new byte[8 + len + len % 2];
            pkg[0] = (byte)(no / 256);
            pkg[1] = (byte)(no % 256);
            Array.Copy(words(offset), 0, pkg, 2, 4);
            pkg[6] = (byte)(len / 256);
            pkg[7] = (byte)(len % 256);
            Array.Copy(filedata, offset, pkg, 8, len);
            return pkg;
        }

        //32位数，低字在前，字内高字节在前
        private static byte[] words(int v)
        {
            // For example 0x00012345 becomes 23 45 00 01.
            return new byte[] { (byte)(v >> 8), (byte)v, (byte)(v >> 24), (byte)(v >> 16) };
        }

        private byte[] read(int addr, int reg, int n)
        {
            byte[] r = trans(addr, new byte[] { 3, (byte)(reg / 256), (byte)(reg % 256), 0, (byte)n });
            // The reply PDU starts with the function code and a byte count; it is accepted only
            // when the count equals 2n and enough bytes follow, and the two header bytes are
            // stripped, so read(addr, 19999, 2) yields 4 bytes.
            return r != null && r.Length >= 2 + n * 2 && r[1] == n * 2 ? r.Skip(2).ToArray() : null;
        }

        private bool write(int addr, int reg, byte[] data)
        {
            byte[] pdu = new byte[6 + data.Length];
            pdu[0] = 16;
            pdu[1] = (byte)(reg / 256);
            pdu[2] = (byte)(reg % 256);
            // Register count and byte count each fit in one byte with the high count byte left 0,
            // so data must have even length and at most 255 bytes.
            pdu[4] = (byte)(data.Length / 2);
            pdu[5] = (byte)data.Length;
            Array.Copy(data, 0, pdu, 6, data.Length);
            return trans(addr, pdu) != null;
        }

        //一次请求：MBAP + 单元号 + PDU，回复的PDU（不含单元号），失败重试 UPDATE_SEC_OUT 次
        private byte[] trans(int addr, byte[] pdu)
        {
            byte[] frame = new byte[7 + pdu.Length];
            // Transaction and protocol ids stay 0; the length byte counts the unit id plus the
            // PDU.
            frame[5] = (byte)(pdu.Length + 1);
            frame[6] = (byte)addr;
            Array.Copy(pdu, 0, frame, 7, pdu.Length);
            // Frames go to the search's broadcast address rather than a device's own IP, so the
            // unit id check below picks out the right reply.
            IPEndPoint to = new IPEndPoint(IPAddress.Parse(mainform.searchobj.broadcastip), 502);
            bool detail = pdu[1] * 256 + pdu[2] != 20044;   //数据包不逐帧显示
            // After timerStopTick each request gets one attempt, otherwise UPDATE_SEC_OUT
            // attempts.
            for (int i = 0; i < (facestop ? 1 : UPDATE_SEC_OUT); i++)
            {
                if (iapstop && !facestop) return null;
                try
                {
                    using (UdpClient udp = new UdpClient())
                    {
                        udp.EnableBroadcast = true;
                        // No answer within one second raises SocketException, which is swallowed,
                        // and the next attempt resends with a new socket.
                        udp.Client.ReceiveTimeout = 1000;
                        if (detail) show(0, LanType.getText("msgUpSend", "Send: ") + updata.arrayToString(frame, frame.Length), 1);
                        udp.Send(frame, frame.Length, to);
                        IPEndPoint from = null;
                        byte[] r = udp.Receive(ref from);
                        // A reply from another unit or for another function ends this attempt
                        // without a second receive, and the frame is sent again.
                        if (r.Length > 7 && r[6] == addr && (r[7] & 0x7F) == pdu[0])
                        {
                            if (detail) show(0, LanType.getText("msgUpRev", "Receive: ") + updata.arrayToString(r, r.Length), 1);
                            // An exception reply passes the masked check but fails this one,
                            // giving null at once without further attempts; a normal reply is
                            // returned from its function code on.
                            return r[7] == pdu[0] ? r.Skip(7).ToArray() : null;
                        }
                    }
                }
                catch (SocketException)
                {
                }
            }
            show(addr, LanType.getText("msgUpNoData0", "No data is returned, please check the communication."), 2);
            return null;
        }

        private void show(int addr, string text, int ibox)
        {
            // Each line gets a millisecond timestamp and an address prefix unless addr is 0; ibox
            // is passed through to memoEditAppend.
            mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + (addr != 0 ? LanType.getText("column_devaddr", "Address: ") + addr + ", " : "") + text, ibox);
        }
    }
}
