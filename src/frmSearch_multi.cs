/*
 * Search settings dialog whose rows are built at run time. The network channel gets local IP and
 * mask rows; serial gets port and framing rows. A manual search (isFirst above 0) adds address and
 * IP range rows, and every mode then adds device count, retries, reply delay and broadcast
 * interval. Pressing Search validates the input, closes the main form's open channel, copies the
 * values into gvs.mainfrm.searchobj, switches LanType.channeltype and starts searchFirst or
 * searchSecond. The static lastIp and lastMask outlive each instance and prefill the next dialog
 * when searchobj holds no address.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Net;
using System.Windows.Forms;
using iConfig.Channel;
using iConfig.Common;
using iConfig.Language;
using iConfig.LOG;
using iConfig.Models;

namespace iConfig
{
    /// <summary>
    /// 搜索设置：串口参数或本机IP/掩码、地址段、IP段、设备数量、重试与延时；
    /// 确定后填写 searchobj，首次(isFirst == 0)广播搜索 searchFirst，否则手动搜索 searchSecond
    /// </summary>
    public class frmSearch_multi : Form
    {
        //Mono 下 getLocalSubNet(WMI) 返回空，记住上次输入的本机IP与掩码
        private static string lastIp = "", lastMask = "255.255.255.0";

        /// <summary>
        /// 0 means broadcast search. In that mode the range rows are never created, so numBegin,
        /// numEnd, ipBegin and ipEnd stay null; the click handler and setNet test those fields for
        /// null to tell the modes apart.
        /// </summary>
        private readonly int isFirst;
        /// <summary>
        /// True only for the exact string "NET"; any other searchType builds the serial rows, so
        /// the ip boxes stay null while the combo boxes exist.
        /// </summary>
        private readonly bool isNet;
        /// <summary>
        /// Top of the next row; addRow advances it by 30, and the buttons and ClientSize are placed
        /// from its final value.
        /// </summary>
        private int y = 12;
        private ComboBox cboPort, cboBaud, cboParity, cboDataBits, cboStopBits;
        private NumericUpDown numBegin, numEnd, numCount, numRetry, numDelay, numInterval;
        private ipTextbox.ipTextBox ipLocal, ipMask, ipBegin, ipEnd;

        public frmSearch_multi(int isFirst, string searchType)
        {
            this.isNet = searchType == "NET";
            //登录向导只搜串口：转到网口后的第一次搜索也是广播搜索
            if (isNet && LanType.channeltype != 0) isFirst = 0;
            this.isFirst = isFirst;
            searchObj so = gvs.mainfrm.searchobj;
            this.Text = isFirst == 0 ? LanType.getText("search_title_first", "Broadcast search") : LanType.getText("search_title_manual", "Manual search");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            if (isNet)
            {
                // Prefill prefers the address stored in searchobj, then the one remembered from
                // the last accepted dialog.
                ipLocal = addIp("search_localip", "Local IP", string.IsNullOrEmpty(so.currentip) ? lastIp : so.currentip);
                ipMask = addIp("search_mask", "Subnet mask", string.IsNullOrEmpty(so.subnets) ? lastMask : so.subnets);
                if (isFirst > 0)
                {
                    ipBegin = addIp("search_beginip", "Start IP", string.IsNullOrEmpty(so.beginip) ? ipLocal.IPaddress : so.beginip);
                    ipEnd = addIp("search_endip", "End IP", string.IsNullOrEmpty(so.endip) ? ipLocal.IPaddress : so.endip);
                }
            }
            else
            {
                // An empty port list leaves SelectedIndex at -1, which the click handler reports.
                // A stored port that is no longer listed falls back to the first port.
                cboPort = addCombo("search_port", "Port", SerialPort.GetPortNames(), so.comPort);
                // Items are boxed ints and enum values, so IndexOf can match the stored setting by
                // value and the casts in btnStart_Click can unbox SelectedItem. Items of another
                // type would break both.
                cboBaud = addCombo("search_baud", "Baud rate", new object[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 }, so.baudRate);
                cboParity = addCombo("search_parity", "Parity", new object[] { Parity.None, Parity.Odd, Parity.Even, Parity.Mark, Parity.Space }, so.parity);
                cboDataBits = addCombo("search_databits", "Data bits", new object[] { 5, 6, 7, 8 }, so.dataBits);
                cboStopBits = addCombo("search_stopbits", "Stop bits", new object[] { StopBits.One, StopBits.OnePointFive, StopBits.Two }, so.stopBits);
            }
            if (isFirst > 0)
            {
                numBegin = addNum("search_beginaddr", "Start address", 1, 247, so.beginaddr);
                numEnd = addNum("search_endaddr", "End address", 1, 247, so.endaddr);
            }
            // addNum enforces each of these ranges and also clamps the stored value into it.
            numCount = addNum("search_devcount", "Device count", 1, 245, so.currSearchCount);
            numRetry = addNum("search_retry", "Retry times", 1, 100, so.retrytimes);
            numDelay = addNum("search_delay", "Reply max delay (ms)", 100, 60000, so.ReplyMaxDelayTime);
            numInterval = addNum("search_interval", "Broadcast interval (ms)", 0, 10000, so.BroadcastInterval);

            Button btnStart = new Button { Text = LanType.getText("search_start", "Search"), Location = new Point(160, y + 8), Size = new Size(85, 26) };
            Button btnCancel = new Button { Text = LanType.getText("search_cancel", "Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(255, y + 8), Size = new Size(85, 26) };
            btnStart.Click += btnStart_Click;
            this.Controls.AddRange(new Control[] { btnStart, btnCancel });
            this.AcceptButton = btnStart;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(360, y + 48);
        }

        /// <summary>
        /// Puts the caption label at x 15 and the control at x 190 on the same row, then moves y
        /// down for the next row.
        /// </summary>
        private void addRow(string key, string text, Control c)
        {
            this.Controls.Add(new Label { Text = LanType.getText(key, text), Location = new Point(15, y + 3), Size = new Size(165, 20) });
            c.Location = new Point(190, y);
            this.Controls.Add(c);
            y += 30;
        }

        private ComboBox addCombo(string key, string text, object[] items, object current)
        {
            ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            cb.Items.AddRange(items);
            int i = cb.Items.IndexOf(current);
            cb.SelectedIndex = i >= 0 ? i : (cb.Items.Count > 0 ? 0 : -1);
            addRow(key, text, cb);
            return cb;
        }

        private NumericUpDown addNum(string key, string text, int min, int max, int value)
        {
            // Minimum and Maximum are set before Value in the initializer, and the value is
            // clamped first, because NumericUpDown throws when Value falls outside that range. For
            // example, a stored ReplyMaxDelayTime of 0 is shown as 100.
            NumericUpDown num = new NumericUpDown { Minimum = min, Maximum = max, Value = Math.Max(min, Math.Min(max, value)), Width = 150 };
            addRow(key, text, num);
            return num;
        }

        private ipTextbox.ipTextBox addIp(string key, string text, string ip)
        {
            ipTextbox.ipTextBox box = new ipTextbox.ipTextBox { BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
            if (!string.IsNullOrEmpty(ip))
                box.IPaddress = ip;
            addRow(key, text, box);
            return box;
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            searchObj so = gvs.mainfrm.searchobj;
            // numBegin exists only for a manual search, and numEnd always exists alongside it.
            if (numBegin != null && numBegin.Value > numEnd.Value)
            {
                MessageBox.Show(LanType.getText("search_addrRange", "The start address must not be greater than the end address."));
                return;
            }
            //新的搜索用新的通道(串口/UDP/TCP)，并释放上次占用的串口
            if (gvs.mainfrm.chWork != null)
            {
                // The old channel is closed before the input is checked, so even a rejected form
                // leaves chWork null.
                gvs.mainfrm.chWork.closeChannel();
                gvs.mainfrm.chWork = null;
            }
            if (isNet)
            {
                if (!setNet(so))
                    return;
            }
            else
            {
                // SelectedIndex -1 means no port was listed. IsCommPortValid then checks the
                // chosen port before anything is written to searchobj.
                if (cboPort.SelectedIndex < 0)
                {
                    MessageBox.Show(LanType.getText("comcheck", "No serial port found."));
                    return;
                }
                if (!ChannelAdapter.IsCommPortValid(cboPort.Text))
                {
                    MessageBox.Show(LanType.getText("comnuuse", "The serial port cannot be opened."));
                    return;
                }
                so.comPort = cboPort.Text;
                so.baudRate = (int)cboBaud.SelectedItem;
                so.parity = (Parity)cboParity.SelectedItem;
                so.dataBits = (int)cboDataBits.SelectedItem;
                so.stopBits = (StopBits)cboStopBits.SelectedItem;
            }
            // channeltype is switched only after the channel input has passed its checks, and
            // MakeDataTableAndDisplay runs after the switch.
            LanType.channeltype = isNet ? 0 : 1;
            gvs.mainfrm.MakeDataTableAndDisplay();
            if (numBegin != null)
            {
                so.beginaddr = (int)numBegin.Value;
                so.endaddr = (int)numEnd.Value;
            }
            so.currSearchCount = (int)numCount.Value;
            so.retrytimes = (int)numRetry.Value;
            so.ReplyMaxDelayTime = (int)numDelay.Value;
            so.BroadcastInterval = (int)numInterval.Value;
            // successCount and beginTime start anew for every search.
            so.successCount = 0;
            so.beginTime = DateTime.Now;

            // The form is hidden, with OK as its result, before the search method is called from
            // this handler, so the search does not run under the visible dialog.
            this.DialogResult = DialogResult.OK;
            this.Hide();
            if (isFirst == 0)
                gvs.mainfrm.searchFirst();
            else
                gvs.mainfrm.searchSecond();
        }

        private bool setNet(searchObj so)
        {
            string ip = ipLocal.IPaddress, mask = ipMask.IPaddress;
            if (ip == "0.0.0.0")
            {
                MessageBox.Show(LanType.getText("msgSetipTip", "Please set the local IP address."));
                return false;
            }
            uint m = toUint(mask);
            if (m == 0 || ((~m) & (~m + 1)) != 0)
            {
                MessageBox.Show(LanType.getText("search_maskError", "The subnet mask is not valid."));
                return false;
            }
            if (ipBegin != null)
            {
                uint b = toUint(ipBegin.IPaddress), en = toUint(ipEnd.IPaddress);
                if (b > en)
                {
                    MessageBox.Show(LanType.getText("search_ipRange", "The start IP must not be greater than the end IP."));
                    return false;
                }
                if (!isOneSubWeb(ip, mask, ipBegin.IPaddress, mask) || !isOneSubWeb(ip, mask, ipEnd.IPaddress, mask))
                {
                    MessageBox.Show(ipBegin.IPaddress + " - " + ipEnd.IPaddress + "\n" + LanType.getText("errorIPstr", "The IP address is not in the local subnet."));
                    return false;
                }
                so.beginip = ipBegin.IPaddress;
                so.endip = ipEnd.IPaddress;
                so.searchAllIpCounts = (int)(en - b + 1);
            }
            // Only accepted values reach lastIp and lastMask, which prefill the next instance.
            so.currentip = lastIp = ip;
            so.subnets = lastMask = mask;
            // A missing gateway becomes an empty string, so later readers of searchobj get ""
            // rather than null.
            if (so.defaultGateway == null)
                so.defaultGateway = "";
            // Fetched last, after the new local IP and mask are stored; the first address returned
            // is used.
            so.broadcastip = gvs.mainfrm.getBroadcasetAddress()[0].ToString();
            return true;
        }

        private static uint toUint(string ip)
        {
            byte[] b = IPAddress.Parse(ip).GetAddressBytes();
            return (uint)b[0] << 24 | (uint)b[1] << 16 | (uint)b[2] << 8 | b[3];
        }

        /// <summary>
        /// 两个IP是否在同一网段
        /// </summary>
        public static bool isOneSubWeb(string ip1, string mask1, string ip2, string mask2)
        {
            try
            {
                return (toUint(ip1) & toUint(mask1)) == (toUint(ip2) & toUint(mask2));
            }
            catch (Exception ex)
            {
                LogOut.Error(ex.ToString());
                return false;
            }
        }
    }
}
