/*
 * User control that reads and writes register 30034 as a value in tenths shown in numericUpDown1.
 * Requests go through gvs.mainfrm with the device's IP address, and LanType.channeltype picks the
 * _net builder (0) or the other builder (1); any other type yields an empty frame. With a nonzero
 * address, loading starts a one-shot 1000 ms timer that performs the first read.
 */
using iConfig.Channel;
using iConfig.Common;
using iConfig.Language;
using iConfig.LOG;
using iConfig.Models;
using iConfig.Protocol;
using System;
using System.Windows.Forms;

namespace iConfig.Usercontrol
{
    public class ucRatePower : UserControl
    {
        /// <summary>
        /// Unit address for every request; 0 disables the read button and the automatic first read.
        /// </summary>
        private int modbusaddr = 0;
        Device device;

        private System.ComponentModel.IContainer components = null;
        private Label lbl_etotalmodify;
        private NumericUpDown numericUpDown1;
        private Button btn_uctwrite;
        private Button btnRead;
        private Timer timer1;
        private Label lbl_uclwrite;

        public ucRatePower(int maddr, Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        private void ucRatePower_Load(object sender, EventArgs e)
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
            // Disabling after the first tick makes this a single delayed read.
            btnReadData();
            timer1.Enabled = false;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            btnReadData();
        }

        private void btnReadData()
        {
            try
            {
                Console.WriteLine("RatePower回读：");
                byte[] cmd = ratePowerRead((byte)modbusaddr, 0x03, 30034, 0x0002);
                Console.WriteLine(BitConverter.ToString(cmd).Replace('-', ' '));

                // The success label is set once ReadBytes returns; parseData then updates the
                // number only if the reply passes the CRC test, and an error in either step shows
                // the failure label.
                byte[] rst = gvs.mainfrm.ReadBytes(cmd, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(rst).Replace('-', ' '));

                lbl_uclwrite.Text = LanType.getText("readsuccess");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Green;
                parseData(rst);
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = LanType.getText("readfailure");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Red;
                LogOut.Error(ex.ToString());
            }
        }

        /// <summary>
        /// regaddr is passed one lower, e.g. 30034 becomes 30033.
        /// </summary>
        private byte[] ratePowerRead(byte addr, int cmd, int regaddr, int num)
        {
            switch (LanType.channeltype)
            {
                case 1:
                    return proMgr.getCmdReadData2(addr, (byte)cmd, regaddr - 1, 0x0000, (byte)num);
                case 0:
                    return proMgr.getCmdReadData2_net(addr, (byte)cmd, regaddr - 1, 0x0000, (byte)num);
            }
            return new byte[0];
        }

        private void parseData(byte[] parabyte)
        {
            // A CRC16 result of 0 is taken as a valid frame; anything else leaves the shown value
            // unchanged.
            if (proMgr.CRC16(parabyte) == 0)
            {

                if (parabyte.Length < 7)
                {
                    return;
                }

                // Bytes 3 and 4 are a big-endian count of tenths, e.g. 0x01 0xF4 is 500, shown as
                // 50.0; a value outside the control's range throws, which btnReadData reports as a
                // read failure.
                double ratePower = (parabyte[3] * 256 + parabyte[4]) * 0.1;
                numericUpDown1.Value = (decimal)ratePower;
            }
        }

        private void btn_uctwrite_Click(object sender, EventArgs e)
        {
            try
            {
                Console.WriteLine("RatePower下发控制");
                byte[] cmd = ratePowerControl((byte)modbusaddr, 30034);
                // No reply is read here, so the set-over label only means SendControlBytes
                // returned without throwing.
                gvs.mainfrm.SendControlBytes(cmd, device.Ipaddr);
                
                


                string strmsg = BitConverter.ToString(cmd).Replace('-', ' ');
                Console.WriteLine(strmsg);
                lbl_uclwrite.Text = LanType.getText("setover");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Green;
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = LanType.getText("msgWriteFault");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Red;
                LogOut.Error(ex.ToString());
            }
        }

        private byte[] ratePowerControl(byte addr, int regaddr)
        {
            byte[] valmsg = new byte[2];
            // Scales to tenths and truncates, e.g. 50.0 becomes 500, split into high byte 0x01 and
            // low byte 0xF4 for the function 0x10 write.
            int ratePower= (int)(numericUpDown1.Value * 10);

            valmsg[0] = (byte)(ratePower / 256);
            valmsg[1] = (byte)(ratePower % 256);
            switch (LanType.channeltype)
            {
                case 1:
                    return proMgr.getCmdWriteData(addr, 0x10, regaddr - 1, valmsg);
                case 0:
                    return proMgr.getCmdWriteData_net(addr, 0x10, regaddr - 1, valmsg);
            }
            return new byte[0];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// numericUpDown1 starts at 0.1, a value of 1 with scale 1 in the decimal flags word, and
        /// shows one decimal place.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucRatePower));
            this.lbl_etotalmodify = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.btn_uctwrite = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lbl_uclwrite = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_etotalmodify
            // 
            resources.ApplyResources(this.lbl_etotalmodify, "lbl_etotalmodify");
            this.lbl_etotalmodify.Name = "lbl_etotalmodify";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.DecimalPlaces = 1;
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // btn_uctwrite
            // 
            resources.ApplyResources(this.btn_uctwrite, "btn_uctwrite");
            this.btn_uctwrite.Name = "btn_uctwrite";
            this.btn_uctwrite.UseVisualStyleBackColor = true;
            this.btn_uctwrite.Click += new System.EventHandler(this.btn_uctwrite_Click);
            // 
            // btnRead
            // 
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lbl_uclwrite
            // 
            resources.ApplyResources(this.lbl_uclwrite, "lbl_uclwrite");
            this.lbl_uclwrite.Name = "lbl_uclwrite";
            // 
            // ucRatePower
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lbl_uclwrite);
            this.Controls.Add(this.lbl_etotalmodify);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.btn_uctwrite);
            this.Controls.Add(this.btnRead);
            this.Name = "ucRatePower";
            this.Load += new System.EventHandler(this.ucRatePower_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }

}
