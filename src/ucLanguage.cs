/*
 * User control that reads and writes register 30035 as one of three combo box entries, stored on
 * the device as language_30036. getSelectedValue maps a selection to device values 0, 2 or 4 for
 * writes, and comboBox1Index maps a read value back to a selection. Requests go through
 * gvs.mainfrm with the device's IP address, and the main form's flowLayoutPanel1 is disabled while
 * a button action runs. With a nonzero address, loading starts a one-shot 500 ms timer that
 * performs the first read.
 */
using iConfig.Common;
using iConfig.Language;
using iConfig.LOG;
using iConfig.Models;
using iConfig.Protocol;
using System;
using System.Windows.Forms;

namespace iConfig
{
    public class ucLanguage : UserControl
    {

        private int modbusaddr = 0;


        private Device device;

        /// <summary>
        /// Counts timer ticks for the console trace only.
        /// </summary>
        private int testi = 0;

        private System.ComponentModel.IContainer components = null;
        private Label lbl_uclanguage;
        private ComboBox comboBox1;
        private Button btn_uclanguage;
        private Label lbl_uclwrite;
        private Button btnRead;
        private Timer timer1;

        public ucLanguage(int maddr, Device mdev)
        {
            InitializeComponent();
            modbusaddr = maddr;
            device = mdev;
        }

        /// <summary>
        /// Takes caller-supplied texts and address through getLanguage; no Device is given here.
        /// </summary>
        public ucLanguage(string lbllanguage, string btnset, string lblwriten, int maddr)
        {
            InitializeComponent();
            getLanguage(lbllanguage, btnset, lblwriten, maddr);
        }

        public void getLanguage(string lbllanguage, string btnset, string lblwriten, int maddr)
        {
            lbl_uclanguage.Text = lbllanguage;
            btn_uclanguage.Text = btnset;
            lbl_uclwrite.Text = lblwriten;
            modbusaddr = maddr;
        }

        private void btnRead_Click(object sender, EventArgs e)
        {

            // ReadLanguage catches its own exceptions, so the panel is re-enabled after a failed
            // read too.
            gvs.mainfrm.flowLayoutPanel1.Enabled = false;
            ReadLanguage();
            gvs.mainfrm.flowLayoutPanel1.Enabled = true;
        }

        private void ReadLanguage()
        {
            try
            {
                Console.WriteLine("语言设置回读：");
                byte[] cmd = languageRead((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(cmd).Replace('-', ' '));

                byte[] rst = gvs.mainfrm.ReadBytes(cmd, device.Ipaddr);
                Console.WriteLine("回读报文：" + BitConverter.ToString(rst).Replace('-', ' '));
                // A second byte of 0x84 is treated as an error reply and nothing is parsed; a
                // reply shorter than 2 bytes throws here and ends as a read failure.
                if (rst[1] == 0x84)
                {
                    lbl_uclwrite.Text = "回复错误！";
                    lbl_uclwrite.ForeColor = System.Drawing.Color.Red;
                    return;
                }
                // parseData returns quietly on a CRC mismatch or a short frame, and the success
                // label is still shown.
                parseData(rst);
                lbl_uclwrite.Text = LanType.getText("readsuccess");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Green;
            }
            catch (Exception ex)
            {
                lbl_uclwrite.Text = LanType.getText("readfailure");
                lbl_uclwrite.ForeColor = System.Drawing.Color.Red;
                LogOut.Error(ex.ToString());
            }
        }

        /// <summary>
        /// The register number 30035 goes to the builder unchanged; channel type 1 or 0 picks the
        /// builder, and any other type yields an empty frame.
        /// </summary>
        private byte[] languageRead(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1:
                    return proMgr.getCmdReadData2(addr, 0x03, 30035, 0x0000, 0x0002);
                case 0:
                    return proMgr.getCmdReadData2_net(addr, 0x03, 30035, 0x0000, 0x0002);
            }
            return new byte[0];
        }

        private void parseData(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {

                if (parabyte.Length < 5)
                {
                    return;
                }
                // Big-endian value from bytes 3 and 4, e.g. 0x00 0x02 is 2, saved on the device
                // point and mapped to combo index 1.
                int value30036 = parabyte[3] * 256 + parabyte[4];
                device.devpoint.language_30036 = value30036;

                comboBox1.SelectedIndex = comboBox1Index(value30036);
            }
        }

        private void btn_uclanguage_Click(object sender, EventArgs e)
        {

            gvs.mainfrm.flowLayoutPanel1.Enabled = false;
            Console.WriteLine("语言设置下发控制");
            // No reply is read here, so the set-over label only means SendControlBytes returned.
            byte[] cmd = languageControl((byte)modbusaddr);
            gvs.mainfrm.SendControlBytes(cmd, device.Ipaddr);


            string strmsg = BitConverter.ToString(cmd).Replace('-', ' ');
            Console.WriteLine(strmsg);
            lbl_uclwrite.Text = LanType.getText("setover");
            lbl_uclwrite.ForeColor = System.Drawing.Color.Green;
            gvs.mainfrm.flowLayoutPanel1.Enabled = true;
        }

        private byte[] languageControl(byte addr)
        {
            // The high byte is always 0 and the low byte is the mapped value, e.g. the third entry
            // sends 0x00 0x04.
            byte[] valmsg = new byte[2];
            valmsg[0] = 0x00;
            valmsg[1] = (byte)getSelectedValue();
            switch (LanType.channeltype)
            {
                case 1:
                    return proMgr.getCmdWriteData(addr, 0x10, 30035, valmsg);
                case 0:
                    return proMgr.getCmdWriteData_net(addr, 0x10, 30035, valmsg);
            }
            return new byte[0];
        }

        /// <summary>
        /// Maps index 0, 1, 2 to 0, 2, 4; no selection (-1) or any other index sends 0.
        /// </summary>
        private int getSelectedValue()
        {
            int selidx = comboBox1.SelectedIndex;
            int selvalue = 0;
            switch (selidx)
            {
                case 0:
                    selvalue = 0;
                    break;
                case 1:
                    selvalue = 2;
                    break;
                case 2:
                    selvalue = 4;
                    break;

            }
            return selvalue;
        }

        /// <summary>
        /// Inverse of getSelectedValue; any read value other than 0, 2 or 4 selects the first
        /// entry.
        /// </summary>
        private int comboBox1Index(int index)
        {
            int comboxindex = 0;
            switch (index)
            {
                case 0:
                    comboxindex = 0;
                    break;
                case 2:
                    comboxindex = 1;
                    break;
                case 4:
                    comboxindex = 2;
                    break;
            }
            return comboxindex;

        }

        private void ucLanguage_Load(object sender, EventArgs e)
        {
            // Address 0 leaves reading off; otherwise timer1 fires one read after 500 ms.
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
            Console.WriteLine("testi>>>>>>>>>>>>>>>>>>>>>>>>>>>" + testi);
            ReadLanguage();
            // Disabling after the read makes the timer one-shot.
            timer1.Enabled = false;
            testi++;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucLanguage));
            this.lbl_uclanguage = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.btn_uclanguage = new System.Windows.Forms.Button();
            this.lbl_uclwrite = new System.Windows.Forms.Label();
            this.btnRead = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbl_uclanguage
            // 
            resources.ApplyResources(this.lbl_uclanguage, "lbl_uclanguage");
            this.lbl_uclanguage.Name = "lbl_uclanguage";
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            resources.GetString("comboBox1.Items"),
            resources.GetString("comboBox1.Items1"),
            resources.GetString("comboBox1.Items2")});
            this.comboBox1.Name = "comboBox1";
            // 
            // btn_uclanguage
            // 
            resources.ApplyResources(this.btn_uclanguage, "btn_uclanguage");
            this.btn_uclanguage.Name = "btn_uclanguage";
            this.btn_uclanguage.UseVisualStyleBackColor = true;
            this.btn_uclanguage.Click += new System.EventHandler(this.btn_uclanguage_Click);
            // 
            // lbl_uclwrite
            // 
            resources.ApplyResources(this.lbl_uclwrite, "lbl_uclwrite");
            this.lbl_uclwrite.Name = "lbl_uclwrite";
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
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ucLanguage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.lbl_uclwrite);
            this.Controls.Add(this.btn_uclanguage);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.lbl_uclanguage);
            this.Name = "ucLanguage";
            this.Load += new System.EventHandler(this.ucLanguage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
