namespace iConfig.Usercontrol
{
    partial class ucErrorClear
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucErrorClear));
            this.lbl_uclwrite = new System.Windows.Forms.Label();
            this.btn_ucbt = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbl_uclwrite
            // 
            resources.ApplyResources(this.lbl_uclwrite, "lbl_uclwrite");
            this.lbl_uclwrite.Name = "lbl_uclwrite";
            // 
            // btn_ucbt
            // 
            resources.ApplyResources(this.btn_ucbt, "btn_ucbt");
            this.btn_ucbt.Name = "btn_ucbt";
            this.btn_ucbt.UseVisualStyleBackColor = true;
            this.btn_ucbt.Click += new System.EventHandler(this.btn_ucbt_Click);
            // 
            // ucErrorClear
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lbl_uclwrite);
            this.Controls.Add(this.btn_ucbt);
            this.Name = "ucErrorClear";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbl_uclwrite;
        private System.Windows.Forms.Button btn_ucbt;
    }
}
