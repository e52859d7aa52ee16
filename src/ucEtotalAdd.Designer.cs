namespace iConfig
{
    partial class ucEtotalAdd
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucEtotalAdd));
            this.panel1 = new System.Windows.Forms.Panel();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.btnRead = new System.Windows.Forms.Button();
            this.lbl1111 = new System.Windows.Forms.Label();
            this.btn_uctwrite = new System.Windows.Forms.Button();
            this.lbl_etotalmodify = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.numericUpDown1);
            this.panel1.Controls.Add(this.btnRead);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            99999999,
            0,
            0,
            -2147483648});
            this.numericUpDown1.Name = "numericUpDown1";
            // 
            // btnRead
            // 
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.button1_Click);
            // 
            // lbl1111
            // 
            resources.ApplyResources(this.lbl1111, "lbl1111");
            this.lbl1111.Name = "lbl1111";
            // 
            // btn_uctwrite
            // 
            resources.ApplyResources(this.btn_uctwrite, "btn_uctwrite");
            this.btn_uctwrite.Name = "btn_uctwrite";
            this.btn_uctwrite.UseVisualStyleBackColor = true;
            this.btn_uctwrite.Click += new System.EventHandler(this.btn_uctwrite_Click);
            // 
            // lbl_etotalmodify
            // 
            resources.ApplyResources(this.lbl_etotalmodify, "lbl_etotalmodify");
            this.lbl_etotalmodify.Name = "lbl_etotalmodify";
            // 
            // timer1
            // 
            this.timer1.Interval = 3500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ucEtotalAdd
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lbl1111);
            this.Controls.Add(this.btn_uctwrite);
            this.Controls.Add(this.lbl_etotalmodify);
            this.Controls.Add(this.panel1);
            this.Name = "ucEtotalAdd";
            this.Load += new System.EventHandler(this.ucTextbox_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbl1111;
        private System.Windows.Forms.Button btn_uctwrite;
        private System.Windows.Forms.Label lbl_etotalmodify;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Timer timer1;
    }
}
