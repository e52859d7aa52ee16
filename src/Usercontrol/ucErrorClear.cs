/*
 * A bordered control with one button that sends a fixed write command to one device. Each click
 * builds the frame for the stored address, hands it to the main form for the device's Ipaddr, logs
 * the frame as hex, and shows localized success text in green or failure text in red.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace iConfig.Usercontrol
{
    public partial class ucErrorClear : UserControl
    {
        private int modbusaddr = 0;
        Models.Device device;
        public ucErrorClear(int maddr, Models.Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        private void btn_ucbt_Click(object sender, EventArgs e)
        {
            try
            {
                Console.WriteLine("故障手动下发控制");
                byte[] sendb = errorClearControl((byte)modbusaddr, 31191);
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
        /// Writes four data bytes, 00 00 A8 A9, with function 0x10, and the builder gets regaddr -
        /// 1, so 31191 goes out as 31190. Channel type 1 uses getCmdWriteData, 0 uses the _net
        /// variant, and any other value gives an empty frame.
        /// </summary>
        private byte[] errorClearControl(byte addr, int regaddr)
        {
            byte[] sendb = new byte[4];
            sendb[2] = 0xA8;
            sendb[3] = 0xA9;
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
