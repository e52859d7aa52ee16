/*
 * Shows a message in a read-only scrolling box with Yes and No buttons. When the dialog closes, it
 * stores whether Yes was chosen in the main form's messageReturn, but only if a main form is set.
 * The nested enum gives one start register per device type.
 */
using System.Drawing;
using System.Windows.Forms;
using iConfig.Common;
using iConfig.Language;

namespace iConfig
{
    /// <summary>
    /// 版本不匹配提示：是否强制升级，结果写入 mainForm.messageReturn
    /// </summary>
    public class frmMessageShow : Form
    {
        public frmMessageShow(string message)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(460, 300);
            // Line breaks are first folded to \n and then expanded to \r\n, so text with either
            // style shows as separate lines in the Windows text box.
            this.Controls.Add(new TextBox { Text = message.Replace("\r\n", "\n").Replace("\n", "\r\n"), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(12, 12), Size = new Size(436, 236) });
            Button btnYes = new Button { Text = LanType.getText("msgYes", "Yes"), DialogResult = DialogResult.Yes, Location = new Point(262, 260), Size = new Size(86, 28) };
            Button btnNo = new Button { Text = LanType.getText("msgNo", "No"), DialogResult = DialogResult.No, Location = new Point(362, 260), Size = new Size(86, 28) };
            this.Controls.Add(btnYes);
            this.Controls.Add(btnNo);
            this.AcceptButton = btnYes;
            this.CancelButton = btnNo;
            // Enter and Esc map to Yes and No. Any close other than Yes, including the title-bar
            // close button, stores false.
            this.FormClosed += delegate
            {
                if (gvs.mainfrm != null) gvs.mainfrm.messageReturn = this.DialogResult == DialogResult.Yes;
            };
        }
    }

    /// <summary>
    /// 升级前读取的固件版本寄存器（FC04，每个30字节ASCII）
    /// </summary>
    public static class DevGlobalData
    {
        public static class pop
        {
            public enum DevType
            {
                /// <summary>
                /// Consecutive values are 15 apart, which is one 30-byte ASCII version of 15
                /// registers.
                /// </summary>
                TYPE_HMI_387 = 36000,   //HMI/LCD（NETIO 同此）
                TYPE_DSP_NEW = 36015,
                TYPE_PVD_NEW = 36030,
                TYPE_CPLD = 36045
            }
        }
    }
}
