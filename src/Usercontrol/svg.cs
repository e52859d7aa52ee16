using System;
using System.Drawing;
using System.Windows.Forms;
using iConfig.Common;
using iConfig.Language;
using iConfig.Models;
using iConfig.Dbopt;
using iConfig.Protocol;


namespace iConfig.Usercontrol
{
    public partial class svg : UserControl
    {
        private Device device = null;
        private int modbusaddr = 0;
        /// <summary>
        /// The constructor always overwrites this value.
        /// </summary>
        private int rgaddr = 31603;

        public svg(int maddr, Device mdev, int rg)
        {
            InitializeComponent();
            this.modbusaddr = maddr;
            device = mdev;
            rgaddr = rg;
        }


        //下发	
        private void btn_ucbt_Click(object sender, EventArgs e)
        {
            try
            {
                Console.WriteLine("SVG下发控制");
                byte[] sendbyte = svgControl((byte)modbusaddr, rgaddr);
                gvs.mainfrm.SendControlBytes(sendbyte, device.Ipaddr);
                string str = BitConverter.ToString(sendbyte).Replace('-', ' ');
                Console.WriteLine(str);
                lbl_uclwrite.Text = LanType.getText("setover");
                lbl_uclwrite.ForeColor = Color.Green;
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = LanType.getText("msgWriteFault");
                lbl_uclwrite.ForeColor = Color.Red;
                LOG.LogOut.Error(ex.ToString());
            }
        }

        byte[] svgControl(byte addr, int regaddr)
        {
            // One register: 0x00AA when radioButton1 is checked, otherwise 0x0055.
            byte[] bt = new byte[2];
            bt[0] = 0x00;
            bt[1] = 0x55;
            if (this.radioButton1.Checked)
            {
                bt[1] = 0xAA;
            }
            // Channels 1 and 2 get a serial frame with a CRC, and channel 0 gets the network
            // frame. Any other channel gives an empty array.
            switch (LanType.channeltype)
            {
                case 1:
                case 2:
                    // The register number held here is one above the address put on the wire. For
                    // example, 31603 is sent as 31602.
                    return proMgr.getCmdWriteData(addr, 0x10, regaddr - 1, bt);
                case 0:
                    return proMgr.getCmdWriteData_net(addr, 0x10, regaddr - 1, bt);
            }
            return new byte[0];
        }

        //回读
        private void button1_Click(object sender, EventArgs e)
        {
            btnReadsvg();
        }

        private void btnReadsvg()
        {
            try
            {
                Console.WriteLine("svg回读：");
                byte[] mbyte = svgRead((byte)modbusaddr);
                string s = BitConverter.ToString(mbyte).Replace('-', ' ');
                Console.WriteLine(s);
                byte[] ReadMsg = gvs.mainfrm.ReadBytes(mbyte, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(ReadMsg).Replace('-', ' '));
                lbl_uclwrite.Text = LanType.getText("readsuccess");
                lbl_uclwrite.ForeColor = Color.Green;
                parseData(ReadMsg);
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = LanType.getText("readfailure");
                lbl_uclwrite.ForeColor = Color.Red;
                LOG.LogOut.Error(ex.ToString());
            }
        }

        void parseData_ddsave(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                if (parabyte.Length < 7) return;
                int k2 = (parabyte[3] * 256 + parabyte[4]);
            }
        }

        byte[] svgRead(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1:
                case 2:
                    // Function 3, one register, using the same register that the write targets.
                    return proMgr.getCmdReadData2(addr, 0x03, rgaddr - 1, 0, 1);
                case 0:
                    return proMgr.getCmdReadData2_net(addr, 0x03, rgaddr - 1, 0, 1);
            }
            return new byte[0];
        }

        private void parseData(byte[] parabyte)
        {
            // An intact reply, checked including its own CRC, gives 0.
            if (proMgr.CRC16(parabyte) == 0)
            {
                // The value is taken from bytes 3–4, big-endian.
                if (parabyte.Length < 5) throw new Exception("svg read reply: " + BitConverter.ToString(parabyte));
                int svgMode = (parabyte[3] * 256 + parabyte[4]);
                // 0xFFFF disables both choices, and nothing in this control enables them again.
                if (svgMode == 0xFFFF)
                {
                    radioButton1.Checked = false;
                    radioButton2.Checked = false;
                    radioButton1.Enabled = false;
                    radioButton2.Enabled = false;
                }
                else
                {
                    // Any value other than 0xAA, including 0x55, selects radioButton2.
                    if (svgMode == 0xAA)
                        radioButton1.Checked = true;
                    else
                        radioButton2.Checked = true;
                }
            }
            else
            {
                throw new Exception("svg read reply CRC: " + BitConverter.ToString(parabyte));
            }
        }

        private void svg_Load(object sender, EventArgs e)
        {
            // Address 0 is the Modbus broadcast address. No reading is made there, either by the
            // button or automatically.
            if (modbusaddr == 0)
            {
                button1.Enabled = false;
            }
            else
            {
                button1.Enabled = true;
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// This is a one-shot read after load. The timer turns itself off after the first tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            btnReadsvg();
            timer1.Enabled = false;
        }
    }
}
