/*
 * Dialog shown once devices have their addresses: it reports how many devices devCommon.hashdev
 * holds and, on the network channel only, proposes an IP, mask and gateway for this PC. The
 * proposal comes from gvs.mainfrm.searchobj and the first device's address. The set button hands
 * the three values to mainfrm.SetIpAdapter and, if that succeeds, writes them back into searchobj
 * with a new broadcast address, so later searches use the new network. On the serial channel only
 * the message and OK are shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using iConfig.Common;
using iConfig.Language;
using iConfig.LOG;
using iConfig.Models;

namespace iConfig
{
    /// <summary>
    /// 搜索/分配地址结束：提示设备已取得地址；网口时可把本机网卡设到设备所在网段(SetIpAdapter，WMI)
    /// </summary>
    public class frmDefaultSet : Form
    {
        private ipTextbox.ipTextBox ipPc, ipMask, ipGateway;

        public frmDefaultSet()
        {
            // Read in the constructor, so gvs.mainfrm must already be set when this form is
            // created.
            searchObj so = gvs.mainfrm.searchobj;
            this.Text = LanType.getText("defaultset_title", "Settings finished");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            string info = string.Format(LanType.getText("defaultset_info", "{0} device(s); their addresses are shown in the device list."), devCommon.hashdev.Count);
            this.Controls.Add(new Label { Text = info, Location = new Point(15, 15), Size = new Size(330, 36) });
            int y = 55;
            // channeltype 0 is the network channel (frmSearch_multi stores 0 for NET and 1 for
            // serial); only then are the adapter rows added.
            if (LanType.channeltype == 0)
            {
                //设备的新IP不在本机网段时，建议本机用设备网段的 .254（同 frmSettingAddr）
                string mask = string.IsNullOrEmpty(so.subnets) ? "255.255.255.0" : so.subnets;
                string pcIp = so.currentip ?? "";
                foreach (Device dev in devCommon.hashdev.Values)
                {
                    if (!string.IsNullOrEmpty(dev.Ipaddr) && !frmSearch_multi.isOneSubWeb(pcIp, mask, dev.Ipaddr, mask))
                        pcIp = dev.Ipaddr.Substring(0, dev.Ipaddr.LastIndexOf('.') + 1) + "254";
                    break;
                }
                this.Controls.Add(new Label { Text = LanType.getText("defaultset_pc", "Set this PC's network adapter to the devices' subnet:"), Location = new Point(15, y), Size = new Size(330, 20) });
                y += 26;
                // addIp moves y down 30 per row, and the set button, the OK button and ClientSize
                // are all placed from the final y.
                ipPc = addIp(ref y, "search_localip", "Local IP", pcIp);
                ipMask = addIp(ref y, "search_mask", "Subnet mask", mask);
                ipGateway = addIp(ref y, "defaultset_gateway", "Gateway", so.defaultGateway);
                Button btnSet = new Button { Text = LanType.getText("defaultset_setpc", "Set adapter"), Location = new Point(160, y + 8), Size = new Size(85, 26) };
                btnSet.Click += btnSet_Click;
                this.Controls.Add(btnSet);
            }
            Button btnOk = new Button { Text = LanType.getText("btn_ok", "OK"), DialogResult = DialogResult.OK, Location = new Point(255, y + 8), Size = new Size(85, 26) };
            this.Controls.Add(btnOk);
            this.AcceptButton = btnOk;
            // OK is both the accept and the cancel button, so Enter and Esc both close the dialog
            // with OK.
            this.CancelButton = btnOk;
            this.ClientSize = new Size(360, y + 48);
        }

        /// <summary>
        /// Adds one label and address box at the current y and advances y by 30 through the ref
        /// parameter; a null or empty ip leaves the box showing 0.0.0.0.
        /// </summary>
        private ipTextbox.ipTextBox addIp(ref int y, string key, string text, string ip)
        {
            this.Controls.Add(new Label { Text = LanType.getText(key, text), Location = new Point(15, y + 3), Size = new Size(165, 20) });
            ipTextbox.ipTextBox box = new ipTextbox.ipTextBox { Location = new Point(190, y), BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
            if (!string.IsNullOrEmpty(ip))
                box.IPaddress = ip;
            this.Controls.Add(box);
            y += 30;
            return box;
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            searchObj so = gvs.mainfrm.searchobj;
            // SetIpAdapter runs first, and searchobj is changed only if it returns without
            // throwing. A failed attempt therefore keeps the old local IP, mask, gateway and
            // broadcast address, and the dialog stays open after the message.
            try
            {
                gvs.mainfrm.SetIpAdapter(ipPc.IPaddress, ipMask.IPaddress, ipGateway.IPaddress);
                so.currentip = ipPc.IPaddress;
                so.subnets = ipMask.IPaddress;
                so.defaultGateway = ipGateway.IPaddress;
                // The broadcast address is fetched again after the adapter change, and the first
                // entry returned is used.
                so.broadcastip = gvs.mainfrm.getBroadcasetAddress()[0].ToString();
                this.Close();
            }
            catch (Exception ex)
            {
                LogOut.Error(ex.ToString());
                Console.WriteLine(ex.ToString());
                MessageBox.Show(LanType.getText("defaultset_fail", "The network adapter could not be set; please set it by hand."));
            }
        }
    }
}
