/*
 * Shows a small centered dialog with one message label and no control box, so the user cannot
 * close it; it stays up until code closes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace iConfig
{
    /// <summary>
    /// 等待提示框，由工作线程结束时关闭
    /// </summary>
    public class FormWaiting : Form
    {
        public FormWaiting(string message)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ControlBox = false;
            this.ClientSize = new Size(320, 80);
            this.Controls.Add(new Label { Text = message, Location = new Point(15, 25), Size = new Size(290, 30) });
        }
    }
}
