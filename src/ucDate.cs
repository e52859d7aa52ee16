/*
 * Sends a date and time to a device and reads it back. On Load, a nonzero address enables the read
 * button and starts a 2-second timer, and the timer's first tick does one read. Setting packs the
 * picker's value into six two-byte fields and hands the frame to the main form. Reading requests
 * six registers from 4999, decodes the reply in parseData and shows success or failure on the
 * status label. Language.LanType.channeltype picks the plain builder (1) or the _net builder (0),
 * and any other value gives an empty frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using iConfig.Models;

namespace iConfig
{
    /// <summary>
    /// 日期和时间模块
    /// </summary>
    public partial class ucDate : UserControl
    {
        #region 字段
        private int modbusaddr = 0;
        #endregion
        private Device device;
        /// <summary>
        /// Stores the address placed in every command and the Device whose Ipaddr routes each send
        /// and read.
        /// </summary>
        public ucDate(int maddr,Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }
        #region 多语言实现

        /// <summary>
        /// Leaves modbusaddr at 0, so Load disables reading and the timer never starts.
        /// </summary>
        public ucDate( string strtime, string state, string chktext, string settext)
        {
            InitializeComponent();
            getLanguage(strtime, state, chktext, settext);
            device = new Device();//地址 0：广播，IP 为空
        }

        public void getLanguage(string strtime, string state, string chktext, string settext)
        {
            lbl_ucdtwrite.Text = strtime;
            lbl_uctime.Text = state;
            chk_uctimecheck.Text = chktext;
            btn_ucset.Text = settext;

        }
        #endregion
     
        private void ucDate_Load(object sender, EventArgs e)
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

        private void chk_uctimecheck_CheckedChanged(object sender, EventArgs e)
        {
            // Locks the picker to the current time while checked; btn_ucset_Click refreshes it
            // again, otherwise it would hold the moment the box was ticked.
            if (chk_uctimecheck.Checked)
            {
                dateTimePicker1.Enabled = false;
                dateTimePicker1.Value = DateTime.Now;
            }
            else
            {
                dateTimePicker1.Enabled = true;
            }
         
        }
        /// <summary>
        /// 时钟设置下发控制
        /// </summary>
        private void btn_ucset_Click(object sender, EventArgs e)
        {
            Console.WriteLine("时钟设置下发控制");
            if (chk_uctimecheck.Checked) dateTimePicker1.Value = DateTime.Now;//下发时的当前时间
            byte[] senddate = TimeControl((byte)modbusaddr);
            // When channeltype is neither 0 nor 1, TimeControl returns an empty array and that is
            // what gets passed here.
            Common.gvs.mainfrm.SendControlBytes(senddate,device.Ipaddr);
            string hexvalue = BitConverter.ToString(senddate).Replace('-', ' ');
            Console.WriteLine(hexvalue);
            // Set once the send call returns; no reply is read or checked.
            lbl_ucdtwrite.Text = Language.LanType.getText("setover", "");
            lbl_ucdtwrite.ForeColor = Color.Green;
        }
        private byte[] TimeControl(byte addr)
        {
            // Each field is a 16-bit value, high byte first; year 2024 gives 2024/256 = 7 and
            // 2024%256 = 232 (bytes 07 E8), and month 12 gives 00 0C.
            byte[] timeByte = new byte[12];
            timeByte[0] =(byte)(dateTimePicker1.Value.Year / 256);//year高
            timeByte[1] = (byte)(dateTimePicker1.Value.Year % 256);//year低
            timeByte[2] =(byte)(dateTimePicker1.Value.Month / 256);//month高
            timeByte[3] = (byte)(dateTimePicker1.Value.Month % 256);//month低
            timeByte[4] = (byte)(dateTimePicker1.Value.Day / 256);//day高
            timeByte[5] = (byte)(dateTimePicker1.Value.Day % 256);//day低
            timeByte[6] = (byte)(dateTimePicker1.Value.Hour / 256);//hour高
            timeByte[7] = (byte)(dateTimePicker1.Value.Hour % 256);//hour低
            timeByte[8] =(byte)(dateTimePicker1.Value.Minute / 256);//minute高
            timeByte[9] = (byte)(dateTimePicker1.Value.Minute % 256);//minute低
            timeByte[10] = (byte)(dateTimePicker1.Value.Second / 256);//second高
            timeByte[11] = (byte)(dateTimePicker1.Value.Second % 256);//second低
            switch(Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdWriteData(addr, 0x10, 4999, timeByte);
                case 0:
                    return Protocol.proMgr.getCmdWriteData_net(addr, 0x10, 4999, timeByte);
                default: return new byte[0];
            }
          
        }

        /// <summary>
        /// 时间设置回读命令
        /// </summary>
        private byte[] TimeRead(byte addr)
        {
            switch (Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdReadData2(addr, 0x03, 4999, 0, 6);
                case 0:
                    return Protocol.proMgr.getCmdReadData2_net(addr, 0x03, 4999, 0, 6);
                default: return new byte[0];
            }
        }
        private void btnRead_Click(object sender, EventArgs e)
        {
            btnReadDate();
        }

        /// <summary>
        /// 日期设置回读
        /// </summary>
        private void btnReadDate()
        {
            try
            {
                Console.WriteLine("日期设置回读：");
                byte[] senddata = TimeRead((byte)modbusaddr);
                string hexvalue2 = BitConverter.ToString(senddata).Replace('-', ' ');
                Console.WriteLine(hexvalue2);
                // Any exception from building, reading or parsing, including the one parseData
                // throws, lands in the catch, which turns the label red and logs it.
                byte[] parabyte = Common.gvs.mainfrm.ReadBytes(senddata, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(parabyte).Replace('-', ' '));
                parseData(parabyte);
                lbl_ucdtwrite.Text = Language.LanType.getText("readsuccess", "");
                lbl_ucdtwrite.ForeColor = Color.Green;
            }
            catch (Exception ex)
            {
                lbl_ucdtwrite.Text = Language.LanType.getText("readfailure", "");
                lbl_ucdtwrite.ForeColor = Color.Red;
                Console.WriteLine(ex.ToString());
                LOG.LogOut.Error(ex.ToString());
            }
        }

        private void parseData(byte[] parabyte)
        {
            // Accepted only when CRC16 over the whole reply returns 0 and it has at least 15
            // bytes, since the six values sit at offsets 3 to 14.
            if (Protocol.proMgr.CRC16(parabyte) == 0)
            {
                if (parabyte.Length >= 15)
                {

                    // Rebuilt as high*256+low, the reverse of TimeControl, so bytes 07 E8 give
                    // 2024.
                    int year = parabyte[3] * 256 + parabyte[4];
                    int month = parabyte[5] * 256 + parabyte[6];
                    int day = parabyte[7] * 256 + parabyte[8];
                    int hour = parabyte[9] * 256 + parabyte[10];
                    int mini = parabyte[11] * 256 + parabyte[12];
                    int second = parabyte[13] * 256 + parabyte[14];
                    // Throws if a decoded field is out of range, such as month 0, which the caller
                    // reports as a read failure.
                    device.devpoint.time_5000 = new DateTime(year, month, day, hour, mini, second);
                    dateTimePicker1.Value = device.devpoint.time_5000;
                    return;
                }
            }
            throw new Exception("日期回读报文错误：" + BitConverter.ToString(parabyte));
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            btnReadDate();

            // Disabled after the first tick, so the timer only delays one automatic read after
            // Load.
            timer1.Enabled = false;
        }
    }
}
