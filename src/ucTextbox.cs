using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using iConfig.Models;

namespace iConfig
{
    /// <summary>
    /// 发电量补偿模块
    /// </summary>
    public partial class ucTextbox : UserControl
    {
        #region 字段
        private int modbusaddr = 0;
        #endregion
        private Device device;
        public ucTextbox(int maddr,Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }
        #region 多语言实现

        /// <summary>
        /// modbusaddr stays 0 here, so Load turns reading off and starts no timer.
        /// </summary>
        public ucTextbox( string lbllanguage, string btnset, string lblwriten)
        {
            InitializeComponent();
            getLanguage(lbllanguage, btnset, lblwriten);
            device = new Device();//地址 0：广播，IP 为空
        }

        public void getLanguage(string lbllanguage, string btnset, string lblwriten)
        {
            lbl_etotalmodify.Text = lbllanguage;
            btn_uctwrite.Text = btnset;
            lbl1111.Text = lblwriten;

        }
        #endregion
        /// <summary>
        /// 发电量补偿控制报文
        /// </summary>
        private byte[] etotalControl(byte addr)
        {
            byte[] a = new byte[2];
            // Convert.ToInt32 rounds a fractional decimal to the nearest integer, with halves
            // going to even.
            int temp = Convert.ToInt32(numericUpDown1.Value);
            // BitConverter gives little-endian bytes on the usual Windows targets, so b[1], b[0]
            // is the low word in big-endian order: 300 gives 01 2C and -5 gives FF FB. Bits above
            // the low 16 are dropped.
            byte[] b = BitConverter.GetBytes(temp);
            a[0]=b[1];
            a[1]=b[0];
            switch(Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdWriteData(addr,0x10,30036,a);
                case 0:
                    return Protocol.proMgr.getCmdWriteData_net(addr, 0x10, 30036, a);
                default: return new byte[0];
            }
        }

        /// <summary>
        /// 发电量补偿下发设置控制信号
        /// </summary>
        private void btn_uctwrite_Click(object sender, EventArgs e)
        {

            Console.WriteLine("发电量补偿下发控制");
            byte[] senddate = etotalControl((byte)modbusaddr);
            Common.gvs.mainfrm.SendControlBytes(senddate,device.Ipaddr);
            string hexvalue = BitConverter.ToString(senddate).Replace('-', ' ');
            Console.WriteLine(hexvalue);
            lbl1111.Text = Language.LanType.getText("setover", "");
            lbl1111.ForeColor = Color.Green;
        }

        /// <summary>
        /// 回读发电量补偿值
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            btnReadEtotal();
       
        }

        /// <summary>
        /// 发电量补偿回读
        /// </summary>
        private void btnReadEtotal()
        {
            try
            {
                Console.WriteLine("发电量补偿回读：");
                byte[] senddata = etotalRead((byte)modbusaddr);
                string hexvalue2 = BitConverter.ToString(senddata).Replace('-', ' ');
                Console.WriteLine(hexvalue2);
                byte[] parabyte = Common.gvs.mainfrm.ReadBytes(senddata, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(parabyte).Replace('-', ' '));
                parseData(parabyte);
                lbl1111.Text = Language.LanType.getText("readsuccess", "");
                lbl1111.ForeColor = Color.Green;

            }
            catch (Exception ex)
            {
                lbl1111.Text = Language.LanType.getText("readfailure", "");
                lbl1111.ForeColor = Color.Red;
                LOG.LogOut.Error(ex.ToString());

            }
          
        }
        private void parseData(byte[] parabyte)
        {
            if (Protocol.proMgr.CRC16(parabyte) == 0)
            {
                if (parabyte.Length >= 5 + 2 * Language.LanType.channeltype)//串口回复另有 2 字节 CRC，网络回复没有
                {
                    // Sign-extends the 16-bit word: FF FB becomes {FB, FF, FF, FF} = -5, while 01
                    // 2C keeps zero high bytes and gives 300.
                    byte[] b = new byte[4] { parabyte[4], parabyte[3], 0xff, 0xff };
                    if (parabyte[3] * 256 + parabyte[4] < 32768)
                    {
                        b[2] = 0x00;
                        b[3] = 0x00;
                    }
                    int etvalue=BitConverter.ToInt32(b,0);//发电量的值

                    device.devpoint.bcEtotal_30037 = etvalue;

                    // A value outside the control's Minimum..Maximum throws, and the caller
                    // reports a read failure even though devpoint was already set.
                    numericUpDown1.Value = etvalue;
                    return;
                }
            }
            // Reached on a failed check or a short reply, so the caller shows the read-failure
            // text.
            throw new Exception("发电量补偿回读报文错误：" + BitConverter.ToString(parabyte));
        }
        /// <summary>
        /// 发电量补偿回读的报文
        /// </summary>
        private byte[] etotalRead(byte addr)
        {
            switch (Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdReadData2(addr, 0x03, 30036, 0, 1);
                case 0:
                    return Protocol.proMgr.getCmdReadData2_net(addr, 0x03, 30036, 0, 1);
                default: return new byte[0];
            }
        }

        /// <summary>
        /// One automatic read after load; the timer is stopped after the first tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
           btnReadEtotal();

            timer1.Enabled = false;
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
    }
}
