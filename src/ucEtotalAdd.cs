/*
 * Lets the user read and write one 32-bit value held in two Modbus registers starting at 30069 on
 * a device. A write packs the numeric box value into word-swapped bytes and builds a function 16
 * frame; a read builds a function 3 frame for two registers. LanType.channeltype picks serial or
 * network framing for both. Frames go out through the main form, and a reply that passes the CRC
 * check is unpacked back into an int, stored in the device model and shown in the box. On load, a
 * nonzero address schedules one automatic read 3.5 seconds later.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace iConfig
{
    public partial class ucEtotalAdd : UserControl
    {
        /// <summary>
        /// The label-only constructor leaves this at 0, so Load disables reading for such
        /// instances.
        /// </summary>
        private int modbusaddr = 0;
        iConfig.Models.Device device;

        public ucEtotalAdd(int maddr, iConfig.Models.Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        public ucEtotalAdd(string lbllanguage, string btnset, string lblwriten)
        {
            InitializeComponent();
            getLanguage(lbllanguage, btnset, lblwriten);
        }

        public void getLanguage(string lbllanguage, string btnset, string lblwriten)
        {
            this.lbl_etotalmodify.Text = lbllanguage;
            this.btn_uctwrite.Text = btnset;
            this.lbl1111.Text = lblwriten;
        }


        //发电量补偿控制
        private byte[] etotalControl(byte addr)
        {
            // Convert.ToInt32 rounds the decimal; the designer limits of ±99999999 keep it within
            // int range.
            int etotal = System.Convert.ToInt32(numericUpDown1.Value);

            // On a little-endian host GetBytes puts the low byte first; the swap makes each 16-bit
            // word big-endian, low word first: 0x00012345 gives tmp 45 23 01 00 and parab 23 45 00
            // 01.
            byte[] tmp = System.BitConverter.GetBytes(etotal);
            byte[] parab = new byte[4];
            parab[0] = tmp[1];
            parab[1] = tmp[0];
            parab[2] = tmp[3];
            parab[3] = tmp[2];

            // Any channel type other than 1 or 0 yields an empty array.
            switch (iConfig.Language.LanType.channeltype)
            {
                case 1:           //串口通信
                    return iConfig.Protocol.proMgr.getCmdWriteData(addr, 16, 30069, parab);
                case 0:                         //网络通信
                    return iConfig.Protocol.proMgr.getCmdWriteData_net(addr, 16, 30069, parab);
            }
            return new byte[0];

        }

        private void btn_uctwrite_Click(object sender, EventArgs e)
        {
            Console.WriteLine("发电量补偿下发控制");

            byte[] setEtotalCMD = etotalControl((byte)modbusaddr);
            // The send does not wait for a reply, so the "setover" status is shown whatever the
            // device does.
            iConfig.Common.gvs.mainfrm.SendControlBytes(setEtotalCMD, device.Ipaddr);

            string data = BitConverter.ToString(setEtotalCMD).Replace('-', ' ');
            System.Console.WriteLine(data);

            this.lbl1111.Text = iConfig.Language.LanType.getText("setover", "");
            this.lbl1111.ForeColor = Color.Green;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            btnReadEtotal();
        }

        //发电量补偿读值
        private void btnReadEtotal()
        {
            try
            {
                Console.WriteLine("发电量补偿回读：");
                
                byte[] cmd = etotalRead((byte)modbusaddr);

                string data = BitConverter.ToString(cmd).Replace('-', ' ');
                System.Console.WriteLine(data);

                // Any exception, including one from parseData, ends up in the catch and shows
                // "readfailure".
                byte[] receivedParameters = iConfig.Common.gvs.mainfrm.ReadBytes(cmd, device.Ipaddr);
                System.Console.WriteLine("回读报文：" + BitConverter.ToString(receivedParameters).Replace('-', ' '));
                this.lbl1111.Text = iConfig.Language.LanType.getText("readsuccess", "");
                this.lbl1111.ForeColor = Color.Green;
      
                // The success status is set before parsing, so a reply that fails the CRC leaves
                // it showing success with no value change.
                parseData(receivedParameters);
            }
            catch (Exception ex)
            {
                this.lbl1111.Text = iConfig.Language.LanType.getText("readfailure", "");
                this.lbl1111.ForeColor = Color.Red;
                iConfig.LOG.LogOut.Error(ex.ToString());
            }
        }

        private void parseData(byte[] parabyte)
        {
            // 检查校验
            if (iConfig.Protocol.proMgr.CRC16(parabyte) == 0)
            {
                if (parabyte.Length > 5)
                {
                    // Bytes 3 to 6 follow the address, function and count bytes; this reverses the
                    // write-side swap, e.g. 23 45 00 01 becomes 0x00012345.
                    byte[] tmp = new byte[] { 0x00, 0x00, 0xFF, 0xFF };
                    tmp[0] = parabyte[4];
                    tmp[1] = parabyte[3];
                    tmp[2] = parabyte[6];
                    tmp[3] = parabyte[5];
                    int setetotal = System.BitConverter.ToInt32(tmp, 0);

                    //写入到设备数据模型
                    device.devpoint.bcEtotal_30037 = setetotal;
                    // A value outside the box's Minimum/Maximum makes this assignment throw, which
                    // the caller's catch reports as a read failure.
                    numericUpDown1.Value = setetotal;
                }
            }
        }

        /*标准ModBUS协议发送，读取发电量补偿，每次读取2个数据*/
        private byte[] etotalRead(byte addr)
        {
            switch (iConfig.Language.LanType.channeltype)
            {
                case 1:           //串口通信
                    return iConfig.Protocol.proMgr.getCmdReadData2(addr, 3, 30069, 0, 2);
                case 0:                          //网络通信
                    return iConfig.Protocol.proMgr.getCmdReadData2_net(addr, 3, 30069, 0, 2);
            }
            return new byte[0];
        }

        private void ucTextbox_Load(object sender, EventArgs e)
        {
            if (modbusaddr == 0)
            {
                //广播地址，不能回读
                btnRead.Enabled = false;
            }
            else
            {
                btnRead.Enabled = true;
                // The tick disables the timer after one read, so the automatic read happens only
                // once.
                timer1.Start();
            }

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            btnReadEtotal();
            timer1.Enabled = false;
        }
    }
}
