/*
 * Builds a parameter page from a named entry in a static register table and moves values between
 * its controls and one contiguous block of device registers. The constructor picks the entry,
 * switching to the _new entry for new-type devices when one exists. It then works out the lowest
 * and highest register and lays out a label, input control and unit for each register. A read
 * sends one function 03 request for the whole block through the main form, fills the raw buffer
 * and then the controls. A write refills that buffer from the controls and sends it all with
 * function 16.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using iConfig.Common;
using iConfig.Language;
using iConfig.LOG;
using iConfig.Models;
using iConfig.Protocol;

namespace iConfig.Usercontrol
{
    /// <summary>
    /// 参数页基类：标题、一组带标签的寄存器（一块连续寄存器）、读取/设置按钮、状态标签、一次性读取定时器。
    /// 子类只给出名字，寄存器在下面的 Pages 表中。
    /// </summary>
    public class ParaPage : UserControl
    {
        /// <summary>
        /// 一个寄存器：No 为寄存器号（线上为 No-1）；调用方传入寄存器时 No 为相对它的偏移。
        /// Scale：数值的比例；0 = 标志（0x00AA 开 / 0x0055 关）；负数 = -Scale 个寄存器的 ASCII 文本。
        /// </summary>
        public class Reg
        {
            public int No;
            public string Key;
            public double Scale;
            public string Unit;
            /// <summary>
            /// A negative Scale gives the text length in registers: -10 means 10 registers, or 20
            /// characters. Every other scale takes one register.
            /// </summary>
            public int Count { get { return Scale < 0 ? (int)-Scale : 1; } }
        }

        public class PageDef
        {
            public string Caption;
            public Reg[] Regs;
        }

        static Reg R(int no, string key, double scale = 1, string unit = "")
        {
            return new Reg { No = no, Key = key, Scale = scale, Unit = unit };
        }

        /// <summary>
        /// Scale 0 is what parseData and buildData test to treat a register as a flag, so a numeric
        /// register must not be given scale 0.
        /// </summary>
        static Reg F(int no, string key)
        {
            return R(no, key, 0);
        }

        static PageDef D(string caption, params Reg[] regs)
        {
            return new PageDef { Caption = caption, Regs = regs };
        }

        /// <summary>
        /// 全部参数页的寄存器表（页名 -> 标题键与寄存器）。页名加 "_new" 为新协议（CX）机型的块。
        /// 旧协议已用：31168-31169, 31189-31192, 31201, 31215, 31269, 31526-31544, 31712-31713, 31939-31941；
        /// 新协议已用：30265-30266, 31203-31204, 31207-31209, 31603, 31604；系统页 30031-30071, 30112, 5000-5005。
        /// </summary>
        public static readonly Dictionary<string, PageDef> Pages = new Dictionary<string, PageDef>
        {
            // 调用方给寄存器的页（偏移）：ucYG 31168|31203, ucErrorUp 31189|31207, Uadjust 31201|31209, ucEtodayPara 31712|30265
            { "ucYG", D("pg_yg", F(0, "p_enable"), R(1, "p_limit", 0.1, "%")) },
            { "ucErrorUp", D("pg_errorup", F(0, "p_enable"), R(1, "p_recover_time", 1, "s")) },
            { "Uadjust", D("pg_uadjust", R(0, "p_uadjust", 0.1, "V")) },
            { "ucEtodayPara", D("pg_etoday", R(0, "p_price", 0.01), R(1, "p_offset", 1, "h")) },
            // 旧协议运行参数 31170-31177, 31220-31234
            { "ucSpeedControl", D("pg_speed", F(31170, "p_enable"), R(31171, "p_rate_up", 0.1, "%/min"), R(31172, "p_rate_down", 0.1, "%/min")) },
            { "ucWG", D("pg_wg", F(31173, "p_enable"), R(31174, "p_qratio", 0.1, "%"), R(31175, "p_pf", 0.001)) },
            { "ucRunTime", D("pg_runtime", R(31176, "p_start_time", 1, "s"), R(31177, "p_restart_time", 1, "s")) },
            { "ucLVRT", D("pg_lvrt", F(31220, "p_enable"), R(31221, "p_vthreshold", 0.1, "%"), R(31222, "p_duration", 1, "ms")) },
            { "ucFrequenceL", D("pg_freq", F(31223, "p_enable"), R(31224, "p_fstart", 0.01, "Hz"), R(31225, "p_slope", 0.1, "%")) },
            { "ucEnetControl", D("pg_enet", R(31226, "p_vmax", 0.1, "V"), R(31227, "p_vmin", 0.1, "V"), R(31228, "p_fmax", 0.01, "Hz"), R(31229, "p_fmin", 0.01, "Hz")) },
            { "ucIslandActive", D("pg_islandactive", F(31230, "p_enable")) },
            { "ucIslandDetect", D("pg_islanddetect", F(31231, "p_enable"), R(31232, "p_time", 1, "s")) },
            { "ucISO", D("pg_iso", F(31233, "p_enable"), R(31234, "p_iso", 1, "kΩ")) },
            // 旧协议高级、调试参数 31700-31707, 31714-31729；SN 在 4990-4999（搜索与运行信息读到的 SN）
            { "ucModbus", D("pg_modbus", R(31700, "p_baud", 100, "bps"), R(31701, "p_delay", 1, "ms")) },
            { "ucCompara", D("pg_compara", R(31702, "p_parity"), R(31703, "p_stopbits")) },
            { "ucBank", D("pg_bank", F(31704, "p_enable"), R(31705, "p_period", 1, "s")) },
            { "ucEnter", D("pg_enter", F(31706, "p_enable"), R(31707, "p_time", 1, "s")) },
            { "ucPVD", D("pg_pvd", F(31714, "p_enable"), R(31715, "p_period", 1, "min")) },
            { "ucPVD2", D("pg_pvd2", F(31716, "p_enable"), R(31717, "p_threshold", 0.1, "%")) },
            { "ucAFD", D("pg_afd", F(31718, "p_enable"), R(31719, "p_level")) },
            { "ucDI", D("pg_di", F(31720, "p_enable"), R(31721, "p_mode")) },
            { "ucDO", D("pg_do", F(31722, "p_enable"), R(31723, "p_mode")) },
            { "ucPID", D("pg_pid", F(31724, "p_enable"), R(31725, "p_voltage", 0.1, "V")) },
            { "ucBoost", D("pg_boost", R(31726, "p_voltage", 0.1, "V"), R(31727, "p_current", 0.1, "A")) },
            { "ucMPPT", D("pg_mppt", F(31728, "p_enable"), R(31729, "p_period", 1, "min")) },
            { "snupdate", D("pg_sn", R(4990, "p_sn", -10)) },
            // 新协议（CX）31605-31658
            { "newSpeedControl", D("pg_speed", F(31605, "p_enable"), R(31606, "p_rate_up", 0.1, "%/min"), R(31607, "p_rate_down", 0.1, "%/min")) },
            { "newWG", D("pg_wg", F(31608, "p_enable"), R(31609, "p_qratio", 0.1, "%"), R(31610, "p_pf", 0.001)) },
            { "ucRunTime_new", D("pg_runtime", R(31611, "p_start_time", 1, "s"), R(31612, "p_restart_time", 1, "s")) },
            { "newLVRT", D("pg_lvrt", F(31613, "p_enable"), R(31614, "p_vthreshold", 0.1, "%"), R(31615, "p_duration", 1, "ms")) },
            { "ucHVRT", D("pg_hvrt", F(31616, "p_enable"), R(31617, "p_vthreshold", 0.1, "%"), R(31618, "p_duration", 1, "ms")) },
            { "newFrequenceL", D("pg_freq", F(31619, "p_enable"), R(31620, "p_fstart", 0.01, "Hz"), R(31621, "p_slope", 0.1, "%")) },
            { "newEnetControl", D("pg_enet", R(31622, "p_vmax", 0.1, "V"), R(31623, "p_vmin", 0.1, "V"), R(31624, "p_fmax", 0.01, "Hz"), R(31625, "p_fmin", 0.01, "Hz")) },
            { "eNetProtect", D("pg_enetprotect", R(31626, "p_vmax", 0.1, "V"), R(31627, "p_vmin", 0.1, "V"), R(31628, "p_duration", 1, "ms")) },
            { "uc10minute", D("pg_10min", F(31629, "p_enable"), R(31630, "p_vthreshold", 0.1, "V")) },
            { "newIslandActive", D("pg_islandactive", F(31631, "p_enable")) },
            { "newIslandDetect", D("pg_islanddetect", F(31632, "p_enable"), R(31633, "p_time", 1, "s")) },
            { "newErrorMask", D("pg_errormask", F(31634, "p_mask1"), F(31635, "p_mask2")) },
            { "ucErrorRestore", D("pg_errorrestore", F(31636, "p_enable")) },
            { "newISO", D("pg_iso", F(31637, "p_enable"), R(31638, "p_iso", 1, "kΩ")) },
            { "ucModbus_new", D("pg_modbus", R(31640, "p_baud", 100, "bps"), R(31641, "p_delay", 1, "ms")) },
            { "newCompara", D("pg_compara", R(31642, "p_parity"), R(31643, "p_stopbits")) },
            { "ucPvdAfd", D("pg_pvdafd", F(31644, "p_pvd"), F(31645, "p_afd"), R(31646, "p_period", 1, "min")) },
            { "ucXB", D("pg_xb", F(31647, "p_enable"), R(31648, "p_channel")) },
            { "ucLDL", D("pg_ldl", F(31649, "p_enable"), R(31650, "p_current", 1, "mA")) },
            { "newPID", D("pg_pid", F(31651, "p_enable"), R(31652, "p_voltage", 0.1, "V")) },
            { "newMPPT", D("pg_mppt", F(31653, "p_enable"), R(31654, "p_period", 1, "min")) },
            { "newRatePower", D("pg_ratepower", R(31655, "p_power", 0.1, "kW")) },
            { "ucDebugAdvance", D("pg_debugadv", R(31656, "p_kp", 0.001), R(31657, "p_ki", 0.001), R(31658, "p_kd", 0.001)) },
            { "snupdate_new", D("pg_sn", R(4990, "p_sn", -10)) },
        };

        /// <summary>
        /// This is the slave address used in every frame and reply check. A value of 0 disables
        /// Read on load and skips the write reply check.
        /// </summary>
        protected int modbusaddr = 0;
        protected Device device;
        public Button btnRead;
        public Button btnSet;
        public Label lbl_uclwrite;
        public Timer timer1;
        public readonly List<Control> Boxes = new List<Control>();
        readonly Reg[] regs;
        readonly int[] at;      //每个寄存器在块中的位置
        readonly int first;     //块的第一个寄存器
        readonly ushort[] raw;  //块的当前值（最后一次读到的）

        /// <param name="name">页名（Pages 的键），默认为类名</param>
        /// <param name="reg">调用方给的寄存器，表中的 No 为相对它的偏移</param>
        public ParaPage(int maddr, Device mdev, string name = null, int reg = 0)
        {
            modbusaddr = maddr;
            device = mdev;
            // Without an explicit name the runtime class name is the key, so ucWG looks up
            // Pages["ucWG"].
            name = name ?? GetType().Name;
            // Only a new-type device with a _new entry switches, so pages without a new block are
            // shared by both protocols. A null device always uses the plain entry.
            if (mdev != null && gvs.isNewDevtype(mdev.Devtype) && Pages.ContainsKey(name + "_new"))
            {
                name += "_new";
            }
            // This throws KeyNotFoundException when the name has no entry.
            PageDef def = Pages[name];
            regs = def.Regs;
            // Starting at int.MaxValue and 0 lets the first register set both bounds. For ucYG
            // with reg 31168, registers 31168 and 31169 give first 31168, last 31169, and a raw
            // buffer of 2 values. For snupdate, 4990 with count 10 spans 4990 to 4999.
            first = int.MaxValue;
            int last = 0;
            foreach (Reg r in regs)
            {
                first = Math.Min(first, r.No + reg);
                last = Math.Max(last, r.No + reg + r.Count - 1);
            }
            raw = new ushort[last - first + 1];
            at = new int[regs.Length];

            Name = name;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(new Label { Text = LanType.getText(def.Caption, def.Caption), Font = new Font(Font, FontStyle.Bold), Location = new Point(10, 8), AutoSize = true });
            int y = 36;
            for (int k = 0; k < regs.Length; k++)
            {
                Reg r = regs[k];
                // This is the index of register k inside raw; for ucWG, 31175 - 31173 = 2.
                at[k] = r.No + reg - first;
                Controls.Add(new Label { Text = LanType.getText(r.Key, r.Key), Location = new Point(20, y + 3), Size = new Size(200, 20) });
                // Flags get a check box, text gets a wide text box and numbers get a narrow one.
                // Boxes keeps the same order as regs, which parseData and buildData rely on
                // through the shared index k.
                Control box = r.Scale == 0 ? (Control)new CheckBox { AutoSize = true } : new TextBox { Width = r.Count > 1 ? 200 : 100 };
                box.Location = new Point(230, y);
                Controls.Add(box);
                Boxes.Add(box);
                Controls.Add(new Label { Text = r.Unit, Location = new Point(box.Right + 6, y + 3), AutoSize = true });
                // Rows are 28 pixels apart, and the buttons and page height follow the last row.
                y += 28;
            }
            btnRead = new Button { Text = LanType.getText("pageRead", "Read"), Location = new Point(230, y + 4), Size = new Size(80, 26) };
            btnSet = new Button { Text = LanType.getText("pageSet", "Set"), Location = new Point(320, y + 4), Size = new Size(80, 26) };
            lbl_uclwrite = new Label { Location = new Point(410, y + 9), AutoSize = true };
            Controls.AddRange(new Control[] { btnRead, btnSet, lbl_uclwrite });
            Size = new Size(600, y + 40);
            timer1 = new Timer { Interval = 1000 };
            btnRead.Click += btnRead_Click;
            btnSet.Click += btnSet_Click;
            timer1.Tick += timer1_Tick;
            // The automatic read waits for Load, so the page is on screen first; the timer then
            // fires once, a second later.
            Load += ParaPage_Load;
            // The timer is disposed with the page because it is not held in a component container.
            Disposed += (sender, e) => timer1.Dispose();
        }

        private void ParaPage_Load(object sender, EventArgs e)
        {
            // Modbus address 0 is broadcast and gets no reply, so reading is disabled and no
            // automatic read starts; Set still works.
            if (modbusaddr == 0)
            {
                btnRead.Enabled = false;
            }
            else
            {
                btnRead.Enabled = true;
                timer1.Start();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer is disabled first so this tick runs only once. The read happens only if
            // the page still has a parent by then.
            timer1.Enabled = false;
            if (Parent != null)
            {
                ReadData();
            }
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            ReadData();
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            WriteData();
        }

        /// <summary>
        /// 回读整块寄存器（FC03）并显示
        /// </summary>
        public void ReadData()
        {
            // Any exception is caught below, shown as Read failure and logged. This covers a
            // missing main form or device, a send error, or a bad reply.
            try
            {
                byte[] cmd = Frame(null);
                Console.WriteLine(Name + "回读：" + BitConverter.ToString(cmd).Replace('-', ' '));
                byte[] rst = gvs.mainfrm.ReadBytes(cmd, device.Ipaddr);
                parseData(rst);
                SetStatus("readsuccess", "Read success", Color.Green);
            }
            catch (Exception ex)
            {
                SetStatus("readfailure", "Read failure", Color.Red);
                LogOut.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 下发整块寄存器（FC10）；地址 0（广播）没有回复
        /// </summary>
        public void WriteData()
        {
            try
            {
                // buildData runs first, so a bad number in a text box throws before anything is
                // sent and shows as Write fault.
                byte[] cmd = Frame(buildData());
                Console.WriteLine(Name + "下发控制：" + BitConverter.ToString(cmd).Replace('-', ' '));
                byte[] rst = gvs.mainfrm.SendControlBytes(cmd, device.Ipaddr);
                // Broadcast writes get no reply, so only addressed writes are checked. The network
                // channel expects the 6 MBAP bytes before the function 16 echo.
                if (modbusaddr != 0 && badReply(rst, LanType.channeltype == 0 ? 6 : 0, 0x10, 6))
                {
                    throw new Exception(Name + " write reply: " + (rst == null ? "none" : BitConverter.ToString(rst)));
                }
                SetStatus("setover", "Set over", Color.Green);
            }
            catch (Exception ex)
            {
                SetStatus("msgWriteFault", "Write fault", Color.Red);
                LogOut.Error(ex.ToString());
            }
        }

        void SetStatus(string key, string text, Color color)
        {
            lbl_uclwrite.Text = LanType.getText(key, text);
            lbl_uclwrite.ForeColor = color;
        }

        //h：回复前的 MBAP 字节数（TCP 写回复保留 MBAP）；RTU 还有 2 字节 CRC，整帧 CRC16 为 0
        bool badReply(byte[] rst, int h, byte fc, int len)
        {
            // For example, a serial write reply needs at least 0 + 6 + 2 = 8 bytes, with byte 0
            // equal to the page address and byte 1 equal to 0x10.
            return rst == null || rst.Length < h + len + (LanType.channeltype == 1 ? 2 : 0)
                || rst[h] != (byte)modbusaddr || rst[h + 1] != fc || proMgr.CRC16(rst) != 0;
        }

        byte[] Frame(byte[] data)
        {
            byte addr = (byte)modbusaddr;
            switch (LanType.channeltype)
            {
                case 1:
                    // first - 1 gives the on-wire start, so ucSpeedControl reads 3 registers from
                    // 31169. The register count is cast to a single byte.
                    return data == null ? proMgr.getCmdReadData2(addr, 0x03, first - 1, 0, (byte)raw.Length) : proMgr.getCmdWriteData(addr, 0x10, first - 1, data);
                case 0:
                    return data == null ? proMgr.getCmdReadData2_net(addr, 0x03, first - 1, 0, (byte)raw.Length) : proMgr.getCmdWriteData_net(addr, 0x10, first - 1, data);
                // Any other channel type yields an empty frame, which is still passed to the send
                // call.
                default:
                    return new byte[0];
            }
        }

        void parseData(byte[] rst)
        {
            // The reply needs the page address, function 03, byte 2 equal to twice the register
            // count, and a zero CRC over the frame. On serial it also needs the length of 3 + 2n
            // data bytes plus 2. For 3 registers, byte 2 must be 6 and the serial reply at least
            // 11 bytes long.
            if (badReply(rst, 0, 0x03, 3 + 2 * raw.Length) || rst[2] != 2 * raw.Length)
            {
                throw new Exception(Name + " read reply: " + (rst == null ? "none" : BitConverter.ToString(rst)));
            }
            for (int i = 0; i < raw.Length; i++)
            {
                // Registers are big-endian: bytes 0x01 0xF4 give 500.
                raw[i] = (ushort)(rst[3 + 2 * i] * 256 + rst[4 + 2 * i]);
            }
            for (int k = 0; k < regs.Length; k++)
            {
                Reg r = regs[k];
                // Only exactly 0xAA checks the box; 0x55 or any other value, 0 included, leaves it
                // clear.
                if (r.Scale == 0)
                {
                    ((CheckBox)Boxes[k]).Checked = raw[at[k]] == 0xAA;
                }
                else if (r.Count > 1)
                {
                    // Each register holds two characters, high byte first, so 0x4142 gives "AB".
                    // Trailing NUL and space padding is then removed.
                    char[] text = new char[2 * r.Count];
                    for (int j = 0; j < text.Length; j++)
                    {
                        text[j] = (char)(j % 2 == 0 ? raw[at[k] + j / 2] >> 8 : raw[at[k] + j / 2] & 0xFF);
                    }
                    Boxes[k].Text = new string(text).TrimEnd('\0', ' ');
                }
                else
                {
                    // The register is read as a signed 16-bit value before scaling, so 0xFFF6 with
                    // scale 0.1 shows -1. It is formatted with up to three decimals in invariant
                    // culture, always with a dot.
                    Boxes[k].Text = ((short)raw[at[k]] * r.Scale).ToString("0.###", CultureInfo.InvariantCulture);
                }
            }
        }

        byte[] buildData()
        {
            for (int k = 0; k < regs.Length; k++)
            {
                Reg r = regs[k];
                if (r.Scale == 0)
                {
                    raw[at[k]] = (ushort)(((CheckBox)Boxes[k]).Checked ? 0x00AA : 0x0055);
                }
                else if (r.Count > 1)
                {
                    // The text is cut to 2 × Count characters or zero-padded up to that length.
                    // Only the low byte of each character is kept, so "AB" in one register becomes
                    // 0x4142.
                    string text = Boxes[k].Text.Trim();
                    for (int j = 0; j < r.Count; j++)
                    {
                        int hi = 2 * j < text.Length ? text[2 * j] : 0;
                        int lo = 2 * j + 1 < text.Length ? text[2 * j + 1] : 0;
                        raw[at[k] + j] = (ushort)((hi & 0xFF) << 8 | (lo & 0xFF));
                    }
                }
                else
                {
                    // The value is parsed with invariant culture, divided by the scale and
                    // rounded, so 50.0 with scale 0.1 gives 500. Math.Round sends exact halves to
                    // the even neighbour. Empty or non-numeric text throws FormatException, which
                    // WriteData catches.
                    int v = (int)Math.Round(double.Parse(Boxes[k].Text.Trim(), CultureInfo.InvariantCulture) / r.Scale);
                    // The allowed range is a signed 16-bit value, -32768 to 32767. Negatives are
                    // stored as two's complement, so -1 becomes 0xFFFF, matching the signed read.
                    if (v < short.MinValue || v > short.MaxValue)
                    {
                        throw new OverflowException(r.Key + " = " + Boxes[k].Text);
                    }
                    raw[at[k]] = (ushort)v;
                }
            }
            // The whole buffer is serialized high byte first. Positions no control fills keep
            // their last read value, or 0 if never read.
            byte[] data = new byte[2 * raw.Length];
            for (int i = 0; i < raw.Length; i++)
            {
                data[2 * i] = (byte)(raw[i] >> 8);
                data[2 * i + 1] = (byte)(raw[i] & 0xFF);
            }
            return data;
        }
    }
}
