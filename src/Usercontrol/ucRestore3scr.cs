/*
 * Shows a panel with a label and one button that sends a fixed reset command to a single device
 * address. The address, register and device come from the first constructor or SetDevinfo. A click
 * builds the data bytes 0x00 0xAA for register regaddr and sends them through gvs.mainfrm to the
 * device's IP address. It then replaces the label with the "setover" text.
 */
using System;
using System.Windows.Forms;
using iConfig.Models;
using iConfig.Protocol;
using iConfig.Common;
using iConfig.Language;

namespace iConfig.Usercontrol
{
    public partial class ucRestore3scr : UserControl
    {
        proMgr promgr = new proMgr();
        int modbusaddr;
        Device device;
        int regaddr = 30042;
        int regcount = 1;
        public string ubttonText = "";
        public ucRestore3scr(int maddr, Device mdev)
        {
            InitializeComponent();
            this.modbusaddr = maddr;
            this.device = mdev;
        }
        public ucRestore3scr(string btnset, string lblwriten)
        {
            InitializeComponent();
            this.getLanguage(btnset, lblwriten);
            this.device = new Device();//地址 0：广播，IP 为空
        }
        public void getLanguage(string btnset, string lblwriten)
        {
            btn_ucbt.Text = btnset;
            lbl_ucwrite.Text = lblwriten;
        }
        public void SetDevinfo(int maddr, int  raddr, int rcount)
        {
            this.modbusaddr = maddr;
            // Keeps the earlier device when no device has this address, so the blank one from the
            // text constructor is not replaced by null.
            this.device = devCommon.getDeviceByAddr(maddr) ?? this.device;
            regaddr = raddr;
            regcount = rcount;
        }
        private void btn_ucbt_Click(object sender, EventArgs e)
        {
            Console.WriteLine("恢复初始三屏下发控制");
            byte[] sendbyte = resetControl((byte)modbusaddr);
            gvs.mainfrm.SendControlBytes(sendbyte, device.Ipaddr);
            string str = BitConverter.ToString(sendbyte).Replace('-', ' ');
            Console.WriteLine(str);
            lbl_ucwrite.Text = LanType.getText("setover", "");
        }

        byte[] resetControl(byte addr)
        {
            byte[] cmd = new byte[2];
            cmd[0] = 0x00;
            cmd[1] = 0xAA;
            // channeltype 1 builds the serial frame and 0 the network frame, both with function
            // value 16; any other value gives an empty array, which the click handler still sends.
            switch (LanType.channeltype)
            {
                case 1:
                    return proMgr.getCmdWriteData(addr, 16, regaddr, cmd);
                case 0:
                    return proMgr.getCmdWriteData_net(addr, 16, regaddr, cmd);
                default:
                    return new byte[0];
            }
        }       
    }
}
