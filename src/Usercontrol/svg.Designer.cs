namespace iConfig.Usercontrol
{
    partial class svg
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(svg));
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.lbl_ucdate = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.lbl_uclwrite = new System.Windows.Forms.Label();
            this.btn_ucbt = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Checked = true;
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabStop = true;
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // lbl_ucdate
            // 
            resources.ApplyResources(this.lbl_ucdate, "lbl_ucdate");
            this.lbl_ucdate.Name = "lbl_ucdate";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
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
            // timer1
            // 
            this.timer1.Interval = 3000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // svg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.lbl_ucdate);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.lbl_uclwrite);
            this.Controls.Add(this.btn_ucbt);
            this.Name = "svg";
            this.Load += new System.EventHandler(this.svg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.Label lbl_ucdate;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lbl_uclwrite;
        private System.Windows.Forms.Button btn_ucbt;
        private System.Windows.Forms.Timer timer1;
    }
}
