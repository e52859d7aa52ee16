namespace iConfig
{
    partial class ucDate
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucDate));
            this.lbl_ucdtwrite = new System.Windows.Forms.Label();
            this.btn_ucset = new System.Windows.Forms.Button();
            this.chk_uctimecheck = new System.Windows.Forms.CheckBox();
            this.lbl_uctime = new System.Windows.Forms.Label();
            this.btnRead = new System.Windows.Forms.Button();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbl_ucdtwrite
            // 
            resources.ApplyResources(this.lbl_ucdtwrite, "lbl_ucdtwrite");
            this.lbl_ucdtwrite.Name = "lbl_ucdtwrite";
            // 
            // btn_ucset
            // 
            resources.ApplyResources(this.btn_ucset, "btn_ucset");
            this.btn_ucset.Name = "btn_ucset";
            this.btn_ucset.UseVisualStyleBackColor = true;
            this.btn_ucset.Click += new System.EventHandler(this.btn_ucset_Click);
            // 
            // chk_uctimecheck
            // 
            resources.ApplyResources(this.chk_uctimecheck, "chk_uctimecheck");
            this.chk_uctimecheck.Name = "chk_uctimecheck";
            this.chk_uctimecheck.UseVisualStyleBackColor = true;
            this.chk_uctimecheck.CheckedChanged += new System.EventHandler(this.chk_uctimecheck_CheckedChanged);
            // 
            // lbl_uctime
            // 
            resources.ApplyResources(this.lbl_uctime, "lbl_uctime");
            this.lbl_uctime.Name = "lbl_uctime";
            // 
            // btnRead
            // 
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
            // 
            // dateTimePicker1
            // 
            resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.ShowUpDown = true;
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ucDate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.lbl_uctime);
            this.Controls.Add(this.chk_uctimecheck);
            this.Controls.Add(this.lbl_ucdtwrite);
            this.Controls.Add(this.btn_ucset);
            this.Name = "ucDate";
            this.Load += new System.EventHandler(this.ucDate_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label lbl_ucdtwrite;
        private System.Windows.Forms.Button btn_ucset;
        private System.Windows.Forms.CheckBox chk_uctimecheck;
        private System.Windows.Forms.Label lbl_uctime;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Timer timer1;
    }
}
