/*
 * Provides a panel of three buttons, each sending one two-byte write of {0, 0xAA} to the device at
 * modbusaddr. resetControl builds the frame, and the handlers hand it to
 * gvs.mainfrm.SendControlBytes together with device.Ipaddr. Language.LanType.channeltype picks the
 * frame builder: 1 selects getCmdWriteData, 0 selects getCmdWriteData_net, and any other value
 * sends an empty array.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using iConfig.Common;

namespace iConfig
{
    /// <summary>
    /// Restore factory value
    /// </summary>
    public partial class ucReset_30050 : UserControl
    {
        public String ubttonText = "";
        int modbusaddr = 0;
        int regaddr = 30040;
        int regcount = 1;
        /// <summary>
        /// This constructor skips getLanguage, so the button and label keep their resource texts.
        /// </summary>
        public ucReset_30050(int maddr, Models.Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        public ucReset_30050(string btnset, string lblwriten,int maddr)
        {
            InitializeComponent();
            getLanguage(btnset, lblwriten);
            this.modbusaddr = maddr;
            // The fallback Device keeps device non-null, so later reads of device.Ipaddr in the
            // click handlers cannot throw a NullReferenceException.
            device = Models.devCommon.getDeviceByAddr(maddr) ?? new Models.Device();//广播地址 0 或列表中没有该地址时 IP 为空
        }
        



        /// <summary>
        /// 进行语言传输
        /// </summary>
        public void getLanguage(string btnset, string lblwriten)
        {
            btn_ucbt.Text = btnset;
            lbl_ucwrite.Text = lblwriten;
        }
        
        private void btn_ucbt_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult res;
                res = MessageBox.Show("The energy generation data will be reset to zero,please restart the tool and perform FPU.Are you sure to do it?", "Confirmation", MessageBoxButtons.OKCancel);
                // With OKCancel, closing the dialog also returns Cancel, so nothing is sent unless
                // OK is pressed.
                if (res == DialogResult.Cancel)
                {
                    return;
                }
                Console.WriteLine("恢复出厂值下发控制");
                byte[] dat=resetControl((byte)modbusaddr, 30050);
                gvs.mainfrm.SendControlBytes(dat, device.Ipaddr);
                // Logs the frame as space-separated hex, e.g. "01 10 ...".
                String log = BitConverter.ToString(dat).Replace('-', ' ');
                Console.WriteLine(log);
               
                lbl_ucwrite.Text = Language.LanType.getText("setover");
                
                lbl_ucwrite.ForeColor = Color.Green;
            }
            catch (Exception)
            {
                lbl_ucwrite.Text = Language.LanType.getText("setfailure");

                lbl_ucwrite.ForeColor = Color.Red;
            }
           
        }
        //modbus方式的恢复出厂值
        private byte[] resetControl(Byte addr,int regaddr)
        {
            byte[] data = new byte[2];
            //恢复出厂值（协议中要求0为初始值，否则参数设置不成功）
            data[0] = (byte)0;
            data[1] = (byte)0xAA;
            // The method's regaddr parameter hides the field of the same name, so the value passed
            // in each call is the one used.
            switch (Language.LanType.channeltype)
            {
                case 1:
                   // The register is passed one lower than given, so 30050 is sent as 30049.
                   return Protocol.proMgr.getCmdWriteData(addr, 16, regaddr - 1, data);
                case 0:
                    return Protocol.proMgr.getCmdWriteData_net(addr, 16, regaddr - 1, data);
                }
                return new byte[0];
        }

      

        private void btnReset_Click(object sender, EventArgs e)
        {
            Console.WriteLine("设备重启");
            // 30031 is sent as 30030. This handler has no confirmation and no try/catch, so a
            // failure propagates out of the click event.
            byte[] dat=resetControl((byte)modbusaddr, 30031);
            gvs.mainfrm.SendControlBytes(dat, device.Ipaddr);
            String log = BitConverter.ToString(dat).Replace('-', ' ');
            Console.WriteLine(log);

            lbl_ucwrite.Text = Language.LanType.getText("setover");
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Console.WriteLine("恢复初始三屏下发控制");
            // 30051 is sent as 30050, the same value the field's regaddr default of 30040 does not
            // reach. Like btnReset_Click, it has no confirmation or error handling.
            byte[] dat = resetControl((byte)modbusaddr, 30051);
            gvs.mainfrm.SendControlBytes(dat, device.Ipaddr);
            String log = BitConverter.ToString(dat).Replace('-', ' ');
            Console.WriteLine(log);

            lbl_ucwrite.Text = Language.LanType.getText("setover");
        }
    }
}
