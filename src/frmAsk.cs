/*
 * Modal yes/no question box built in code: the caller gives the title and message and reads the
 * Yes or No DialogResult of the buttons, whose captions come from LanType with English fallbacks.
 */
using System.Drawing;
using System.Windows.Forms;
using iConfig.Language;

namespace iConfig
{
    /// <summary>
    /// 询问框：是 / 否
    /// </summary>
    public class frmAsk : Form
    {
        public frmAsk(string title, string message)
        {
            this.Text = title;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(360, 130);
            Label lblMsg = new Label { Text = message, Location = new Point(15, 15), Size = new Size(330, 60) };
            Button btnYes = new Button { Text = LanType.getText("btn_yes", "Yes"), DialogResult = DialogResult.Yes, Location = new Point(170, 90), Size = new Size(80, 26) };
            Button btnNo = new Button { Text = LanType.getText("btn_no", "No"), DialogResult = DialogResult.No, Location = new Point(265, 90), Size = new Size(80, 26) };
            this.Controls.AddRange(new Control[] { lblMsg, btnYes, btnNo });
            // Enter answers Yes and Esc answers No; closing through the title bar gives Cancel
            // instead, so a test only for Yes treats that as No.
            this.AcceptButton = btnYes;
            this.CancelButton = btnNo;
        }
    }
}
