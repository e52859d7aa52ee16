/*
 * A bordered control that reads and writes two register words starting at 31939 on one device.
 * Each radio group maps to one word: radioButton3/4 to the first and radioButton1/2 (in panel1) to
 * the second, with 0x00AA for the first choice and 0x0055 for the other. A read sets the radio
 * buttons from the reply, and a write builds its payload from them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace iConfig.Usercontrol
{
    public partial class ucErrorMask : UserControl
    {
        private int modbusaddr = 0;
        Models.Device device;
        public ucErrorMask(int maddr, Models.Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        /// <summary>
        /// Address 0 disables reading and skips the automatic read; otherwise the 500 ms timer
        /// triggers one read after the control loads.
        /// </summary>
        private void ucErrorMask_Load(object sender, EventArgs e)
        {
            if (modbusaddr == 0)
            {
                btnRead.Enabled = false;
            }
            else
            {
                btnRead.Enabled = true;
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Stopping the timer on its first tick makes the automatic read happen once; later reads
        /// come only from btnRead.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            btnReadData();
            timer1.Enabled = false;
        }

        /// <summary>
        /// Any exception from building, sending or parsing ends in the red failure text and a log
        /// entry; a bad reply throws before any radio button is changed, so they keep their
        /// previous state.
        /// </summary>
        private void btnReadData()
        {
            try
            {
                Console.WriteLine("电网电压抑制使能回读：");
                byte[] sendb = errorMaskRead((byte)modbusaddr, 3, 31939, 2); //读电网电压抑制使能
                string mstr = BitConverter.ToString(sendb).Replace('-', ' ');
                Console.WriteLine(mstr);
                byte[] rst = Common.gvs.mainfrm.ReadBytes(sendb, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(rst).Replace('-', ' '));
                parseData(rst);
                lbl_uclwrite.Text = Language.LanType.getText("readsuccess");
                lbl_uclwrite.ForeColor = Color.Green;
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = Language.LanType.getText("readfailure");
                lbl_uclwrite.ForeColor = Color.Red;
                LOG.LogOut.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Reads num registers with function code cmd (3 here), and the builder gets regaddr - 1.
        /// Channel types 1 and 0 pick the two builders as in the write path, and any other value
        /// gives an empty frame.
        /// </summary>
        private byte[] errorMaskRead(byte addr, int cmd, int regaddr, int num)
        {
            switch (Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdReadData2(addr, (byte)cmd, regaddr - 1, 0, (byte)num);
                case 0:
                    return Protocol.proMgr.getCmdReadData2_net(addr, (byte)cmd, regaddr - 1, 0, (byte)num);
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// Checks the raw reply: a CRC16 of 0 over the whole buffer counts as valid, and at least 7
        /// bytes are needed to read bytes 3-4 and 5-6 as big-endian words. Example: 00 AA gives
        /// 0*256+170 = 170, which is 0x00AA and selects the first option, while 00 55 gives 85 and
        /// selects the second. Failures throw for btnReadData to report.
        /// </summary>
        private int parseData(byte[] parabyte)
        {
            if (Protocol.proMgr.CRC16(parabyte) == 0)
            {
                if (parabyte.Length < 7)
                    throw new Exception("ErrorMask read reply: " + BitConverter.ToString(parabyte));
                int i = parabyte[3] * 256 + parabyte[4];
                if (i == 170)
                {
                    radioButton3.Checked = true;
                }
                else
                    radioButton4.Checked = true;
                int j = parabyte[5] * 256 + parabyte[6];
                if (j == 170)
                {
                    radioButton1.Checked = true;
                }
                else
                    radioButton2.Checked = true;
            }
            else
                throw new Exception("ErrorMask read reply CRC: " + BitConverter.ToString(parabyte));
            return 0;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            btnReadData();
        }

        private void btn_uctwrite_Click(object sender, EventArgs e)
        {
            // When paraSetWarnning returns false, nothing is built or sent and the label is left
            // unchanged.
            if (!Common.gvs.mainfrm.paraSetWarnning())
                return;
            try
            {
                Console.WriteLine("电网屏蔽下发控制");
                byte[] sendb = errorMaskControl((byte)modbusaddr, 31939);
                Common.gvs.mainfrm.SendControlBytes(sendb, device.Ipaddr);
                string mstr = BitConverter.ToString(sendb).Replace('-', ' ');
                Console.WriteLine(mstr);
                lbl_uclwrite.Text = Language.LanType.getText("setover");
                lbl_uclwrite.ForeColor = Color.Green;
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = Language.LanType.getText("msgWriteFault");
                lbl_uclwrite.ForeColor = Color.Red;
                LOG.LogOut.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Each radio group sets one big-endian word of the four-byte payload; for example,
        /// radioButton3 and radioButton2 checked give 00 AA 00 55.
        /// </summary>
        private byte[] errorMaskControl(byte addr, int regaddr)
        {
            byte[] sendb = new byte[4];
            if (radioButton3.Checked)
            {
                sendb[0] = 0x00;
                sendb[1] = 0xAA;
            }
            else
            {
                sendb[0] = 0x00;
                sendb[1] = 0x55;
            }
            if (radioButton1.Checked)
            {
                sendb[2] = 0x00;
                sendb[3] = 0xAA;
            }
            else
            {
                sendb[2] = 0x00;
                sendb[3] = 0x55;
            }
            switch (Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdWriteData(addr, 0x10, regaddr - 1, sendb);
                case 0:
                    return Protocol.proMgr.getCmdWriteData_net(addr, 0x10, regaddr - 1, sendb);
                default:
                    return new byte[0];
            }
        }


    }

}
