/*
 * Asks the user to confirm, then sends one write command for modbusaddr carrying the value 00 AA
 * at register 30039, and reports completion on the label. The frame builder is chosen by
 * Language.LanType.channeltype.
 */
using System;
using System.Windows.Forms;
using iConfig.Models;

namespace iConfig
{
    /// <summary>
    /// 重置恢复出厂值模块
    /// </summary>
    public partial class ucReset : UserControl
    {
        #region 字段
        /// <summary>
        /// Client地址码
        /// </summary>
        private int modbusaddr = 0;//工控机默认是0
        private int regaddr = 30040;//恢复出厂值的地址
        private int regcount = 1;//长度为1
        public string ubttonText = "";//restart按钮的文本(工控机)
        #endregion
        private Device device;
        public ucReset(int maddr, Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }
        #region 多语言实现

        public ucReset(string btnset, string lblwriten,int maddr)
        {
            InitializeComponent();
            getLanguage(btnset, lblwriten);
            modbusaddr = maddr;
            // The fallback keeps device non-null, so the click handler can read device.Ipaddr.
            device = devCommon.getDeviceByAddr(maddr) ?? new Device();//广播地址 0 或列表中没有该地址时 IP 为空
        }

        public void getLanguage(string btnset, string lblwriten)
        {

            btn_ucbt.Text = btnset;
            lbl_ucwrite.Text = lblwriten;

        }
        #endregion


        /// <summary>
        /// 恢复出厂值
        /// </summary>
        private void btn_ucbt_Click(object sender, EventArgs e)
        {
            //只有确定的时候才行
            DialogResult a = MessageBox.Show("The energy generation data will be reset to zero,Are you sure to do it?", "Confirmation", MessageBoxButtons.OKCancel);
            // Nothing is built or sent unless the user picks OK.
            if (a == DialogResult.Cancel)
            {
                return;
            }
            Console.WriteLine("恢复出厂值下发控制");
            byte[] senddate = resetControl((byte)modbusaddr);
            Common.gvs.mainfrm.SendControlBytes(senddate,device.Ipaddr);
            string hexvalue = BitConverter.ToString(senddate).Replace('-', ' ');
            Console.WriteLine(hexvalue);
            // Shown after the send call returns; no reply is checked.
            lbl_ucwrite.Text = Language.LanType.getText("setover", "");
     

        }
        private byte[] resetControl(byte addr)
        {
            // Two bytes make one 16-bit register value, high byte first, so 0x00AA is written with
            // function 0x10. Other channeltype values give an empty frame, which is still passed
            // to SendControlBytes.
            byte[] resetbyte = new byte[2] { 0X00, 0XAA };
            switch (Language.LanType.channeltype)
            {
                case 1:
                    return Protocol.proMgr.getCmdWriteData(addr, 0x10, 30039, resetbyte);
                case 0:
                    return Protocol.proMgr.getCmdWriteData_net(addr, 0x10, 30039, resetbyte);
                default: return new byte[0];
            }

        }


    }
}
