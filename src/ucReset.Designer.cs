namespace iConfig
{
    partial class ucReset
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucReset));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbl_ucwrite = new System.Windows.Forms.Label();
            this.btn_ucbt = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lbl_ucwrite);
            this.panel1.Controls.Add(this.btn_ucbt);
            this.panel1.Name = "panel1";
            // 
            // lbl_ucwrite
            // 
            resources.ApplyResources(this.lbl_ucwrite, "lbl_ucwrite");
            this.lbl_ucwrite.Name = "lbl_ucwrite";
            // 
            // btn_ucbt
            // 
            resources.ApplyResources(this.btn_ucbt, "btn_ucbt");
            this.btn_ucbt.Name = "btn_ucbt";
            this.btn_ucbt.UseVisualStyleBackColor = true;
            this.btn_ucbt.Click += new System.EventHandler(this.btn_ucbt_Click);
            // 
            // ucReset
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "ucReset";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btn_ucbt;
        private System.Windows.Forms.Label lbl_ucwrite;
    }
}
