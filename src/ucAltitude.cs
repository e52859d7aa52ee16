/*
 * Reads and writes one device register, 30111, through the main form's link. The value in
 * numericUpDown1 is sent as a Modbus write (function 0x10). A read (function 0x03) puts the
 * reply's value back into the box and into device.newpoint. LanType.channeltype picks between the
 * serial-style and network frame builders in proMgr. When built with an address, the control reads
 * once automatically after load via timer1.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using iConfig.Common;
using iConfig.Language;
using iConfig.Models;
using iConfig.Dbopt;
using iConfig.Protocol;


namespace iConfig
{
    public partial class ucAltitude : UserControl
    {
        private Device device = null;
        private int modbusaddr = 0;

        public ucAltitude(int maddr, Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        /// <summary>
        /// A control built this way has no device and address 0, so Load disables the read button
        /// and never starts the timer.
        /// </summary>
        public ucAltitude(string lbllanguage, string btnset, string lblwriten)
        {
            InitializeComponent();

            getLanguage(lbllanguage, btnset, lblwriten);

        }

        public void getLanguage(string lbllanguage, string btnset, string lblwriten)
        {
            lbl_etotalmodify.Text = lbllanguage;
            btn_uctwrite.Text = btnset;
            lbl1111.Text = lblwriten;
        }


      

        /// <summary>
        /// BitConverter gives little-endian bytes on the usual platforms, so swapping the two low
        /// bytes sends the value high byte first; 2000 (0x07D0) becomes 07 D0. Only the low 16 bits
        /// are sent, which the box's 0–8000 range fits within. A channel type other than 0 or 1
        /// yields an empty frame.
        /// </summary>
        byte[] altitudeControl(byte addr)
        {
            int val = Convert.ToInt32(numericUpDown1.Value);
            byte[] bytes = BitConverter.GetBytes(val);
            byte[] strbyte = new byte[2];
            strbyte[0] = bytes[1];
            strbyte[1] = bytes[0];
            switch (LanType.channeltype)
            {
                case 1:
                    return proMgr.getCmdWriteData(addr, 0x10, 30111, strbyte);
                case 0:
                    return proMgr.getCmdWriteData_net(addr, 0x10, 30111, strbyte);
            }
            return new byte[0];
        }

        private void btn_uctwrite_Click(object sender, EventArgs e)
        {
            Console.WriteLine("发电量补偿下发控制");
            byte[] sendbyte = altitudeControl((byte)modbusaddr);
            // The frame is sent and the label shows success without waiting for or checking any
            // reply.
            gvs.mainfrm.SendControlBytes(sendbyte, device.Ipaddr);
            string str = BitConverter.ToString(sendbyte).Replace('-', ' ');
            Console.WriteLine(str);
            lbl1111.Text = LanType.getText("setover");
            lbl1111.ForeColor = Color.Green;
        }


        private void button1_Click(object sender, EventArgs e)
        {
            btnReadAltitude();
        }
        private void btnReadAltitude()
        {
            try
            {
                Console.WriteLine("发电量补偿回读：");
                byte[] mbyte = altitudeRead((byte)modbusaddr);
                string s = BitConverter.ToString(mbyte).Replace('-', ' ');
                Console.WriteLine(s);
                byte[] ReadMsg = gvs.mainfrm.ReadBytes(mbyte, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(ReadMsg).Replace('-', ' '));
                lbl1111.Text = LanType.getText("readsuccess");
                lbl1111.ForeColor = Color.Green;
                parseData(ReadMsg);
            }
            catch (Exception ex)
            {
                lbl1111.Text = LanType.getText("readfailure");
                lbl1111.ForeColor = Color.Red;
                LOG.LogOut.Error(ex.ToString());
            }
        }

        private void parseData(byte[] parabyte)
        {
            // A Modbus CRC16 over a frame that already ends with its correct CRC comes out 0, so
            // zero means the reply is intact.
            if (proMgr.CRC16(parabyte) == 0)
            {
                if (parabyte.Length < 5) throw new Exception("Altitude read reply: " + BitConverter.ToString(parabyte));
                // Bytes 3 and 4 follow the address, function and byte-count bytes and hold the
                // register high byte first; 07 D0 gives 2000. Values above 32767 make
                // Convert.ToInt16 throw. A value outside the box's range throws when assigned,
                // after device.newpoint has already been updated. btnReadAltitude's catch reports
                // both cases as a read failure.
                int altitude = Convert.ToInt16(parabyte[3] * 256 + parabyte[4]);
                device.newpoint.altitude_30112 = altitude;
                numericUpDown1.Value = altitude;
            }
            else
            {
                throw new Exception("Altitude read reply CRC: " + BitConverter.ToString(parabyte));
            }
        }

        byte[] altitudeRead(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1:
                    return proMgr.getCmdReadData2(addr, 0x03, 30111, 0, 1);
                case 0:
                    return proMgr.getCmdReadData2_net(addr, 0x03, 30111, 0, 1);
            }
            return new byte[0];
        }

        private void ucTextbox_Load(object sender, EventArgs e)
        {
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

        /// <summary>
        /// The timer fires once, 6000 ms after Load. It is disabled after the read, and because
        /// btnReadAltitude catches its own exceptions, the disable always runs.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            btnReadAltitude();
            timer1.Enabled = false;
        }
    }
}
