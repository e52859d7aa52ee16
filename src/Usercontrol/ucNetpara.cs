/*
 * A WinForms panel that reads and writes a device's network settings: three dotted addresses, a
 * mode value and a port. When the Modbus address is nonzero, Load enables the read button and
 * starts timer1. The timer's first tick, after the 1500 ms interval set in the designer, does one
 * automatic read and stops the timer. A read builds a frame with proMgr, sends it through
 * gvs.mainfrm.ReadBytes and decodes fixed byte offsets into the controls. A write packs the
 * controls into two frames sent with SendControlBytes. Language.LanType.channeltype chooses the
 * plain or _net frame builder for every request.
 */
using System;
using System.Windows.Forms;
using iConfig.Common;

namespace iConfig.Usercontrol
{
    public partial class ucNetpara : UserControl
    {
        /// <summary>
        /// Supplies Ipaddr, the target of every read and write.
        /// </summary>
        private iConfig.Models.Device device;
        private NumericUpDown numericUpDown1;
        private Label lbl_etotalmodify;
        private Panel panelNet;
        private ipTextbox.ipTextBox ipTextBox3;
        private Label label4;
        private ipTextbox.ipTextBox ipTextBox2;
        private Label label3;
        private ipTextbox.ipTextBox ipTextBox1;
        private Label label2;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private Label lbl_ucdate;
        private Button btnRead;
        private Label lbl_uclwrite;
        private Button btn_uctwrite;
        private Timer timer1;
        /// <summary>
        /// Zero makes Load leave reading disabled and the timer off.
        /// </summary>
        private int modbusaddr = 0;

        public ucNetpara(int maddr, iConfig.Models.Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            panelNet.Visible = false;
        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            panelNet.Visible = true;
        }

        private void ucNetpara_Load(object sender, EventArgs e)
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

        private void timer1_Tick(object sender, EventArgs e)
        {
            btnReadData();
            // The timer is stopped after the read, so it fires once per load. btnReadData catches
            // its own exceptions, so this line is always reached.
            timer1.Enabled = false;
        }

        private void btnReadData()
        {
            try
            {
                Console.WriteLine("IP回读：");
                // Requests 19 registers from 0x7B26. The port register written at 0x7B38 is 18
                // registers past that start, which is why the reply reaches the port bytes at
                // offsets 39 and 40.
                byte[] cmd = netparaRead((byte)modbusaddr, 0x03, 0x7B26, 19);
                string byteToHexStr = BitConverter.ToString(cmd).Replace('-', ' ');
                Console.WriteLine(byteToHexStr);

                byte[] rst = gvs.mainfrm.ReadBytes(cmd, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(rst).Replace('-', ' '));

                // Success is shown before parsing. If parseData throws for a bad CRC or a short
                // reply, the catch replaces it with the failure text.
                lbl_uclwrite.Text = Language.LanType.getText("readsuccess", "");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Green;

                parseData(rst);
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = Language.LanType.getText("readfailure", "");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Red;
                LOG.LogOut.Error(ex.ToString());
            }
        }

        private byte[] netparaRead(byte addr, int cmd, int regaddr, int num)
        {
            switch (Language.LanType.channeltype)
            {
                case 1:
                    // Both builders get regaddr - 1, the same offset ipcontrol and portControl
                    // apply, so reads and writes use one register numbering.
                    return Protocol.proMgr.getCmdReadData2(addr, (byte)cmd, regaddr - 1, 0, (byte)num);

                case 0:
                    return Protocol.proMgr.getCmdReadData2_net(addr, (byte)cmd, regaddr - 1, 0, (byte)num);

                // Any other channeltype yields an empty frame, which is still passed to ReadBytes.
                default:
                    return new byte[0];
            }
        }

        private void parseData(byte[] parabyte)
        {
            // The reply is accepted only when CRC16 over the whole array returns 0.
            if (Protocol.proMgr.CRC16(parabyte) == 0)
            {
                // Offsets up to 40 are read below, so a shorter reply is rejected before any
                // indexing.
                if (parabyte.Length < 41)
                {
                    throw new Exception("Netpara read reply: " + BitConverter.ToString(parabyte));
                }
                // The mode is a big-endian 16-bit value at register offset 6. The write side sends
                // 0x00 then 85 in that position, which reads back here as 0x0055 and selects
                // radioButton2.
                int ipMode = (parabyte[15] * 256) + parabyte[16];
                if (ipMode == 0x55)
                {
                    radioButton2.Checked = true;
                    panelNet.Visible = true;
                    // Data starts at index 3. Bytes 3–6, 7–10 and 11–14 fill the three boxes in
                    // order, each byte printed as a decimal octet; for example C0 A8 01 64 becomes
                    // 192.168.1.100.
                    ipTextBox1.IPaddress = parabyte[3] + "." + parabyte[4] + "." + parabyte[5] + "." + parabyte[6];
                    ipTextBox2.IPaddress = parabyte[7] + "." + parabyte[8] + "." + parabyte[9] + "." + parabyte[10];
                    ipTextBox3.IPaddress = parabyte[11] + "." + parabyte[12] + "." + parabyte[13] + "." + parabyte[14];
                }
                else
                {
                    radioButton1.Checked = true;
                    panelNet.Visible = false;
                }
                // The port is big-endian. For example, 0x01 0xF6 gives 1*256+246 = 502. Two bytes
                // cannot exceed 65535, which is below the designer Maximum of 99999.
                int port = (parabyte[39] * 256) + parabyte[40];
                numericUpDown1.Value = port;
            }
            else
            {
                throw new Exception("Netpara read reply CRC: " + BitConverter.ToString(parabyte));
            }
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            btnReadData();
        }

        private void btn_uctwrite_Click(object sender, EventArgs e)
        {
            try
            {
                Console.WriteLine("port下发控制");
                // The port frame goes first. If building or sending it throws, the IP frame is
                // never built and the fault text is shown.
                byte[] portbyte = portControl((byte)modbusaddr, 0x7b38);
                gvs.mainfrm.SendControlBytes(portbyte, device.Ipaddr);
                string str2 = BitConverter.ToString(portbyte).Replace('-', ' ');
                Console.WriteLine(str2);

                Console.WriteLine("ip下发控制");
                byte[] ipbyte = ipcontrol((byte)modbusaddr, 0x7b26);
                gvs.mainfrm.SendControlBytes(ipbyte, device.Ipaddr);
                string str = BitConverter.ToString(ipbyte).Replace('-', ' ');
                Console.WriteLine(str);
                lbl_uclwrite.Text = Language.LanType.getText("setover", "");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Green;
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = Language.LanType.getText("msgWriteFault", "");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Red;
                LOG.LogOut.Error(ex.ToString());
            }
        }

        private byte[] ipcontrol(byte addr, int regaddr)
        {
            // 14 bytes make 7 registers from regaddr: twelve octets in box order 1, 2, 3, then a
            // zero byte and the mode byte. This mirrors the layout parseData reads.
            byte[] sendbyte = new byte[14];
            sendbyte[0] = (byte)ipTextBox1.RangeAValue;
            sendbyte[1] = (byte)ipTextBox1.RangeBValue;
            sendbyte[2] = (byte)ipTextBox1.RangeCValue;
            sendbyte[3] = (byte)ipTextBox1.RangeDValue;
            sendbyte[4] = (byte)ipTextBox2.RangeAValue;
            sendbyte[5] = (byte)ipTextBox2.RangeBValue;
            sendbyte[6] = (byte)ipTextBox2.RangeCValue;
            sendbyte[7] = (byte)ipTextBox2.RangeDValue;
            sendbyte[8] = (byte)ipTextBox3.RangeAValue;
            sendbyte[9] = (byte)ipTextBox3.RangeBValue;
            sendbyte[10] = (byte)ipTextBox3.RangeCValue;
            sendbyte[11] = (byte)ipTextBox3.RangeDValue;
            sendbyte[12] = 0x00;
            // A checked radioButton1 sends 170. Otherwise 85 (0x55) is sent, the value parseData
            // maps back to radioButton2 with the address panel shown.
            sendbyte[13] = radioButton1.Checked ? (byte)170 : (byte)85;
            switch (Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdWriteData(addr, 0x10, regaddr - 1, sendbyte);

                case 0:
                    return Protocol.proMgr.getCmdWriteData_net(addr, 0x10, regaddr - 1, sendbyte);

                default:
                    return new byte[0];
            }
        }

        private byte[] portControl(byte addr, int regaddr)
        {
            byte[] sendbyte = new byte[2];
            // Splits the port into high and low bytes. The decimal-to-byte cast truncates, so 502
            // gives 1 (502/256 = 1.96) and 246.
            sendbyte[0] = (byte)(numericUpDown1.Value / 256);
            sendbyte[1] = (byte)(numericUpDown1.Value % 256);
            switch (Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdWriteData(addr, 0x10, regaddr - 1, sendbyte);

                case 0:
                    return Protocol.proMgr.getCmdWriteData_net(addr, 0x10, regaddr - 1, sendbyte);

                default:
                    return new byte[0];
            }
        }
    }
}
