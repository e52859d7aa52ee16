namespace iConfig
{
    partial class frmSettingAddr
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettingAddr));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label7 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ipTextBox3 = new ipTextbox.ipTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ipTextBox2 = new ipTextbox.ipTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ipTextBox1 = new ipTextbox.ipTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.lbl_ucdate = new System.Windows.Forms.Label();
            this.dgvAutoAddr = new System.Windows.Forms.DataGridView();
            this.btnNO = new System.Windows.Forms.Button();
            this.btnYES = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAutoAddr)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.label7);
            this.splitContainer1.Panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitContainer1_Panel1_MouseDown);
            this.splitContainer1.Panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.splitContainer1_Panel1_MouseMove);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.White;
            this.splitContainer1.Panel2.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer1.Panel2.Controls.Add(this.btnNO);
            this.splitContainer1.Panel2.Controls.Add(this.btnYES);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Name = "label7";
            this.label7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label7_MouseDown);
            this.label7.MouseMove += new System.Windows.Forms.MouseEventHandler(this.label7_MouseMove);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.groupBox2);
            this.flowLayoutPanel1.Controls.Add(this.groupBox1);
            this.flowLayoutPanel1.Controls.Add(this.dgvAutoAddr);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.numericUpDown1);
            this.panel1.Name = "panel1";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.numericUpDown1.Maximum = new decimal(new int[] {
            246,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.panel2);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Controls.Add(this.lbl_ucdate);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.ipTextBox3);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.ipTextBox2);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.ipTextBox1);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Name = "panel2";
            // 
            // ipTextBox3
            // 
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
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // ipTextBox2
            // 
            resources.ApplyResources(this.ipTextBox2, "ipTextBox2");
            this.ipTextBox2.BackColor = System.Drawing.Color.White;
            this.ipTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ipTextBox2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ipTextBox2.IPaddress = "255.255.255.0";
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
            this.ipTextBox2.RangeCValue = 255;
            this.ipTextBox2.rangeDEnabled = true;
            this.ipTextBox2.rangeDMaximun = 255;
            this.ipTextBox2.rangeDMininum = 0;
            this.ipTextBox2.RangeDValue = 0;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // ipTextBox1
            // 
            resources.ApplyResources(this.ipTextBox1, "ipTextBox1");
            this.ipTextBox1.BackColor = System.Drawing.Color.White;
            this.ipTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ipTextBox1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ipTextBox1.IPaddress = "192.168.1.10";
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
            this.ipTextBox1.RangeDValue = 10;
            this.ipTextBox1.rangeAChanged += new ipTextbox.ipTextBox.rangeAChangedEventHandler(this.ipTextBox1_rangeAChanged);
            this.ipTextBox1.rangeBChanged += new ipTextbox.ipTextBox.rangeBChangedEventHandler(this.ipTextBox1_rangeAChanged);
            this.ipTextBox1.rangeCChanged += new ipTextbox.ipTextBox.rangeCChangedEventHandler(this.ipTextBox1_rangeAChanged);
            this.ipTextBox1.rangeDChanged += new ipTextbox.ipTextBox.rangeDChangedEventHandler(this.ipTextBox1_rangeAChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Checked = true;
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabStop = true;
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // lbl_ucdate
            // 
            resources.ApplyResources(this.lbl_ucdate, "lbl_ucdate");
            this.lbl_ucdate.Name = "lbl_ucdate";
            // 
            // dgvAutoAddr
            // 
            resources.ApplyResources(this.dgvAutoAddr, "dgvAutoAddr");
            this.dgvAutoAddr.AllowUserToAddRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.dgvAutoAddr.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvAutoAddr.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvAutoAddr.BackgroundColor = System.Drawing.Color.White;
            this.dgvAutoAddr.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvAutoAddr.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
            this.dgvAutoAddr.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvAutoAddr.MultiSelect = false;
            this.dgvAutoAddr.Name = "dgvAutoAddr";
            this.dgvAutoAddr.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvAutoAddr.RowTemplate.Height = 23;
            this.dgvAutoAddr.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvAutoAddr_CellFormatting);
            // 
            // btnNO
            // 
            resources.ApplyResources(this.btnNO, "btnNO");
            this.btnNO.Name = "btnNO";
            this.btnNO.UseVisualStyleBackColor = true;
            this.btnNO.Click += new System.EventHandler(this.btnNO_Click);
            // 
            // btnYES
            // 
            resources.ApplyResources(this.btnYES, "btnYES");
            this.btnYES.Name = "btnYES";
            this.btnYES.UseVisualStyleBackColor = true;
            this.btnYES.Click += new System.EventHandler(this.btnYES_Click);
            // 
            // frmSettingAddr
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(0, 147, 83);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSettingAddr";
            this.Load += new System.EventHandler(this.frmSettingAddr_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAutoAddr)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DataGridView dgvAutoAddr;
        private System.Windows.Forms.Button btnNO;
        private System.Windows.Forms.Button btnYES;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.Label lbl_ucdate;
        private ipTextbox.ipTextBox ipTextBox3;
        private System.Windows.Forms.Label label4;
        private ipTextbox.ipTextBox ipTextBox2;
        private System.Windows.Forms.Label label3;
        private ipTextbox.ipTextBox ipTextBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
    }
}
