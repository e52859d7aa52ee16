/*
 * Upgrades device firmware over Modbus-style register reads (function 3) and writes (function 16),
 * and reports its steps to the main form's log pane and to log4net. iapupdata is the entry point.
 * It reads each device's upgrade-protocol version, logs in, and writes a header of version, CRC,
 * length, package size and package count. It then streams the file in numbered packages, resends
 * the packages the device reports lost, and polls state registers until a final state. All
 * register traffic goes through modbusread and modbuswrite, which retry UPDATE_SEC_OUT times and
 * return false at once when iapstop is set; modbuswrite also sets iapstop on an exception reply. A
 * nonzero targetnum sends the file to one target device that relays it downward, with iapaddr[0]
 * swapped for the target during the transfer, and the methods pass progress through shared fields,
 * so they must run in the order iapupdata calls them.
 */
using IapAtributeAnaly;
using iConfig;
using iConfig.Language;
using log4net;
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Device_Manager
{
    /// <summary>
    /// The per-device arrays (iapaddr, iapstate, iapanomaly, zerohandstag, iapautoid) are all
    /// indexed by the same device index, called addri in most methods. Fields such as dspOnceOnly,
    /// nret, curno and bitArray are not reset by iapupdata, so their values carry over if the same
    /// instance is run again.
    /// </summary>
    public class updata : fatherUpData
    {
        /// <summary>
        /// State codes as read into iapstate. stateShow turns codes 1 to 7 into text, and the
        /// polling loops compare iapstate against these constants.
        /// </summary>
        public const int UPDATE_STATE_NONE = 0;

        public const int UPDATE_STATE_NOIAP = 1;

        public const int UPDATE_STATE_IAPING = 2;

        public const int UPDATE_STATE_ERROR = 3;

        public const int UPDATE_STATE_SUCC = 4;

        /// <summary>
        /// State 5 makes the setup methods skip login and header setup. State 6 ends polling only
        /// when targetnum is nonzero. State 7 ends polling in both modes, with a DSP count check.
        /// </summary>
        public const int UPDATE_STATE_LOWER_IAPING = 5;

        public const int UPDATE_STATE_LOWER_IAPEND = 6;

        public const int UPDATE_STATE_LOWER_IAPDSP = 7;

        public const int UPDATE_SLEEP_INTERVAL = 50;

        /// <summary>
        /// Sleep in milliseconds between status polls. ReadLostFile's cap of 50000 polls therefore
        /// allows at least 150000 seconds of sleeping before it gives up.
        /// </summary>
        public const int UPDATE_TIME_OUT = 3000;

        /// <summary>
        /// Receives protocol-level debug and error lines from the steps below.
        /// </summary>
        public static ILog iaplog = LogManager.GetLogger("AppLogger1");

        public static ILog logcom = LogManager.GetLogger("AppLogger2");

        /// <summary>
        /// Written only by modbuswritehands, with the raw frames it sends and receives.
        /// </summary>
        public static ILog loginfo = LogManager.GetLogger("AppLogger3");

        /// <summary>
        /// Pause in milliseconds after each broadcast write (address 0) other than package 1.
        /// Package 1 waits 3600 ms at 9600 bit/s and 2600 ms otherwise.
        /// </summary>
        public int upBroadcastInterval = 10;

        /// <summary>
        /// Constructor argument. ReadStateLevelOne runs the LCD-to-DSP wait only when this string,
        /// trimmed and upper-cased, contains DSP or PVD.
        /// </summary>
        private string appVer;

        /// <summary>
        /// Bytes of file data per package. iapsetgldata writes it to the device, and on a resume
        /// iapreadgldata replaces it with the size the device stored. 208 data bytes plus the
        /// 8-byte package header fill 108 registers.
        /// </summary>
        public int filepkglen = 208;

        /// <summary>
        /// The original iapaddr[0], saved while the target address occupies that slot.
        /// iapupdatavar20Leveli also writes it as the first target entry.
        /// </summary>
        private int tempaddr0;

        /// <summary>
        /// Target address saved at the start of level mode. timerStopTick sends the exit handshake
        /// to it.
        /// </summary>
        private int temptargetaddr;

        /// <summary>
        /// The file's 30-byte version field. It is copied as-is into the header registers and
        /// compared by checkAppVer with the device's copy. ReadLostFile decodes it as text and
        /// looks for DSP or PVD.
        /// </summary>
        public byte[] filever = new byte[30];

        /// <summary>
        /// The whole image. Package n is the slice starting at (n-1)*filepkglen, and a lost-package
        /// resend takes bytes at the byte offset the device reports.
        /// </summary>
        public byte[] filedata;

        /// <summary>
        /// Sent in header bytes 34 to 37 and compared byte by byte with the device's stored copy to
        /// decide whether an interrupted transfer can resume.
        /// </summary>
        public byte[] filecrc = new byte[4];

        /// <summary>
        /// Image length in bytes. It sets the package count and the size of the last package.
        /// </summary>
        public int filelen;

        /// <summary>
        /// Per-device flag written to the low byte of the second header register after the version.
        /// The value 170 is logged as a forced upgrade.
        /// </summary>
        public int[] iapautoid;

        /// <summary>
        /// Modbus slave addresses indexed by device index. In level mode, entry 0 holds the target
        /// address during setup and transfer.
        /// </summary>
        public int[] iapaddr;

        /// <summary>
        /// Per-device flag. iapupdata skips devices whose entry is 0 when resending lost packages,
        /// clears the entry when setup fails, and sends the file through the first index whose
        /// entry is 1.
        /// </summary>
        public int[] zerohandstag;

        /// <summary>
        /// Only entry 0 is used, as the channel whose baud rate is set back to 9600 after repeated
        /// failures.
        /// </summary>
        public int[] channelId;

        /// <summary>
        /// When 1, each acknowledged write is followed by a 5 ms pause.
        /// </summary>
        public int channelType;

        public int commprotolno = 0;

        public int protolnovarno = 0;

        /// <summary>
        /// Zero means every address in iapaddr is upgraded directly. Any other value is written to
        /// register 20018 as the target series, and the file is then sent only to targetaddr, whose
        /// downward progress is polled.
        /// </summary>
        public int targetnum = 0;

        /// <summary>
        /// The device that receives the file in level mode. iapupdatavar20Leveli overwrites it
        /// while writing the target list, so after setup it holds the last address written.
        /// </summary>
        public int targetaddr = 1;

        /// <summary>
        /// Sent in the low byte of the sixth handshake register.
        /// </summary>
        public int iaptimeout = 5;

        /// <summary>
        /// Zero sends each package to the device's own address and stops at the first failed write.
        /// Any other value broadcasts packages to address 0 without checking replies. The value is
        /// also the last handshake byte, and when it is 1, a failed login, target write or header
        /// write clears that device's zerohandstag.
        /// </summary>
        public int iapcmd = 0;

        /// <summary>
        /// Only compared with 9600, to choose the pause after broadcast package 1.
        /// </summary>
        public int bitrate = 0;

        /// <summary>
        /// Supplies transport (transData, OnlySendData, AdjustBaud), configuration, the log pane
        /// and formupstate, where 4 marks a device as upgraded.
        /// </summary>
        public mainForm mainform;

        /// <summary>
        /// Last state code read for each device, a big-endian 16-bit register value.
        /// </summary>
        public uint[] iapstate;

        /// <summary>
        /// Last abnormality flags for each device. The value 512 ends the polling loops with a
        /// file-check-failure message.
        /// </summary>
        public uint[] iapanomaly;

        /// <summary>
        /// Count read from the first register of the 20002 block. The DSP checks compare it with
        /// dspnum, and getDspFailNumber examines that many bit positions.
        /// </summary>
        public uint iapdspnum = 0U;

        /// <summary>
        /// Number of set bits in the 32-bit DSP mask read with the state. For example, mask
        /// 0x0000000B gives 3.
        /// </summary>
        public uint dspnum = 0U;

        public int iaperrorno = 0;

        /// <summary>
        /// Total package count, either computed by iapsetgldata or taken from the device on a
        /// resume. Progress lines show counters against it.
        /// </summary>
        public int tolpagnum = 0;

        /// <summary>
        /// Package number last handed to the transport in iapsentdata.
        /// </summary>
        public int curpagno = 0;

        private Socket sock;

        /// <summary>
        /// Set to 1 by timerStopTick and not cleared in this class. Once set, iaphands sends
        /// through modbuswritehands.
        /// </summary>
        private int facestop = 0;

        /// <summary>
        /// First package iapsentdata sends: 1 after iapsetgldata, or the device's current package
        /// number on a resume. A value below 1 makes iapsentdata fail without sending.
        /// </summary>
        private int iapbeginpkgno = 0;

        /// <summary>
        /// The lost-package fields are filled by iapreadlostpak (total still lost, then number,
        /// byte offset and length of the next lost package) and consumed by iapsentlostdata.
        /// </summary>
        private int iaplosttolnum = 0;

        private int iaplostpkgno = 0;

        private int iaplostpkglen = 0;

        private int iaplostpkgaddr = 0;

        /// <summary>
        /// The device's stored package total and current package number, read only when checkAppVer
        /// returns 1. A curno of 0 forces a fresh header write.
        /// </summary>
        private int totelnum = 0;

        private int curno = 0;

        /// <summary>
        /// Result of checkAppVer. Only 1 allows a resume; the other values the code tests change
        /// only the debug line written.
        /// </summary>
        private int nret = 0;

        /// <summary>
        /// True when the device's stored CRC matches filecrc. False forces a fresh header write
        /// even when the versions match.
        /// </summary>
        private bool nretjiaoyan = true;

        /// <summary>
        /// Set by BitCount: entry k holds the character ('0' or '1') of bit k of the last mask
        /// counted, with entry 0 the least significant bit. getDspFailNumber reads it, so it must
        /// run after the state query that produced the mask.
        /// </summary>
        private string[] bitArray = new string[32];

        /// <summary>
        /// Lets LCDToDsp wait for the DSP package counter only until the counter first reaches
        /// tolpagnum. Later calls skip the wait.
        /// </summary>
        private bool dspOnceOnly = true;

        public updata(string sguAppVer)
        {
            this.appVer = sguAppVer;
        }

        /// <summary>
        /// Sends the exit handshake (first data byte 85) to every address in direct mode, or to the
        /// saved target in level mode. facestop is set first so that iaphands uses
        /// modbuswritehands. That method makes a single try and still transmits while iapstop is
        /// set, where modbuswrite would return at once. Failures are only logged.
        /// </summary>
        public override void timerStopTick()
        {
            this.facestop = 1;
            if (this.targetnum == 0)
            {
                for (int i = 0; i < this.iapaddr.Length; i++)
                {
                    if (!this.iaphands(this.sock, 85, this.iapaddr[i]))
                    {
                        updata.iaplog.Error("地址:" + this.iapaddr[i] + "握手退出发送失败!");
                    }
                }
            }
            else if (!this.iaphands(this.sock, 85, this.temptargetaddr))
            {
                updata.iaplog.Error("地址:" + this.temptargetaddr + "握手退出发送失败！");
            }
        }

        /// <summary>
        /// Version 256 (0x100) only produces a message pointing to the V1 tool. Version 8208
        /// (0x2010) goes through setup, transfer and state polling. Any other version is reported
        /// as having no matching upgrade. A failed version read (-1) returns at once, after iapVer
        /// has already written its error.
        /// </summary>
        public void iapupdata(Socket sock)
        {
            // The retry count for all register reads and writes comes from configuration. At 0, no
            // frame is sent and every read and write fails.
            this.UPDATE_SEC_OUT = this.mainform.objDevSearchList.objIapCfgInfo.ireSentPackNum;
            this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpSetRetryTime", "Communication retry times:") + this.UPDATE_SEC_OUT, 1);
            // Becomes true once at least one device passes setup. The file is sent only then.
            bool prepared = false;
            int protocolVersion;
            if (this.targetnum == 0)
            {
                // Direct mode sets up every device first, sends the file once, then resends lost
                // packages and waits for the final state device by device.
                for (int i = 0; i < this.iapaddr.Length; i++)
                {
                    protocolVersion = this.iapVer(sock, i);
                    if (protocolVersion == -1)
                    {
                        return;
                    }
                    // After a stop request, the send below fails at once, so the run still ends
                    // with the failure line.
                    if (this.iapstop)
                    {
                        break;
                    }
                    if (protocolVersion == 256)
                    {
                        this.iapupdatavar10(sock);
                    }
                    else if (protocolVersion == 8208)
                    {
                        if (this.iapupdatavar20(sock, i))
                        {
                            prepared = true;
                        }
                        else
                        {
                            // A device that fails setup is left out of the lost-package pass
                            // below.
                            this.zerohandstag[i] = 0;
                        }
                    }
                    else
                    {
                        this.mainform.memoEditAppend(string.Concat(new object[]
                        {
                            "\n",
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                            " ",
                            LanType.getText("column_devaddr", "设备地址"),
                            this.iapaddr[i],
                            ",",
                            LanType.getText("msgUpNoData1", "没有对应的升级版本。")
                        }), 2);
                    }
                }
                if (!prepared)
                {
                    this.showUpInfoFail();
                }
                else if (!this.SendUpFile(sock, Array.IndexOf(this.zerohandstag, 1)) || this.iapstop)
                {
                    this.showUpInfoFail();
                }
                else
                {
                    for (int i = 0; i < this.iapaddr.Length; i++)
                    {
                        // Resend budget for this device: ReadLostFile stops resending after 1000
                        // lost packages.
                        int lostCount = 0;
                        if (this.zerohandstag[i] == 0)
                        {
                            continue;
                        }
                        // ReadLostFile writes its own success or failure line for each device.
                        this.ReadLostFile(sock, i, ref lostCount);
                    }
                }
            }
            else
            {
                // Level mode: the target takes the place of iapaddr[0], so the index-0 helpers
                // talk to it. The target and the displaced address are both saved for later.
                this.temptargetaddr = this.targetaddr;
                this.tempaddr0 = this.iapaddr[0];
                this.iapaddr[0] = this.targetaddr;
                protocolVersion = this.iapVer(sock, 0);
                if (protocolVersion == -1)
                {
                    return;
                }
                if (this.iapstop)
                {
                    return;
                }
                if (protocolVersion == 256)
                {
                    this.iapupdatavar10(sock);
                }
                else
                {
                    if (protocolVersion == 8208)
                    {
                        prepared = this.iapupdatavar20Leveli(sock, 0);
                    }
                    else
                    {
                        this.mainform.memoEditAppend(string.Concat(new object[]
                        {
                            "\n",
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                            " ",
                            LanType.getText("column_devaddr", "设备地址"),
                            this.iapaddr[0],
                            ",",
                            LanType.getText("msgUpNoData1", "没有对应的升级版本。")
                        }), 2);
                        return;
                    }
                    if (prepared)
                    {
                        // Index 0 now addresses the target, or the packages are broadcast when
                        // iapcmd is nonzero.
                        if (!this.SendUpFile(sock, 0))
                        {
                            this.showUpInfoFail();
                            return;
                        }
                        if (this.iapstop)
                        {
                            this.showUpInfoFail();
                            return;
                        }
                        int lostCount = 0;
                        // Lost packages are resent to the target only. The per-device results come
                        // from the state waits below.
                        this.ReadLostFile(sock, 0, ref lostCount);
                        // Puts the saved first address back so the state waits below query the
                        // real devices, index 0 included. The returns above leave the target
                        // address in iapaddr[0].
                        this.iapaddr[0] = this.tempaddr0;
                        // Devices are waited on in turn. The first failure or stop request reports
                        // failure and ends the run.
                        for (int i = 0; i < this.iapaddr.Length; i++)
                        {
                            if (!this.ReadStateLevelOne(sock, i) || this.iapstop)
                            {
                                this.showUpInfoFail();
                                return;
                            }
                        }
                        this.iapaddr[0] = this.tempaddr0;
                        // A second state wait for index 0 after the whole list. A failure here
                        // still reports the run as failed.
                        if (!this.ReadStateLevelOne(sock, 0))
                        {
                            this.showUpInfoFail();
                            return;
                        }
                        if (this.iapstop)
                        {
                            this.showUpInfoFail();
                            return;
                        }
                    }
                    else if (this.mainform.formupstate[0] != 4)
                    {
                        this.showUpInfoFail();
                    }
                }
            }
        }

        /// <summary>
        /// In level mode only, reads register 20166 of device j into DspPackageNum[j] as a
        /// big-endian count and logs it. In direct mode it does nothing.
        /// </summary>
        private void QueryDspNum(int j)
        {
            if (this.targetnum != 0)
            {
                byte[] reply = new byte[256];
                if (this.modbusread(this.sock, this.iapaddr[j], 20166, 1, reply))
                {
                    this.DspPackageNum[j] = reply[0] * 256 + reply[1];
                    updata.iaplog.DebugFormat("HMI向下发包计数:" + this.DspPackageNum[j].ToString());
                    this.mainform.memoEditAppend(string.Concat(new string[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " Address:",
                        this.iapaddr[j].ToString(),
                        ",",
                        LanType.getText("msgUpLcdSendNum", "LCD send package downward ,the series number :"),
                        Convert.ToString(this.DspPackageNum[j])
                    }), 1);
                    Console.WriteLine("一级向下发包计数:" + this.DspPackageNum[j].ToString());
                    return;
                }
                updata.iaplog.Error("一级向下发包计数读取失败");
                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " Address:" + this.iapaddr[j].ToString() + "," + LanType.getText("msgUpLcdSendNumFail", "Failed to read the series number of package that LCD send downward."), 1);
                Console.WriteLine("一级向下发包计数读取失败");
            }
        }

        /// <summary>
        /// Returns the device's upgrade-protocol version from two registers at 19999, or -1 when
        /// every retry fails.
        /// </summary>
        private int iapVer(Socket sock, int addri)
        {
            int result;
            byte[] reply = new byte[256];
            if (this.modbusread(sock, this.iapaddr[addri], 19999, 2, reply))
            {
                // Each reply byte counts as one hex digit, in the order 2, 3, 0, 1. Bytes 01 00 02
                // 00 give 2*4096 + 0*256 + 1*16 + 0 = 8208, shown in the log as 2010.
                int version = reply[2] * 16 * 16 * 16 + reply[3] * 16 * 16 + reply[0] * 16 + reply[1];
                updata.iaplog.DebugFormat("读取设备升级协议版本信息:" + version.ToString());
                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpRead0", "Read the upgrade protocol version of device:") + Convert.ToString(version, 16), 1);
                result = version;
            }
            else
            {
                updata.iaplog.Error("通讯失败！读取设备升级协议版本信息失败");
                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpFail2", "Communication failed! Failed to read the upgrade protocol version of device."), 2);
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Counts set bits by shifting n right until it is zero; for example, 11 (binary 1011)
        /// gives 3. Before counting, it stores the bits into bitArray, bit k at index k, which
        /// getDspFailNumber relies on.
        /// </summary>
        private uint BitCount(uint n)
        {
            string bits = Convert.ToString(n, 2).PadLeft(32, '0');
            for (int i = this.bitArray.Length - 1; i >= 0; i--)
            {
                this.bitArray[this.bitArray.Length - 1 - i] = bits.Substring(i, 1);
                Console.WriteLine(this.bitArray[this.bitArray.Length - 1 - i]);
            }
            uint count = 0U;
            for (count = 0U; n > 0U; n >>= 1)
            {
                count += (n & 1U);
            }
            return count;
        }

        /// <summary>
        /// Fills iapstate and iapanomaly, and dspnum where the block holds a mask. There are two
        /// layouts. Start address 20004 begins with the state. Any other start (20002 in this
        /// class) begins with the DSP count, then a register that is skipped, then state,
        /// abnormality and mask.
        /// </summary>
        private bool iapupstate(Socket sock, int addri, int beginAddr, int mcunum)
        {
            byte[] reply = new byte[256];
            bool result;
            if (beginAddr == 20004)
            {
                if (this.modbusread(sock, this.iapaddr[addri], beginAddr, mcunum, reply))
                {
                    // State is the first register, big-endian.
                    this.iapstate[addri] = (uint)(reply[0] * 256 + reply[1]);
                    byte[] anomalyBytes = new byte[4];
                    // The abnormality is a 32-bit value sent low register first, each register
                    // big-endian. Bytes 2 to 5 reading 00 02 00 00 become 2.
                    anomalyBytes[0] = reply[3];
                    anomalyBytes[1] = reply[2];
                    anomalyBytes[2] = reply[5];
                    anomalyBytes[3] = reply[4];
                    this.iapanomaly[addri] = BitConverter.ToUInt32(anomalyBytes, 0);
                    // Only a five-register read includes the mask in bytes 6 to 9. The
                    // three-register reads used in this class leave dspnum as it was.
                    if (mcunum == 5)
                    {
                        byte[] dspBytes = new byte[4];
                        dspBytes[0] = reply[7];
                        dspBytes[1] = reply[6];
                        dspBytes[2] = reply[9];
                        dspBytes[3] = reply[8];
                        this.dspnum = this.BitCount(BitConverter.ToUInt32(dspBytes, 0));
                    }
                    this.showmemoEdit(this.stateShow(this.iapstate[addri].ToString()), this.iapanomaly[addri].ToString());
                    updata.iaplog.DebugFormat("查询升级状态 升级状态:" + this.iapstate[addri].ToString() + " 升级异常:" + this.iapanomaly[addri].ToString());
                    result = true;
                }
                else
                {
                    this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpRead2", "Failed to inquires the upgrade state."), 1);
                    updata.iaplog.Error("查询升级状态失败");
                    result = false;
                }
            }
            else if (this.modbusread(sock, this.iapaddr[addri], beginAddr, mcunum, reply))
            {
                // Seven-register block: bytes 0-1 are the DSP count (big-endian, upper half
                // zeroed), 4-5 the state, 6-9 the abnormality and 10-13 the DSP mask, with the
                // same word order as above.
                byte[] dspNumBytes = new byte[4];
                dspNumBytes[3] = 0;
                dspNumBytes[2] = 0;
                dspNumBytes[0] = reply[1];
                dspNumBytes[1] = reply[0];
                this.iapdspnum = BitConverter.ToUInt32(dspNumBytes, 0);
                this.iapstate[addri] = (uint)(reply[4] * 256 + reply[5]);
                byte[] anomalyBytes = new byte[4];
                anomalyBytes[0] = reply[7];
                anomalyBytes[1] = reply[6];
                anomalyBytes[2] = reply[9];
                anomalyBytes[3] = reply[8];
                this.iapanomaly[addri] = BitConverter.ToUInt32(anomalyBytes, 0);
                byte[] dspBytes = new byte[4];
                dspBytes[0] = reply[11];
                dspBytes[1] = reply[10];
                dspBytes[2] = reply[13];
                dspBytes[3] = reply[12];
                this.dspnum = this.BitCount(BitConverter.ToUInt32(dspBytes, 0));
                this.showmemoEdit(this.stateShow(this.iapstate[addri].ToString()), this.iapanomaly[addri].ToString());
                updata.iaplog.DebugFormat("查询升级状态 升级状态:" + this.iapstate[addri].ToString() + " 升级异常:" + this.iapanomaly[addri].ToString());
                result = true;
            }
            else
            {
                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpRead2", "Failed to inquires the upgrade state."), 1);
                updata.iaplog.Error("查询升级状态失败");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writes the state text and adds the abnormality text only when the abnormality is not
        /// "0".
        /// </summary>
        private void showmemoEdit(string state, string fault)
        {
            if (fault != "0")
            {
                this.mainform.memoEditAppend(string.Concat(new string[]
                {
                    "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("msgUpRead1", "Inquires the upgrade state"),
                    ",",
                    LanType.getText("msgUpRead3", "upgrade state:"),
                    state,
                    "   ",
                    LanType.getText("msgUpRead4", "Upgrade abnormal:"),
                    this.faultShow(fault)
                }), 1);
            }
            else
            {
                this.mainform.memoEditAppend(string.Concat(new string[]
                {
                    "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("msgUpRead1", "Inquires the upgrade state"),
                    ",",
                    LanType.getText("msgUpRead3", "upgrade state:"),
                    state
                }), 1);
            }
        }

        /// <summary>
        /// Maps state codes 1 to 7 to localized text. Any other code gives an empty string.
        /// </summary>
        private string stateShow(string sStateCode)
        {
            string result = "";
            switch (sStateCode)
            {
                case "1":
                    result = LanType.getText("msgUpState1", "Not upgraded");
                    break;

                case "2":
                    result = LanType.getText("msgUpState2", "Upgrading…");
                    break;

                case "3":
                    result = LanType.getText("msgUpState3", "Fault");
                    break;

                case "4":
                    result = LanType.getText("msgUpState4", "Upgrade success");
                    break;

                case "5":
                    result = LanType.getText("msgUpState5", "Downward upgrading");
                    break;

                case "6":
                    result = LanType.getText("msgUpState6", "Downward upgrade end");
                    break;

                case "7":
                    result = LanType.getText("msgUpState7", "The level upgrade end");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps single abnormality flags to text. A combined value such as 48 (16 plus 32) matches
        /// no case and gives an empty string.
        /// </summary>
        private string faultShow(string sStateCode)
        {
            string result = "";
            switch (sStateCode)
            {
                case "0":
                    result = LanType.getText("", "No abnormal");
                    break;

                case "1":
                    result = LanType.getText("msgUpAbnorm1", "Not login");
                    break;

                case "2":
                    result = LanType.getText("msgUpAbnorm2", "Wrong password");
                    break;

                case "4":
                    result = LanType.getText("msgUpAbnorm3", "Timeout exit");
                    break;

                case "8":
                    result = LanType.getText("msgUpAbnorm4", "Exit");
                    break;

                case "16":
                    result = LanType.getText("msgUpAbnorm5", "Machine model mismatch");
                    break;

                case "32":
                    result = LanType.getText("msgUpAbnorm6", "Firmware version mismatch");
                    break;

                case "64":
                    result = LanType.getText("msgUpAbnorm7", "Auto/forced upgrade");
                    break;

                case "128":
                    result = LanType.getText("msgUpAbnorm8", "Insufficient program space");
                    break;

                case "256":
                    result = LanType.getText("msgUpAbnorm9", "Miss package in broadcast transmissions");
                    break;
                    
                case "512":
                    result = LanType.getText("msgUpAbnormX", "File check failure");
                    break;
            }
            return result;
        }

        /// <summary>
        /// Writes the nine-register handshake block at 20009. A loadbyte of 170 is logged as login;
        /// any other value is logged as exit. Here addri is a device address, not an index: callers
        /// pass iapaddr[i] or temptargetaddr.
        /// </summary>
        public bool iaphands(Socket sock, byte loadbyte, int addri)
        {
            byte[] payload = new byte[256];
            payload[0] = 0;
            payload[1] = loadbyte;
            // Bytes 2 to 9 are the same fixed values in every handshake.
            payload[2] = 161;
            payload[3] = 144;
            payload[4] = 117;
            payload[5] = 247;
            payload[6] = 9;
            payload[7] = 162;
            payload[8] = 199;
            payload[9] = 67;
            payload[10] = 0;
            payload[11] = (byte)this.iaptimeout;
            payload[12] = 0;
            payload[13] = 0;
            payload[14] = 0;
            payload[15] = 0;
            payload[16] = 0;
            payload[17] = (byte)this.iapcmd;
            if (loadbyte == 170)
            {
                updata.iaplog.Debug("\r地址为:" + addri + "发送握手登录信息");
                Console.WriteLine(string.Concat(new object[]
                {
                    "\r地址为:",
                    addri,
                    "的设备发送握手登录信息:\n"
                }));
                this.mainform.memoEditAppend(string.Concat(new object[]
                {
                    "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("column_devaddr", "Device address:"),
                    addri,
                    ", ",
                    LanType.getText("msgUpSet3", "Send handshake login information.\n")
                }), 1);
            }
            else
            {
                updata.iaplog.Debug("\r地址为:" + addri + "发送退出信息");
                Console.WriteLine(string.Concat(new object[]
                {
                    "\r地址为:",
                    addri,
                    "的设备发送退出信息:\n"
                }));
                this.mainform.memoEditAppend(string.Concat(new object[]
                {
                    "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("column_devaddr", "Device address:"),
                    addri,
                    ", ",
                    LanType.getText("msgUpSet2", "Send exit command.\n")
                }), 1);
            }
            bool result;
            // After timerStopTick, the single-try path is used so the exit still goes out while
            // iapstop may be set.
            if (this.facestop == 1)
            {
                result = this.modbuswritehands(sock, addri, 20009, 9, payload);
            }
            else
            {
                result = this.modbuswrite(sock, addri, 20009, 9, payload);
            }
            return result;
        }

        /// <summary>
        /// Writes three registers at 20018 to device iapaddr[addri]: targetnum, 0xFFFF and
        /// targetaddr, each number in the low byte of its register.
        /// </summary>
        private bool iapwriteaddr(Socket sock, int addri)
        {
            byte[] payload = new byte[256];
            payload[0] = 0;
            payload[1] = (byte)this.targetnum;
            payload[2] = byte.MaxValue;
            payload[3] = byte.MaxValue;
            payload[4] = 0;
            payload[5] = (byte)this.targetaddr;
            updata.iaplog.DebugFormat("设置目标级数=" + this.targetnum.ToString() + " 目标地址= " + this.targetaddr.ToString());
            Console.WriteLine("设置目标级数=" + this.targetnum.ToString() + " 目标地址= " + this.targetaddr.ToString());
            this.mainform.memoEditAppend("\n" + LanType.getText("msgUpSet7", "Set target series") + "= " + this.targetnum.ToString() + " " + LanType.getText("msgUpSet1", "target address") + "= " + this.targetaddr.ToString(), 1);
            return this.modbuswrite(sock, this.iapaddr[addri], 20018, 3, payload);
        }

        /// <summary>
        /// Reads the 24-register header at 20021 and decides whether the transfer can resume. It
        /// returns false only when the read fails. The decision is passed on in nret, nretjiaoyan,
        /// curno and iapbeginpkgno, which the setup methods check right after.
        /// </summary>
        private bool iapreadgldata(Socket sock, int addri)
        {
            byte[] reply = new byte[256];
            byte[] deviceVer = new byte[30];
            updata.iaplog.Debug("读取软件版本号、自动升级标志、效验值、总长度、每包长度、总包数、包计数");
            bool result;
            if (this.modbusread(sock, this.iapaddr[addri], 20021, 24, reply))
            {
                ClassSguAnaly analyzer = new ClassSguAnaly();
                // Bytes 0 to 29 are the device's stored version. The rest follows the layout
                // iapsetgldata writes, plus bytes 46-47 holding the device's current package
                // number.
                Array.Copy(reply, 0, deviceVer, 0, 30);
                this.nret = analyzer.checkAppVer(this.filever, deviceVer);
                if (this.nret == 1)
                {
                    updata.iaplog.Debug("升级文件版本与设备软件版本号一致");
                    this.totelnum = reply[44] * 256 + reply[45];
                    this.curno = reply[46] * 256 + reply[47];
                    updata.iaplog.Debug("有未完成的升级");
                    // A resume needs all four CRC bytes to match. Sending then restarts at the
                    // device's current package, using the device's package size and total so
                    // offsets line up with what it already stored. With curno 37 and total 50,
                    // packages 37 to 50 are sent.
                    if (this.filecrc[0] == reply[34] && this.filecrc[1] == reply[35] && this.filecrc[2] == reply[36] && this.filecrc[3] == reply[37])
                    {
                        this.nretjiaoyan = true;
                        Console.WriteLine("CRC效验一致");
                        updata.iaplog.Debug("CRC效验一致");
                        this.iapbeginpkgno = this.curno;
                        this.tolpagnum = this.totelnum;
                        this.filepkglen = reply[42] * 256 + reply[43];
                        result = true;
                    }
                    else
                    {
                        this.nretjiaoyan = false;
                        Console.WriteLine("CRC效验不一致");
                        updata.iaplog.Debug("CRC效验不一致");
                        result = true;
                    }
                }
                else if (this.nret == 0)
                {
                    updata.iaplog.Debug("升级文件版本>设备软件版本号");
                    result = true;
                }
                else if (this.nret != 2 && this.nret != 4)
                {
                    result = true;
                }
                else
                {
                    updata.iaplog.Debug("升级文件版本<设备软件版本号");
                    if (this.iapautoid[addri] == 170)
                    {
                        updata.iaplog.Debug("强制升级");
                        result = true;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            else
            {
                updata.iaplog.Error("读取软件版本号、自动升级标志、效验值、总长度、每包长度、总包数、包计数 失败");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writes the 23-register header that starts a fresh transfer, and resets the start package
        /// to 1 before the write.
        /// </summary>
        private bool iapsetgldata(Socket sock, int addri)
        {
            this.iapbeginpkgno = 1;
            byte[] payload = new byte[256];
            Array.Copy(this.filever, 0, payload, 0, this.filever.Length);
            payload[30] = 0;
            payload[31] = (byte)this.iapautoid[addri];
            payload[32] = 0;
            payload[33] = 1;
            Array.Copy(this.filecrc, 0, payload, 34, 4);
            // filelen goes out as two registers, low register first, each big-endian. On a
            // little-endian host, 70000 (0x00011170) becomes 11 70 00 01.
            byte[] lenBytes = BitConverter.GetBytes(this.filelen);
            payload[38] = lenBytes[1];
            payload[39] = lenBytes[0];
            payload[40] = lenBytes[3];
            payload[41] = lenBytes[2];
            payload[42] = (byte)(this.filepkglen / 256);
            payload[43] = (byte)(this.filepkglen % 256);
            // Rounds the package count up. For example, 1000 bytes at 208 per package gives 4 full
            // packages and one of 168, so 5.
            if (this.filelen % this.filepkglen == 0)
            {
                this.tolpagnum = this.filelen / this.filepkglen;
            }
            else
            {
                this.tolpagnum = this.filelen / this.filepkglen + 1;
            }
            payload[44] = (byte)(this.tolpagnum / 256);
            payload[45] = (byte)(this.tolpagnum % 256);
            updata.iaplog.DebugFormat("设置升级数据，（软件版本号{0}，自动升级标志={1}、效验={2}、总长度={3}、每包长度={4}、总包数={5}）", new object[]
            {
                Encoding.Default.GetString(this.filever),
                this.iapautoid,
                this.filecrc,
                this.filelen,
                this.filepkglen,
                this.tolpagnum
            });
            Console.WriteLine("设置升级数据:send: " + updata.arrayToString(payload, payload.Length));
            this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpSet0", "Set upgrade data:"), 1);
            // The 23 registers cover bytes 0 to 45. The current-package register at bytes 46-47 is
            // only read.
            return this.modbuswrite(sock, this.iapaddr[addri], 20021, 23, payload);
        }

        /// <summary>
        /// Reads five registers at 20170: the next lost package number, its 32-bit byte offset (low
        /// register first), its length, and the number still lost. A count or package number of 0
        /// ends the resend loop in ReadLostFile.
        /// </summary>
        private bool iapreadlostpak(Socket sock, int addri)
        {
            byte[] reply = new byte[256];
            bool result;
            if (this.modbusread(sock, this.iapaddr[addri], 20170, 5, reply))
            {
                this.iaplostpkgno = reply[0] * 256 + reply[1];
                byte[] addrBytes = new byte[4];
                addrBytes[0] = reply[3];
                addrBytes[1] = reply[2];
                addrBytes[2] = reply[5];
                addrBytes[3] = reply[4];
                this.iaplostpkgaddr = BitConverter.ToInt32(addrBytes, 0);
                this.iaplostpkglen = reply[6] * 256 + reply[7];
                this.iaplosttolnum = reply[8] * 256 + reply[9];
                updata.iaplog.DebugFormat("读包缺数，缺包数={0},缺包地址={1},缺包序号={2},缺包长度={3}", new object[]
                {
                    this.iaplosttolnum,
                    this.iaplostpkgaddr,
                    this.iaplostpkgno,
                    this.iaplostpkglen
                });
                result = true;
            }
            else
            {
                updata.iaplog.Error("读包缺数失败");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Sends packages iapbeginpkgno through tolpagnum in order. Each has an 8-byte header
        /// (package number, byte offset as two registers low first, data length) followed by the
        /// data. It returns false on a stop request or, for unicast, on the first failed write.
        /// </summary>
        private bool iapsentdata(Socket sock, int addri)
        {
            int dataLen = this.filepkglen;
            byte[] packet = new byte[256];
            int offset = 0;
            int pkgLen = 0;
            if (this.iapbeginpkgno < 1)
            {
                return false;
            }
            string richExitText = this.mainform.getrichExitText();
            for (int i = this.iapbeginpkgno; i <= this.tolpagnum; i++)
            {
                if (this.iapstop)
                {
                    return false;
                }
                this.curpagno = i;
                // Package 3 at 208 bytes has offset 416. On a little-endian host GetBytes gives A0
                // 01 00 00, which is sent as 01 A0 00 00.
                offset = (i - 1) * this.filepkglen;
                if (i == this.tolpagnum)
                {
                    pkgLen = this.filelen - (i - 1) * this.filepkglen;
                }
                else
                {
                    pkgLen = this.filepkglen;
                }
                packet[0] = (byte)(i / 256);
                packet[1] = (byte)(i % 256);
                byte[] offsetBytes = BitConverter.GetBytes(offset);
                packet[2] = offsetBytes[1];
                packet[3] = offsetBytes[0];
                packet[4] = offsetBytes[3];
                packet[5] = offsetBytes[2];
                packet[6] = (byte)(pkgLen / 256);
                packet[7] = (byte)(pkgLen % 256);
                // dataLen changes only for the last package. 1000 bytes at 208 per package leaves
                // 168, written as 168/2 + 4 = 88 registers, against 108 for a full package.
                if (i == this.tolpagnum)
                {
                    dataLen = this.filelen - (i - 1) * this.filepkglen;
                    Array.Copy(this.filedata, (i - 1) * this.filepkglen, packet, 8, this.filelen - (i - 1) * this.filepkglen);
                }
                else
                {
                    Array.Copy(this.filedata, (i - 1) * this.filepkglen, packet, 8, this.filepkglen);
                }
                // Log mode 1 dumps each packet in hex. Other modes write a numbered progress line
                // prefixed with the form's current exit text.
                if (this.mainform.objDevSearchList.objIapCfgInfo.iLogMode == 1)
                {
                    this.mainform.memoEditAppend(string.Concat(new string[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("msgUpSet4", "Send upgrade data,the package serial number:"),
                        " ",
                        i.ToString(),
                        "\r\n",
                        updata.arrayToString(packet, packet.Length)
                    }), 1);
                }
                else
                {
                    this.mainform.memoEditAppend(string.Concat(new string[]
                    {
                        richExitText,
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("msgUpSet4", "Send upgrade data,the package serial number:"),
                        " ",
                        string.Format("{0}/{1}", i.ToString(), this.tolpagnum),
                        "\r\n"
                    }), 3);
                }
                // Unicast writes are checked, and a failure aborts the send. Broadcast writes to
                // address 0 get no reply, and their result is not checked.
                if (this.iapcmd == 0)
                {
                    if (!this.modbuswrite(sock, this.iapaddr[addri], 20044, dataLen / 2 + 4, packet))
                    {
                        updata.iaplog.ErrorFormat("发送升级文件数据失败 包序号= " + i.ToString());
                        return false;
                    }
                }
                else
                {
                    this.modbuswrite(sock, 0, 20044, dataLen / 2 + 4, packet);
                }
                // upgradedfilelen counts the bytes sent so far: i*filepkglen for full packages,
                // filelen after the last.
                if (i == this.tolpagnum)
                {
                    this.upgradedfilelen = this.filelen;
                }
                else
                {
                    this.upgradedfilelen = (i - 1) * this.filepkglen + this.filepkglen;
                }
            }
            return true;
        }

        /// <summary>
        /// Resends one lost package using the number, offset and length the device reported. The
        /// header matches iapsentdata's layout but is built with arithmetic, so offset 416 again
        /// gives 01 A0 00 00. The data is copied from filedata at that byte offset.
        /// </summary>
        private bool iapsentlostdata(Socket sock, int addri)
        {
            byte[] packet = new byte[256];
            packet[0] = (byte)(this.iaplostpkgno / 256);
            packet[1] = (byte)(this.iaplostpkgno % 256);
            packet[2] = (byte)(this.iaplostpkgaddr % 65536 / 256);
            packet[3] = (byte)(this.iaplostpkgaddr % 65536 % 256);
            packet[4] = (byte)(this.iaplostpkgaddr / 65536 / 256);
            packet[5] = (byte)(this.iaplostpkgaddr / 65536 % 256);
            packet[6] = (byte)(this.iaplostpkglen / 256);
            packet[7] = (byte)(this.iaplostpkglen % 256);
            Array.Copy(this.filedata, this.iaplostpkgaddr, packet, 8, this.iaplostpkglen);
            this.mainform.memoEditAppend("\n" + LanType.getText("msgUpSet5", "Complement package:Send upgrade data,the package serial number: ") + this.iaplostpkgno, 1);
            bool result;
            if (!this.modbuswrite(sock, this.iapaddr[addri], 20044, this.iaplostpkglen / 2 + 4, packet))
            {
                updata.iaplog.DebugFormat("发送升级文件数据失败 包序号={0}", this.iaplostpkgno);
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Version-1 devices are not upgraded here. A message is written and true is returned.
        /// </summary>
        private bool iapupdatavar10(Socket sock)
        {
            Console.WriteLine("V1版本的请启用V1升级软件");
            this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpTip0", "Please enable V1 version upgrade software."), 2);
            return true;
        }

        /// <summary>
        /// Direct-mode setup for one device. Unless the device already reports state 5, it logs in,
        /// writes the target registers, reads the stored header, writes a fresh header when no
        /// resume is possible, and requires state 2 afterwards. It returns true when the device is
        /// ready or is already in state 5.
        /// </summary>
        private bool iapupdatavar20(Socket sock, int addri)
        {
            bool result;
            if (!this.iapupstate(sock, addri, 20004, 3))
            {
                this.showUpInfoFail(this.iapaddr[addri]);
                result = false;
            }
            else
            {
                Console.WriteLine(string.Concat(new object[]
                {
                    "$$$$$$$$$$$$$$$$$ ",
                    this.iapstate[addri].ToString(),
                    "$$$$$",
                    this.iapanomaly[addri].ToString()
                }));
                if (this.iapstate[addri] != UPDATE_STATE_LOWER_IAPING)
                {
                    if (!this.iaphands(sock, 170, this.iapaddr[addri]) || this.iapstop)
                    {
                        if (this.iapcmd == 1)
                        {
                            this.zerohandstag[addri] = 0;
                        }
                        updata.iaplog.Error("握手登录失败,退出");
                        result = false;
                        return result;
                    }
                    if (!this.iapwriteaddr(sock, addri) || this.iapstop)
                    {
                        if (this.iapcmd == 1)
                        {
                            this.zerohandstag[addri] = 0;
                        }
                        updata.iaplog.Error("设置目标级数.目标地址失败,退出");
                        result = false;
                        return result;
                    }
                    if (!this.iapreadgldata(sock, addri) || this.iapstop)
                    {
                        updata.iaplog.Error("读版本等信息失败,退出");
                        result = false;
                        return result;
                    }
                    // A fresh header is written when the versions differ, the CRCs differ, or the
                    // device has no current package. Otherwise iapreadgldata has already set the
                    // resume point.
                    if (this.nret != 1 || !this.nretjiaoyan || this.curno == 0)
                    {
                        if (!this.iapsetgldata(sock, addri) || this.iapstop)
                        {
                            if (this.iapcmd == 1)
                            {
                                this.zerohandstag[addri] = 0;
                            }
                            updata.iaplog.Error("设置版本等信息失败,退出");
                            result = false;
                            return result;
                        }
                    }
                    if (!this.iapupstate(sock, addri, 20004, 3) || this.iapstop)
                    {
                        updata.iaplog.Error("地址:" + this.iapaddr[addri] + "设查询状态失败,退出");
                        result = false;
                        return result;
                    }
                    // Any state other than 2 after setup means the device did not enter upgrading,
                    // so the run fails for it.
                    if (this.iapstate[addri] != UPDATE_STATE_IAPING)
                    {
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpRead1", "Inquires the upgrade state") + "," + LanType.getText("msgUpRead3", "upgrade state:") + this.stateShow(this.iapstate[addri].ToString()), 1);
                        this.showUpInfoFail();
                        result = false;
                        return result;
                    }
                }
                else
                {
                    if (this.iapstate[addri] == UPDATE_STATE_SUCC)
                    {
                        this.mainform.formupstate[addri] = 4;
                        this.showUpInfoSucc();
                    }
                    if (this.iapstate[addri] == UPDATE_STATE_ERROR)
                    {
                        updata.iaplog.Error("Upgrade fault,exit.");
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpExit5", "Upgrade fault,exit."), 2);
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// First resends lost packages until the device reports none, then polls until the device
        /// reaches a final state. iapmaxlost is the caller's counter and caps resends at 1000.
        /// </summary>
        private bool ReadLostFile(Socket sock, int addri, ref int iapmaxlost)
        {
            if (!this.iapreadlostpak(sock, addri) || this.iapstop)
            {
                updata.iaplog.Error("读缺包数 失败,退出");
                return false;
            }
            // Stops when the lost count or package number is 0, or after 1000 resends. The next
            // read decides whether to continue, not the resend's own result.
            while (this.iaplosttolnum != 0 && this.iaplostpkgno != 0 && iapmaxlost < 1000)
            {
                this.iapsentlostdata(sock, addri);
                if (!this.iapreadlostpak(sock, addri) || this.iapstop)
                {
                    updata.iaplog.Error("读缺包数 失败,退出");
                    return false;
                }
                iapmaxlost++;
            }
            int loops = 0;
            string fileVer = Encoding.Default.GetString(this.filever);
            string richExitText = this.mainform.getrichExitText();
            // Polls every UPDATE_TIME_OUT ms, up to 50000 times. In level mode it reads the
            // target's downward counter and stops once it equals tolpagnum. In both modes it stops
            // on abnormality 512, state 4, or a relay-end state, and in direct mode also on any
            // state change.
            while (loops < 50000)
            {
                if (this.targetnum != 0)
                {
                    byte[] reply = new byte[256];
                    if (this.modbusread(sock, this.iapaddr[addri], 20166, 1, reply))
                    {
                        this.levelonepagno = reply[0] * 256 + reply[1];
                        updata.iaplog.DebugFormat("一级向下发包计数:" + this.levelonepagno.ToString());
                        if (this.mainform.objDevSearchList.objIapCfgInfo.iLogMode == 1)
                        {
                            this.mainform.memoEditAppend(string.Concat(new string[]
                            {
                                "\n",
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                " ",
                                LanType.getText("msgUpSet6", "Level 1 send package downward ,the series number :"),
                                Convert.ToString(this.levelonepagno)
                            }), 1);
                        }
                        else
                        {
                            this.mainform.memoEditAppend(string.Concat(new string[]
                            {
                                richExitText,
                                "\n",
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                " ",
                                LanType.getText("msgUpSet6", "Level 1 send package downward ,the series number :"),
                                string.Format("{0}/{1}", this.levelonepagno, this.tolpagnum)
                            }), 3);
                        }
                        Console.WriteLine("一级向下发包计数:" + this.levelonepagno.ToString());
                    }
                    else
                    {
                        updata.iaplog.Error("一级向下发包计数读取失败");
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpFail0", "Failed to read the series number of package that Level 1 send downward."), 1);
                        Console.WriteLine("一级向下发包计数读取失败");
                        break;
                    }
                }
                else if (fileVer.Contains("DSP") || fileVer.Contains("PVD"))
                {
                    byte[] reply = new byte[256];
                    if (this.modbusread(sock, this.iapaddr[addri], 20166, 1, reply))
                    {
                        this.DspPackageNum[addri] = reply[0] * 256 + reply[1];
                        this.mainform.memoEditAppend(this.DspPackageNum[addri].ToString(), 1);
                    }
                }
                if (this.levelonepagno == this.tolpagnum)
                {
                    break;
                }
                // State before this poll, so direct mode can stop as soon as the state changes.
                uint lastState = this.iapstate[addri];
                if (!this.iapupstate(sock, addri, 20004, 3))
                {
                    updata.iaplog.Error("地址:" + this.iapaddr[addri] + "设查询状态失败,退出");
                    return false;
                }
                // 512 is the file-check-failure flag that faultShow names.
                if (this.iapanomaly[addri] == 512U)
                {
                    this.mainform.memoEditAppend(string.Concat(new object[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("column_devaddr", "Address: "),
                        this.iapaddr[addri],
                        ",",
                        LanType.getText("msgUpAbnormX", "file check failure.")
                    }), 1);
                    break;
                }
                if (this.iapstate[addri] == UPDATE_STATE_SUCC)
                {
                    this.mainform.formupstate[addri] = 4;
                    break;
                }
                if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPEND)
                {
                    this.mainform.memoEditAppend(string.Concat(new object[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("column_devaddr", "Address: "),
                        this.iapaddr[addri],
                        ",",
                        LanType.getText("msgUpState6", "Downward upgrade end.")
                    }), 1);
                    break;
                }
                if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPDSP)
                {
                    this.mainform.formupstate[addri] = 4;
                    this.mainform.memoEditAppend(string.Concat(new object[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("column_devaddr", "Address: "),
                        this.iapaddr[addri],
                        ",",
                        LanType.getText("msgUpEnd0", "DSP upgrade end.")
                    }), 2);
                    break;
                }
                // Direct mode in state 7: reads the seven-register block and compares the DSP
                // count with the number of set mask bits. Equal counts are recorded as success.
                // Otherwise the zero bits of the mask are listed as failed units and the method
                // fails.
                if (this.targetnum == 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPDSP)
                {
                    if (!this.iapupstate(sock, addri, 20002, 7))
                    {
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("column_devaddr", "Address: ") + this.iapaddr[addri] + " " + LanType.getText("msgUpExit1", "Failed to Inquire the state,exit."), 1);
                        updata.iaplog.Error("地址:" + this.iapaddr[addri] + "设备查询状态失败,退出");
                        return false;
                    }
                    if (this.iapdspnum == this.dspnum)
                    {
                        this.mainform.formupstate[addri] = 4;
                        // Forcing the state to 4 lets the checks after the loop report success for
                        // this device.
                        this.iapstate[addri] = UPDATE_STATE_SUCC;
                        this.mainform.memoEditAppend(string.Concat(new object[]
                        {
                            "\n",
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                            " ",
                            LanType.getText("column_devaddr", "Address: "),
                            this.iapaddr[addri],
                            ",",
                            LanType.getText("msgUpEnd0", "DSP upgrade end.")
                        }), 2);
                        updata.iaplog.Error("地址:" + this.iapaddr[addri] + "dsp升级成功,退出");
                    }
                    else
                    {
                        string dspFailNumber = this.getDspFailNumber();
                        Console.WriteLine(string.Concat(new object[]
                        {
                            "DSP升级总数失败:",
                            this.iapanomaly[addri],
                            "地址:",
                            dspFailNumber,
                            "升级失败，退出！"
                        }));
                        this.mainform.memoEditAppend(string.Concat(new string[]
                        {
                            "\n",
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                            " ",
                            LanType.getText("column_devaddr", "Address: "),
                            dspFailNumber,
                            LanType.getText("msgUpExit3", "DSP upgrade failure，exit.")
                        }), 2);
                        updata.iaplog.Error("升级总数失败,退出");
                        return false;
                    }
                    break;
                }
                if (this.targetnum == 0 && lastState != this.iapstate[addri])
                {
                    break;
                }
                Console.WriteLine(string.Concat(new string[]
                {
                    "地址:",
                    this.iapaddr[addri].ToString(),
                    "   *查询状态:",
                    this.iapstate[addri].ToString(),
                    "    *升级异常:",
                    this.iapanomaly[addri].ToString()
                }));
                loops++;
                Thread.Sleep(UPDATE_TIME_OUT);
            }
            // Direct mode fails unless the final state is 4. Level mode fails only on a DSP count
            // mismatch in state 7. A stop request fails in either mode.
            if (this.targetnum == 0 && (this.iapstate[addri] != UPDATE_STATE_SUCC || this.iapstop))
            {
                this.showUpInfoFail(this.iapaddr[addri]);
                return false;
            }
            else if ((this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPDSP && this.iapdspnum != this.dspnum) || this.iapstop)
            {
                Console.WriteLine(string.Concat(new object[]
                {
                    "DSP升级总数失败:",
                    this.iapanomaly[addri],
                    "地址:",
                    this.iapaddr[addri],
                    "升级失败，退出！"
                }));
                string dspFailNumber = this.getDspFailNumber();
                this.mainform.memoEditAppend(string.Concat(new string[]
                {
                    "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("column_devaddr", "Address: "),
                    dspFailNumber,
                    ",",
                    LanType.getText("msgUpExit3", "DSP upgrade failure，exit.")
                }), 2);
                updata.iaplog.Error("升级总数失败,退出");
                return false;
            }
            else if (this.iapstate[addri] == UPDATE_STATE_SUCC)
            {
                this.showUpInfoSucc(this.iapaddr[addri]);
                return true;
            }
            // Level mode with a final state such as 6 returns true without a success line.
            return true;
        }

        /// <summary>
        /// Lists the 1-based positions of zero bits among the first iapdspnum entries of bitArray,
        /// at most 32. With iapdspnum 4 and mask 1010, bits 0 and 2 are zero, giving "1,3".
        /// </summary>
        private string getDspFailNumber()
        {
            string failed = "";
            for (long i = 0L; i < Math.Min(this.iapdspnum, this.bitArray.Length); i++)
            {
                if (this.bitArray[(int)i] == "0")
                {
                    if (i != this.iapdspnum - 1U)
                    {
                        failed += (i + 1L).ToString() + ",";
                    }
                    else
                    {
                        failed += (i + 1L).ToString();
                    }
                }
            }
            return failed.TrimEnd(',');
        }

        /// <summary>
        /// Wraps iapsentdata and writes the send-loop failure line when it fails or a stop was
        /// requested.
        /// </summary>
        private bool SendUpFile(Socket sock, int addri)
        {
            bool result;
            if (!this.iapsentdata(sock, addri) || this.iapstop)
            {
                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpExit2", "Failed to Loop send data, exit."), 2);
                updata.iaplog.Error("循环发送数据 失败,退出");
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sends a function-3 read of len registers from beginaddr and copies len*2 data bytes from
        /// the reply into data. A reply counts only if transData returns 0, the function code is 3
        /// and the byte count is twice the requested count. Each failure waits 4 s, so with 5
        /// retries a silent device costs about 20 s.
        /// </summary>
        private bool modbusread(Socket sock, int addr, int beginaddr, int len, byte[] data)
        {
            int failCount = 0;
            byte[] frame = new byte[6];
            for (int i = 0; i < this.UPDATE_SEC_OUT; i++)
            {
                frame = new byte[6];
                if (this.iapstop)
                {
                    return false;
                }
                frame[0] = (byte)addr;
                frame[1] = 3;
                frame[2] = (byte)(beginaddr / 256);
                frame[3] = (byte)(beginaddr % 256);
                frame[4] = (byte)(len / 256);
                frame[5] = (byte)(len % 256);
                // Only the low byte of the register count is used, which covers the counts of at
                // most 24 requested in this class.
                int expectedLen = frame[5] * 2;
                this.mainform.memoEditAppend(string.Concat(new string[]
                {
                    "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("msgUpSend", "Send: "),
                    updata.arrayToString(frame, frame.Length)
                }), 1);
                // frame is passed by reference, and afterwards it is read as the reply: byte 1 is
                // the function code, byte 2 the byte count, and data starts at byte 3.
                int ret = this.mainform.transData(ref frame);
                if (ret == 0 && frame[1] == 3 && expectedLen == frame[2])
                {
                    this.mainform.memoEditAppend(string.Concat(new string[]
                    {
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("msgUpRev", "Receive: "),
                        updata.arrayToString(frame, frame.Length),
                        "\n"
                    }), 1);
                    // data must hold len*2 bytes. Callers pass 256-byte buffers.
                    Array.Copy(frame, 3, data, 0, len * 2);
                    return true;
                }
                failCount++;
                // The no-data warning appears only after a tenth failure, so only when
                // UPDATE_SEC_OUT is above 9.
                if (failCount == 10)
                {
                    this.mainform.memoEditAppend(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpNoData0", "No data is returned, please check the communication.") + "\n", 2);
                }
                Thread.Sleep(4000);

                // After the third failure, if bAdjustBaund is set, the PC side of channel 0 is set
                // back to 9600 baud before the next try.
                if (failCount == 3 && this.mainform.bAdjustBaund)
                {
                    if (this.mainform.AdjustBaud(channelId[0], 9600))
                    {
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpAdjustBaundSucc", "PC恢复默认波特率成功."), 1);
                    }
                    else
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpAdjustBaundFail", "PC恢复默认波特率失败."), 1);
                }
            }
            return false;
        }

        /// <summary>
        /// Sends a function-16 write of len registers. For a nonzero address it waits for a reply:
        /// function 16 means success, and 144 (16 with the Modbus exception bit) sets iapstop,
        /// which stops the whole upgrade. Any other reply is retried after 4 s. Address 0 is a
        /// broadcast: the frame is only sent, followed by a pause, and true is returned.
        /// </summary>
        private bool modbuswrite(Socket sock, int addr, int beginaddr, int len, byte[] data)
        {
            // The frame is 7 header bytes plus two bytes per register. data must hold at least
            // len*2 bytes.
            byte[] frame = new byte[7 + len * 2];
            for (int i = 0; i < this.UPDATE_SEC_OUT; i++)
            {
                frame = new byte[7 + len * 2];
                if (this.iapstop)
                {
                    return false;
                }
                frame[0] = (byte)addr;
                frame[1] = 16;
                frame[2] = (byte)(beginaddr / 256);
                frame[3] = (byte)(beginaddr % 256);
                frame[4] = (byte)(len / 256);
                frame[5] = (byte)(len % 256);
                frame[6] = (byte)(len * 2);
                Array.Copy(data, 0, frame, 7, len * 2);
                // Only handshake, target and header writes are echoed here. Package writes at
                // 20044 are logged by iapsentdata.
                if (beginaddr == 20018 || beginaddr == 20021 || beginaddr == 20009)
                {
                    this.mainform.memoEditAppend(string.Concat(new string[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("msgUpSend", "Send: "),
                        updata.arrayToString(frame, frame.Length)
                    }), 1);
                }
                if (addr != 0)
                {
                    int ret = this.mainform.transData(ref frame);
                    if (ret == 0 && (frame[1] == 16 || frame[1] == 144))
                    {
                        this.mainform.memoEditAppend(string.Concat(new string[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("msgUpRev", "Receive: "),
                        updata.arrayToString(frame, frame.Length)
                    }), 1);
                        if (frame[1] != 144)
                        {
                            if (this.channelType == 1)
                            {
                                Thread.Sleep(5);
                            }
                            return true;
                        }
                        // An exception reply stops every loop that checks iapstop, not just this
                        // write.
                        this.iapstop = true;
                        break;
                    }
                }
                else
                {
                    this.mainform.OnlySendData(frame);
                    if (this.bitrate == 9600)
                    {
                        // A broadcast whose first two data bytes are 00 01 (package 1) gets the
                        // long pause; other broadcasts wait upBroadcastInterval ms.
                        if (data[0] == 0 && data[1] == 1)
                        {
                            Thread.Sleep(3600);
                        }
                        else
                        {
                            Thread.Sleep(this.upBroadcastInterval);
                        }
                    }
                    else if (data[0] == 0 && data[1] == 1)
                    {
                        Thread.Sleep(2600);
                    }
                    else
                    {
                        Thread.Sleep(this.upBroadcastInterval);
                    }
                    return true;
                }
                // On the last attempt a no-data warning is shown. On the attempt where i is 3 the
                // baud rate is reset as in modbusread.
                if (i == this.UPDATE_SEC_OUT - 1)
                {
                    this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpNoData0", "No data is returned, please check the communication."), 2);
                }
                if (i == 3 && this.mainform.bAdjustBaund)
                {
                    if (this.mainform.AdjustBaud(this.channelId[0], 9600))
                    {
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpAdjustBaundSucc", "PC恢复波特率成功。"), 1);
                    }
                    else
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpAdjustBaundFail", "PC恢复波特率失败。"), 1);
                }
                Thread.Sleep(4000);
            }
            return false;
        }

        /// <summary>
        /// Formats bytes as two-digit lowercase hex separated by spaces, with a line break after
        /// index 60, 120 and so on, so the first line holds 61 bytes. Bytes 01 03 4E give "01 03 4e
        /// " plus a final newline.
        /// </summary>
        public static string arrayToString(byte[] bytearr, int length)
        {
            string result = "";
            for (int i = 0; i < length; i++)
            {
                string hex = Convert.ToString(bytearr[i], 16);
                if (bytearr[i] < 16)
                {
                    hex = "0" + hex;
                }
                result = result + hex + " ";
                if (i != 0 && i % 60 == 0)
                {
                    result += "\n";
                }
            }
            result += "\n";
            return result;
        }

        /// <summary>
        /// Level-mode setup on the target at index 0. Unless the target already reports state 5, it
        /// logs in, writes one target entry per device, sets the header and requires state 2. In
        /// state 5 it only watches the relay already in progress and returns false, setting
        /// formupstate to 4 when the relay ends in state 6 or 7.
        /// </summary>
        private bool iapupdatavar20Leveli(Socket sock, int addri)
        {
            bool result;
            if (!this.iapupstate(sock, addri, 20004, 3))
            {
                this.showUpInfoFail(this.iapaddr[addri]);
                result = false;
            }
            else
            {
                Console.WriteLine(string.Concat(new object[]
                {
                    "$$$$$$$$$$$$$$$$$ ",
                    this.iapstate[addri].ToString(),
                    "$$$$$",
                    this.iapanomaly[addri].ToString()
                }));
                this.showmemoEdit(this.stateShow(this.iapstate[addri].ToString()), this.iapanomaly[addri].ToString());
                if (this.iapstate[addri] != UPDATE_STATE_LOWER_IAPING)
                {
                    if (!this.iaphands(sock, 170, this.iapaddr[addri]) || this.iapstop)
                    {
                        updata.iaplog.Error("握手登录失败,退出");
                        result = false;
                        return result;
                    }
                    // One write to 20018 per device, all sent to the target. The first carries the
                    // saved original iapaddr[0] and the rest carry the other addresses, so
                    // targetaddr ends up holding the last one.
                    for (int i = 0; i < this.iapaddr.Length; i++)
                    {
                        if (i == 0)
                        {
                            this.targetaddr = this.tempaddr0;
                        }
                        else
                        {
                            this.targetaddr = this.iapaddr[i];
                        }
                        if (!this.iapwriteaddr(sock, addri) || this.iapstop)
                        {
                            updata.iaplog.Error("设置目标级数.目标地址失败,退出");
                            result = false;
                            return result;
                        }
                    }
                    if (!this.iapreadgldata(sock, addri) || this.iapstop)
                    {
                        updata.iaplog.Error("读版本等信息失败,退出");
                        result = false;
                        return result;
                    }
                    if (this.nret != 1 || !this.nretjiaoyan || this.curno == 0)
                    {
                        if (!this.iapsetgldata(sock, addri) || this.iapstop)
                        {
                            updata.iaplog.Error("设置版本等信息失败,退出");
                            result = false;
                            return result;
                        }
                    }
                    if (!this.iapupstate(sock, addri, 20004, 3) || this.iapstop)
                    {
                        updata.iaplog.Error(string.Concat(new object[]
                        {
                            "地址:",
                            this.iapaddr[addri],
                            " 设查询状态失败,退出"
                        }));
                        result = false;
                        return result;
                    }
                    if (this.iapstate[addri] != UPDATE_STATE_IAPING)
                    {
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpRead1", "Inquires the upgrade state") + "," + LanType.getText("msgUpRead3", "upgrade state:") + this.stateShow(this.iapstate[addri].ToString()), 1);
                        this.showUpInfoFail();
                        result = false;
                        return result;
                    }
                }
                else
                {
                    if (this.iapstate[addri] == UPDATE_STATE_SUCC)
                    {
                        this.mainform.formupstate[addri] = 4;
                        this.showUpInfoSucc();
                    }
                    if (this.iapstate[addri] == UPDATE_STATE_ERROR)
                    {
                        updata.iaplog.Error("升级故障,退出");
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpExit5", "Upgrade fault,exit."), 2);
                    }
                    if (this.iapstate[addri] == UPDATE_STATE_LOWER_IAPING)
                    {
                        // This loop has no iteration limit. It ends on a failed read (including
                        // one caused by a stop request, since modbusread then returns false at
                        // once), on abnormality 512, or on state 6 or 7.
                        while (true)
                        {
                            byte[] reply = new byte[256];
                            if (this.modbusread(sock, this.iapaddr[addri], 20166, 1, reply))
                            {
                                this.levelonepagno = reply[0] * 256 + reply[1];
                                updata.iaplog.DebugFormat("一级向下发包计数:" + this.levelonepagno.ToString());
                                this.mainform.memoEditAppend(string.Concat(new string[]
                                {
                                    "\n",
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                    " ",
                                    LanType.getText("msgUpSet6", "Level 1 send package downward, the series number is "),
                                    Convert.ToString(this.levelonepagno)
                                }), 1);
                                Console.WriteLine("一级向下发包计数:" + this.levelonepagno.ToString());
                            }
                            else
                            {
                                updata.iaplog.Error("一级向下发包计数读取失败");
                                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpFail0", "Failed to read the series number of package that Level 1 send downward."), 1);
                                Console.WriteLine("一级向下发包计数读取失败");
                                break;
                            }
                            if (!this.iapupstate(sock, addri, 20002, 7))
                            {
                                this.mainform.memoEditAppend(string.Concat(new object[]
                                {
                                    "\n",
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                    " ",
                                    LanType.getText("column_devaddr", "Address: "),
                                    this.iapaddr[addri],
                                    LanType.getText("msgUpExit1", "Failed to Inquire the state,exit.")
                                }), 2);
                                break;
                            }
                            if (this.iapanomaly[addri] == 512U)
                            {
                                this.mainform.memoEditAppend(string.Concat(new object[]
                                {
                                    "\n",
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                    " ",
                                    LanType.getText("column_devaddr", "Address: "),
                                    this.iapaddr[addri],
                                    ",",
                                    LanType.getText("msgUpFail1", "file check failure."),
                                    "\n",
                                    LanType.getText("msgUpExit4", "Upgrade failure.")
                                }), 1);
                                break;
                            }
                            if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPEND)
                            {
                                this.mainform.formupstate[addri] = 4;
                                updata.iaplog.Error(string.Concat(new object[]
                                {
                                    "\n",
                                    DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff"),
                                    "地址:",
                                    this.iapaddr[addri],
                                    "向下升级结束！"
                                }));
                                this.mainform.memoEditAppend(string.Concat(new object[]
                                {
                                    "\n",
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                    " ",
                                    LanType.getText("column_devaddr", "Address: "),
                                    this.iapaddr[addri],
                                    ",",
                                    LanType.getText("msgUpEnd1", "downward upgrade end.\n" + LanType.getText("msgUpExit6", "Upgrade successful."))
                                }), 2);
                                break;
                            }
                            if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPDSP)
                            {
                                this.mainform.formupstate[addri] = 4;
                                updata.iaplog.Error(string.Concat(new object[]
                                {
                                    "\n",
                                    DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff"),
                                    "地址:",
                                    this.iapaddr[addri],
                                    "本级DSP升级结束！\n升级成功！"
                                }));
                                this.mainform.memoEditAppend(string.Concat(new object[]
                                {
                                    "\n",
                                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                    " ",
                                    LanType.getText("column_devaddr", "Address: "),
                                    this.iapaddr[addri],
                                    ",",
                                    LanType.getText("msgUpEnd0", "DSP upgrade end.\n" + LanType.getText("msgUpExit6", "Upgrade success."))
                                }), 2);
                                break;
                            }
                            Console.WriteLine(string.Concat(new string[]
                            {
                                "地址:",
                                this.iapaddr[addri].ToString(),
                                "   *查询状态:",
                                this.iapstate[addri].ToString(),
                                "    *升级异常:",
                                this.iapanomaly[addri].ToString()
                            }));
                            Thread.Sleep(UPDATE_TIME_OUT);
                        }
                        result = false;
                        return result;
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Refreshes the DSP count and mask and reads the target's downward counter into
        /// levelonepagno. On the first call with a nonzero DSP count, it then polls the device's
        /// counter at 20166 every UPDATE_TIME_OUT ms until it reaches tolpagnum. It returns false
        /// only when the state query fails.
        /// </summary>
        private bool LCDToDsp(int addri)
        {
            if (!this.iapupstate(this.sock, addri, 20002, 7))
            {
                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("column_devaddr", "Address: ") + this.iapaddr[addri] + LanType.getText("msgUpExit1", "Failed to Inquire the state,exit."), 2);
                updata.iaplog.Error("地址:" + this.iapaddr[addri] + "设备查询状态失败,退出");
                return false;
            }
            byte[] reply = new byte[256];
            // This read goes to targetaddr as a raw slave address, not through iapaddr.
            if (this.modbusread(this.sock, this.targetaddr, 20166, 1, reply))
            {
                this.levelonepagno = reply[0] * 256 + reply[1];
            }
            string richExitText = this.mainform.getrichExitText();
            if (this.dspOnceOnly && this.iapdspnum != 0U)
            {
                while (true)
                {
                    byte[] dspReply = new byte[256];
                    if (this.modbusread(this.sock, this.iapaddr[addri], 20166, 1, dspReply))
                    {
                        this.DspPackageNum[addri] = dspReply[0] * 256 + dspReply[1];
                        if (this.mainform.objDevSearchList.objIapCfgInfo.iLogMode == 1)
                        {
                            this.mainform.memoEditAppend(string.Concat(new string[]
                            {
                                "\n",
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                " ",
                                LanType.getText("msgUpLcdSendNum", "LCD send package downward ,the series number is:"),
                                Convert.ToString(this.DspPackageNum[addri])
                            }), 1);
                        }
                        else
                        {
                            this.mainform.memoEditAppend(string.Concat(new string[]
                            {
                                richExitText,
                                "\n",
                                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                                " ",
                                LanType.getText("msgUpLcdSendNum", "LCD send package downward ,the series number is:"),
                                string.Format("{0}/{1}", this.DspPackageNum[addri], this.tolpagnum)
                            }), 3);
                        }
                        // Reaching the total clears dspOnceOnly, so later calls skip this wait. A
                        // failed read ends the wait but leaves the flag set.
                        if (this.DspPackageNum[addri] == this.tolpagnum)
                        {
                            this.dspOnceOnly = false;
                            break;
                        }
                    }
                    else
                    {
                        this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpLcdSendNumFail", "Failed to read the series number of package that LCD send downward."), 1);
                        break;
                    }
                    Thread.Sleep(UPDATE_TIME_OUT);
                }
            }
            return true;
        }

        /// <summary>
        /// Waits for one device to reach state 3, 4, 6 or 7, polling the seven-register block every
        /// UPDATE_TIME_OUT ms, then turns the final state into a result. The outer loop makes one
        /// pass, and its breaks skip the remaining checks of that pass.
        /// </summary>
        private bool ReadStateLevelOne(Socket sock, int addri)
        {
            int loops = 0;
            while (loops < 1)
            {
                if (this.appVer.Trim().ToUpper().Contains("DSP") || this.appVer.Trim().ToUpper().Contains("PVD"))
                {
                    this.LCDToDsp(addri);
                }
                uint lastState = this.iapstate[addri];
                // No iteration limit. A failed query, including one cut short by a stop request,
                // returns false.
                while (this.iapstate[addri] != UPDATE_STATE_LOWER_IAPEND && this.iapstate[addri] != UPDATE_STATE_LOWER_IAPDSP && this.iapstate[addri] != UPDATE_STATE_SUCC && this.iapstate[addri] != UPDATE_STATE_ERROR)
                {
                    Thread.Sleep(UPDATE_TIME_OUT);
                    if (!this.iapupstate(sock, addri, 20002, 7))
                    {
                        this.mainform.memoEditAppend(string.Concat(new object[]
                        {
                            "\n",
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                            " ",
                            LanType.getText("column_devaddr", "Address: "),
                            this.iapaddr[addri],
                            LanType.getText("msgUpExit1", "Failed to Inquire the state,exit.")
                        }), 2);
                        updata.iaplog.Error("地址:" + this.iapaddr[addri] + "设备查询状态失败,退出");
                        return false;
                    }
                }
                // Abnormality 512 is reported as a file check failure, and the final state then
                // decides the result below.
                if (this.iapanomaly[addri] == 512U)
                {
                    this.mainform.memoEditAppend(string.Concat(new object[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("column_devaddr", "Address: "),
                        this.iapaddr[addri],
                        ",",
                        LanType.getText("msgUpFail1", "file check failure.")
                    }), 2);
                    break;
                }
                if (this.iapstate[addri] == UPDATE_STATE_SUCC)
                {
                    this.mainform.formupstate[addri] = 4;
                    break;
                }
                if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPEND)
                {
                    this.mainform.memoEditAppend(string.Concat(new object[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("column_devaddr", "Address: "),
                        this.iapaddr[addri],
                        ",",
                        LanType.getText("msgUpEnd1", "downward upgrade end.")
                    }), 1);
                    break;
                }
                if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPDSP)
                {
                    this.mainform.formupstate[addri] = 4;
                    this.mainform.memoEditAppend(string.Concat(new object[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("column_devaddr", "Address: "),
                        this.iapaddr[addri],
                        ",",
                        LanType.getText("msgUpEnd0", "DSP upgrade end.")
                    }), 2);
                    break;
                }
                if (this.targetnum == 0 && lastState != this.iapstate[addri])
                {
                    break;
                }
                Console.WriteLine(string.Concat(new string[]
                {
                    "地址:",
                    this.iapaddr[addri].ToString(),
                    "   *查询状态:",
                    this.iapstate[addri].ToString(),
                    "    *升级异常:",
                    this.iapanomaly[addri].ToString()
                }));
                loops++;
            }
            // In level mode, state 7 succeeds only when the DSP count equals the number of set
            // mask bits. Otherwise the zero-bit positions are reported as failed.
            if ((this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPDSP && this.iapdspnum != this.dspnum) || this.iapstop)
            {
                string dspFailNumber = this.getDspFailNumber();
                this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("column_devaddr", "Address: ") + dspFailNumber + "," + LanType.getText("msgUpExit3", "DSP upgrade failure,exit."), 2);
                updata.iaplog.Error("DSP升级总数失败,退出");
                return false;
            }
            // On a match the device is recorded as upgraded and its state is forced to 4.
            if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPDSP && this.iapdspnum == this.dspnum)
            {
                this.mainform.formupstate[addri] = 4;
                this.iapstate[addri] = UPDATE_STATE_SUCC;
                this.showUpInfoSucc(this.iapaddr[addri]);
                return true;
            }
            // State 6 in level mode counts as a completed file transfer and returns true.
            if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_LOWER_IAPEND)
            {
                this.mainform.memoEditAppend(string.Concat(new object[]
                {
                    "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("column_devaddr", "Address: "),
                    this.iapaddr[addri],
                    ",",
                    LanType.getText("msgUpSuccess0", "file transfer successfully.")
                }), 1);
                updata.iaplog.Error("地址:" + this.iapaddr[addri] + "设备文件传输成功,退出");
                return true;
            }
            if (this.targetnum != 0 && this.iapstate[addri] == UPDATE_STATE_SUCC)
            {
                this.showUpInfoSucc(this.iapaddr[addri]);
                return true;
            }
            // Direct mode, or level mode in state 3, ends as failure unless the state is 4.
            if (this.iapstate[addri] != UPDATE_STATE_SUCC || this.iapstop)
            {
                this.showUpInfoFail(this.iapaddr[addri]);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Failure line naming the device address. The overload without an address reports failure
        /// for the run as a whole.
        /// </summary>
        private void showUpInfoFail(int iaddress)
        {
            this.mainform.memoEditAppend(string.Concat(new object[]
            {
                "\n",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                " ",
                LanType.getText("column_devaddr", "Address: "),
                iaddress,
                ", ",
                LanType.getText("msgUpExit4", "upgrade failure,exit.")
            }), 2);
        }

        private void showUpInfoFail()
        {
            this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpExit4", "upgrade failure,exit."), 2);
        }

        /// <summary>
        /// Success line naming the device address. The overload without an address is used when
        /// setup finds the device already at state 4.
        /// </summary>
        private void showUpInfoSucc(int iaddress)
        {
            this.mainform.memoEditAppend(string.Concat(new object[]
            {
                "\n",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                " ",
                LanType.getText("column_devaddr", "Address: "),
                iaddress,
                ", ",
                LanType.getText("msgUpExit6", "Upgrade successful,exit.")
            }), 2);
        }

        private void showUpInfoSucc()
        {
            this.mainform.memoEditAppend("\n" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + " " + LanType.getText("msgUpExit6", "Upgrade successful,exit."), 2);
        }

        /// <summary>
        /// Single-attempt variant of modbuswrite, used for the exit handshake after a stop. It does
        /// not check iapstop, and it also logs frames to loginfo and the console. On an exception
        /// reply (144) it returns false without setting iapstop, and a failed attempt still waits 4
        /// s before returning.
        /// </summary>
        private bool modbuswritehands(Socket sock, int addr, int beginaddr, int len, byte[] data)
        {
            for (int i = 0; i < 1; i++)
            {
                byte[] frame = new byte[7 + len * 2];
                frame[0] = (byte)addr;
                frame[1] = 16;
                frame[2] = (byte)(beginaddr / 256);
                frame[3] = (byte)(beginaddr % 256);
                frame[4] = (byte)(len / 256);
                frame[5] = (byte)(len % 256);
                frame[6] = (byte)(len * 2);
                Array.Copy(data, 0, frame, 7, len * 2);
                updata.loginfo.Info("\n Send: " + updata.arrayToString(frame, frame.Length));
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff") + "\n Send: " + updata.arrayToString(frame, frame.Length));
                this.mainform.memoEditAppend(string.Concat(new string[]
                {
                   "\n",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                    " ",
                    LanType.getText("msgUpSend", "Send: "),
                    updata.arrayToString(frame, frame.Length)
                }), 1);
                int ret = this.mainform.transData(ref frame);
                // A reply is accepted under the same rule as modbuswrite: transData returns 0 and
                // the function code is 16 or its exception form 144.
                if (ret == 0 && (frame[1] == 16 || frame[1] == 144))
                {
                    updata.loginfo.Info("\n Receive: " + updata.arrayToString(frame, frame.Length));
                    this.mainform.memoEditAppend(string.Concat(new string[]
                    {
                        "\n",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"),
                        " ",
                        LanType.getText("msgUpRev", "Receive: "),
                        updata.arrayToString(frame, frame.Length)
                    }), 1);
                    Console.WriteLine("\n" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff") + " Receive: " + updata.arrayToString(frame, frame.Length));
                    if (frame[1] != 144)
                    {
                        if (this.channelType == 1)
                        {
                            Thread.Sleep(5);
                        }
                        return true;
                    }
                    break;
                }
                else
                {
                    Thread.Sleep(4000);
                }
            }
            return false;
        }

    }
}
