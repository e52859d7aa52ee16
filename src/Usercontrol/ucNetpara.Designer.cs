using ipTextbox;
using System;
using System.Windows.Forms;

namespace iConfig.Usercontrol
{
    partial class ucNetpara
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucNetpara));
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.lbl_etotalmodify = new System.Windows.Forms.Label();
            this.panelNet = new System.Windows.Forms.Panel();
            this.ipTextBox3 = new ipTextbox.ipTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ipTextBox2 = new ipTextbox.ipTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ipTextBox1 = new ipTextbox.ipTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.lbl_ucdate = new System.Windows.Forms.Label();
            this.btnRead = new System.Windows.Forms.Button();
            this.lbl_uclwrite = new System.Windows.Forms.Label();
            this.btn_uctwrite = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.panelNet.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Value = new decimal(new int[] { 502, 0, 0, 0 });
            resources.ApplyResources(this.lbl_etotalmodify, "lbl_etotalmodify");
            this.lbl_etotalmodify.Name = "lbl_etotalmodify";
            resources.ApplyResources(this.panelNet, "panelNet");
            this.panelNet.Controls.Add(this.ipTextBox3);
            this.panelNet.Controls.Add(this.label4);
            this.panelNet.Controls.Add(this.ipTextBox2);
            this.panelNet.Controls.Add(this.label3);
            this.panelNet.Controls.Add(this.ipTextBox1);
            this.panelNet.Controls.Add(this.label2);
            this.panelNet.Name = "panelNet";
            resources.ApplyResources(this.ipTextBox3, "ipTextBox3");
            this.ipTextBox3.BackColor = System.Drawing.Color.White;
            this.ipTextBox3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ipTextBox3.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ipTextBox3.IPaddress = "192.168.1.1";
            this.ipTextBox3.Name = "ipTextBox3";
            this.ipTextBox3.rangeAEnabled = true;
            this.ipTextBox3.rangeAMaximun = 255;
            this.ipTextBox3.rangeAMininum = 0;
            this.ipTextBox3.RangeAValue = 192;
            this.ipTextBox3.rangeBEnabled = true;
            this.ipTextBox3.rangeBMaximun = 255;
            this.ipTextBox3.rangeBMininum = 0;
            this.ipTextBox3.RangeBValue = 168;
            this.ipTextBox3.rangeCEnabled = true;
            this.ipTextBox3.rangeCMaximun = 255;
            this.ipTextBox3.rangeCMininum = 0;
            this.ipTextBox3.RangeCValue = 1;
            this.ipTextBox3.rangeDEnabled = true;
            this.ipTextBox3.rangeDMaximun = 255;
            this.ipTextBox3.rangeDMininum = 0;
            this.ipTextBox3.RangeDValue = 1;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            resources.ApplyResources(this.ipTextBox2, "ipTextBox2");
            this.ipTextBox2.BackColor = System.Drawing.Color.White;
            this.ipTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ipTextBox2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ipTextBox2.IPaddress = "255.255.0.0";
            this.ipTextBox2.Name = "ipTextBox2";
            this.ipTextBox2.rangeAEnabled = true;
            this.ipTextBox2.rangeAMaximun = 255;
            this.ipTextBox2.rangeAMininum = 0;
            this.ipTextBox2.RangeAValue = 255;
            this.ipTextBox2.rangeBEnabled = true;
            this.ipTextBox2.rangeBMaximun = 255;
            this.ipTextBox2.rangeBMininum = 0;
            this.ipTextBox2.RangeBValue = 255;
            this.ipTextBox2.rangeCEnabled = true;
            this.ipTextBox2.rangeCMaximun = 255;
            this.ipTextBox2.rangeCMininum = 0;
            this.ipTextBox2.RangeCValue = 0;
            this.ipTextBox2.rangeDEnabled = true;
            this.ipTextBox2.rangeDMaximun = 255;
            this.ipTextBox2.rangeDMininum = 0;
            this.ipTextBox2.RangeDValue = 0;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            resources.ApplyResources(this.ipTextBox1, "ipTextBox1");
            this.ipTextBox1.BackColor = System.Drawing.Color.White;
            this.ipTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ipTextBox1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ipTextBox1.IPaddress = "192.168.1.100";
            this.ipTextBox1.Name = "ipTextBox1";
            this.ipTextBox1.rangeAEnabled = true;
            this.ipTextBox1.rangeAMaximun = 255;
            this.ipTextBox1.rangeAMininum = 0;
            this.ipTextBox1.RangeAValue = 192;
            this.ipTextBox1.rangeBEnabled = true;
            this.ipTextBox1.rangeBMaximun = 255;
            this.ipTextBox1.rangeBMininum = 0;
            this.ipTextBox1.RangeBValue = 168;
            this.ipTextBox1.rangeCEnabled = true;
            this.ipTextBox1.rangeCMaximun = 255;
            this.ipTextBox1.rangeCMininum = 0;
            this.ipTextBox1.RangeCValue = 1;
            this.ipTextBox1.rangeDEnabled = true;
            this.ipTextBox1.rangeDMaximun = 255;
            this.ipTextBox1.rangeDMininum = 0;
            this.ipTextBox1.RangeDValue = 100;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Checked = true;
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabStop = true;
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            resources.ApplyResources(this.lbl_ucdate, "lbl_ucdate");
            this.lbl_ucdate.Name = "lbl_ucdate";
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            resources.ApplyResources(this.lbl_uclwrite, "lbl_uclwrite");
            this.lbl_uclwrite.Name = "lbl_uclwrite";
            resources.ApplyResources(this.btn_uctwrite, "btn_uctwrite");
            this.btn_uctwrite.Name = "btn_uctwrite";
            this.btn_uctwrite.UseVisualStyleBackColor = true;
            this.btn_uctwrite.Click += new System.EventHandler(this.btn_uctwrite_Click);
            this.timer1.Interval = 1500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.lbl_uclwrite);
            this.Controls.Add(this.btn_uctwrite);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.lbl_ucdate);
            this.Controls.Add(this.panelNet);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.lbl_etotalmodify);
            this.Name = "ucNetpara";
            this.Load += new System.EventHandler(this.ucNetpara_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.panelNet.ResumeLayout(false);
            this.panelNet.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
