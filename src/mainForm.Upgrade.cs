/*
 * Handles firmware-upgrade version checks and upgrade stopping, builds the run-info and debug
 * grids, and holds assorted event handlers for the main form. listVersion compares each device's
 * pre-upgrade version with the package version, asks the user about a forced upgrade and prunes
 * mismatching devices from the node lists before the upgrade goes on. btnStop_Click clears
 * bIsUpdate, starts stopUpgrade on its own thread and blocks on the modal fWait form, which
 * stopUpgrade closes once the upgrade threads end. The run-info and debug tables are built in
 * three steps: seven columns are added, rows are filled from sorted hash keys split into two
 * halves, and the bound grid is then styled. SendControlBytes_noreply chooses a serial, TCP or UDP
 * channel, writes one frame and closes the channel without reading a reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using iConfig.Models;

using System.Net.NetworkInformation;
using IapAtributeAnaly;
using System.Threading;
using System.Security.Permissions;
using System.Drawing;
using log4net;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;



using iConfig.Controls;
using Timer = System.Windows.Forms.Timer;
using System.Timers;
using iConfig.Common;
using System.Resources;
using Microsoft.Win32;
using System.Drawing.Drawing2D;


using System.Net.Mail;
using System.Security.Cryptography;

using System.Management;
using iConfig.Language;









namespace iConfig
{
    public partial class mainForm : Form
    {
        /// <summary>
        /// Returns false when no device yielded a comparable version, or when the user declined and
        /// every device mismatched; otherwise it returns true, possibly after removing the
        /// mismatching devices from each node. Example: three devices, one mismatching and the user
        /// declines, so that device gets a failure result, the other two stay in the node lists,
        /// and the method returns true.
        /// </summary>
        private bool listVersion(string sDevName, string sSguver, List<nodeupinfo> listnodes)
        {
            // Serial numbers sorted by compare result. The mismatch list decides whether the user
            // is asked and which devices are removed later.
            List<string> List_mismatch = new List<string>();
            List<string> List_Match = new List<string>();
            string matchchinfo1 = "";
            string mismatch1 = "";
            string match1 = "";

            // The dialog text starts with the package version, and only the mismatch block is
            // appended to it below.
            matchchinfo1 = LanType.getText("msgUpVerCurr", "") + sSguver + "\r\n\r\n";
            mismatch1 = mismatch1 + LanType.getText("msgUpVerNoMatch", "") + "\r\n";
            match1 = match1 + LanType.getText("msgUpVerMatch", "") + "\r\n";

            // Total device count over all nodes, taken from arySnList. It is compared with the
            // mismatch count to tell whether any device would remain after pruning.
            int counts = 0;

            foreach (nodeupinfo getnodes in listnodes)
            {
                nodeupinfo node = getnodes;
                counts += node.arySnList.Count;
                for (int i = 0; i < node.aryNameList.Count; i++)
                {
                    string sAddr = node.aryNameList[i].Addr.ToString();
                    string AppVer = classAnaly.getVer(sSguver, new string[] { node.aryNameList[i].BeforeUpVer });
                    // A device with no extractable version lands in neither list, so it is never
                    // pruned and is never reported in the dialog.
                    if (AppVer == "")
                    {
                        continue;
                    }

                    // Zero means the versions match. Any other result is treated as a mismatch.
                    int Ret_Result = classAnaly.compaAppVer(sSguver, AppVer);
                    if (Ret_Result != 0)
                    {
                        mismatch1 = mismatch1 + "#" + sAddr + ":  " + LanType.getText("column_sn", "") + node.aryNameList[i].Sn + "  " + LanType.getText("msgUpVersion", "") + AppVer + "\r\n";
                        List_mismatch.Add(node.aryNameList[i].Sn);
                    }
                    else
                    {
                        match1 = match1 + "#" + sAddr + ":  " + LanType.getText("column_sn", "") + node.aryNameList[i].Sn + "  " + LanType.getText("msgUpVersion", "") + AppVer + "\r\n";
                        List_Match.Add(node.aryNameList[i].Sn);
                    }

                }

            }
            // Nothing could be compared, so there is nothing to upgrade against.
            if (List_mismatch.Count == 0 && List_Match.Count == 0)
                return false;
            // Every compared device matched, so the upgrade proceeds without a prompt.
            if (List_mismatch.Count == 0)
            {
                return true;
            }
            matchchinfo1 += mismatch1;
            // Control.Invoke runs the dialog on the form's thread and blocks until it closes, so
            // messageReturn is read below only after the user has answered.
            this.Invoke(new MethodInvoker(delegate()
            {
                frmMessageShow frm = new frmMessageShow(matchchinfo1 + LanType.getText("msgUpForcedUp", ""));
                frm.ShowDialog();
            }));
            // When messageReturn is false the mismatching devices are not upgraded. Either the
            // whole run ends or those devices are dropped.
            if (!messageReturn)
            {
                // Example: two devices that both mismatch give 2 == 2, so each node is marked
                // failed and the run ends. Because counts includes devices skipped for having no
                // version, one such skipped device sends control to the pruning branch instead.
                if (List_mismatch.Count == counts)
                {
                    foreach (nodeupinfo getnodes in listnodes)
                    {
                        fillUPresult(getnodes, LanType.getText("msgUpFailExitForced", ""), sSguver);
                    }
                    return false;
                }
                else
                {
                    // Rebuilds each node's lists, keeping devices whose serial is not in the
                    // mismatch list. Each mismatching device gets its own failure entry.
                    foreach (nodeupinfo getnodes in listnodes)
                    {
                        nodeupinfo node = getnodes;
                        List<string> listtmp = new List<string>();
                        List<Device> devtmp = new List<Device>();
                        for (int i = 0; i < node.aryNameList.Count; i++)
                        {
                            if (!listIsContain(List_mismatch, node.aryNameList[i].Sn))
                            {
                                listtmp.Add(node.aryNameList[i].Addr.ToString());
                                devtmp.Add(node.aryNameList[i]);

                            }
                            else
                                fillUPresult(node.arySnList[i], LanType.getText("msgUpFailExitForced", ""), sSguver);
                        }
                        // Both lists are replaced together so that they keep the same length per
                        // node.
                        node.arySnList = listtmp;
                        node.aryNameList = devtmp;
                    }
                    memoEditAppend(LanType.getText("msgUpExit7", ""), 2);
                    if (List_mismatch.Count != counts)
                        memoEditAppend(LanType.getText("msgUpStartMat", ""), 2);
                    return true;
                }
            }
            else
            {
                // Forced path: the lists stay untouched and the mismatching devices are upgraded
                // too.
                memoEditAppend(LanType.getText("msgUpStartForced", ""), 2);
                return true;
            }
        }

        /// <summary>
        /// Linear scan with string equality. It returns false for an empty list.
        /// </summary>
        private bool listIsContain(List<string> listMisMatch, string sn)
        {
            foreach (string temp in listMisMatch)
            {
                if (temp == sn)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the rich text box through Invoke so that worker threads can call it. Invoke is
        /// synchronous, so str has been assigned by the time it is returned.
        /// </summary>
        public string getrichExitText()
        {
            string str = "";
            this.Invoke(new MethodInvoker(delegate
                 {
                     str = richTextBoxIap.Text;
                 }));
            return str;
        }

        /// <summary>
        /// Does nothing unless an upgrade is running. After confirmation, ShowDialog blocks this
        /// handler until stopUpgrade closes fWait, and only then are the upgrade buttons
        /// re-enabled.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            if (!bIsUpdate) return;
            DialogResult dr = MessageBox.Show(LanType.getText("msgUping","Firmware upgrade in progress.Press yes to stop the upgrade."), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
 
            if (dr == DialogResult.No)
                return;
            // Clearing bIsUpdate first makes a second click on Stop return at the guard above.
            bIsUpdate = false;
            thstop = new Thread(stopUpgrade);
            thstop.Start();
            memoEditAppend("\r\n"+LanType.getText("msgUpExitUp", "Exit upgrade,please waiting......"),2);
            fWait = new FormWaiting(LanType.getText("msgUpExitUp", "Exit upgrade,please waiting......"));
            fWait.ShowDialog();
            iapBtnEnable(true);  
        }

        /// <summary>
        /// Runs on its own thread and stops the upgrade in order: it raises the stop flag, halts
        /// the timer, marks unfinished rows, waits for thIapFun, restores the baud rate if needed,
        /// waits for thIapshow and finally closes fWait.
        /// </summary>
        private void stopUpgrade()
        {
            try
            {
                classupdate.iapstop = true;
                // The half-second pause sits between setting iapstop and stopping the timer.
                Thread.Sleep(500);
                classupdate.timerStopTick();
                // Updating dgvResult must happen on the UI thread, hence Invoke.
                this.Invoke(new MethodInvoker(delegate { showUPresult(true); }));

                // Polls every 500 ms for the upgrade thread to end. It gives up once a full minute
                // has elapsed.
                DateTime beforeDT = System.DateTime.Now;
                while (true)
                {
                    if ((System.DateTime.Now - beforeDT).Minutes >= 1)
                    {
                        break;
                    }
                    if (!thIapFun.IsAlive)
                    {
                        break;
                    }
                    Thread.Sleep(500);
                }
                // The baud rate is restored only when bAdjustBaund says it was changed for the
                // upgrade.
                if(bAdjustBaund)
                    RecovertBaud();
                // A second wait of up to a minute, polling every second for thIapshow. fWait is
                // closed here only if that thread ends within the wait.
                beforeDT = System.DateTime.Now;
                while (true)
                {
                    if ((System.DateTime.Now - beforeDT).Minutes >= 1)
                    {
                        break;
                    }
                    if (!thIapshow.IsAlive)
                    {
                        this.Invoke(new MethodInvoker(delegate
                            {
                                fWait.Close();
                            }));
                        break;
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                // Closes the waiting form on failure so that the blocked ShowDialog in
                // btnStop_Click returns, then reports the exception.
                if (!fWait.IsDisposed)
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        fWait.Close();
                    }));
                }
                MessageBox.Show("stop error:" + ex.ToString());
                Console.WriteLine("???????????????????" + ex.ToString());
                
            }

           

        }

        /// <summary>
        /// With bup true, every row whose result cell in column 5 is empty gets the stop-failure
        /// text. Rows that already hold a result keep it.
        /// </summary>
        private void showUPresult(bool bup)
        {
            if (!bup) return;
            for (int i = 0; i < dgvResult.Rows.Count; i++)
            {
                if (dgvResult.Rows[i].Cells[5].Value == "")
                    dgvResult.Rows[i].Cells[5].Value = LanType.getText("msgUpFailStopUp", "Fail: Stop upgrade");
            }
        }

        /// <summary>
        /// The tree view can be used only when a tab other than the first is selected.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                treeView1.Enabled = false;
            }
            else
            {
                treeView1.Enabled = true;
            }
        }

        /// <summary>
        /// Each SizeChanged handler below passes its own panel to flowLayoutAutoSize.
        /// </summary>
        private void flowLayoutPanelPID_SizeChanged(object sender, EventArgs e)
        {

            flowLayoutAutoSize(this.flowLayoutPanelPID);
        }

        private void flowLayoutPanelBOOST_SizeChanged(object sender, EventArgs e)
        {

            flowLayoutAutoSize(this.flowLayoutPanelBOOST);

        }

        private void flowLayoutPanelMPPT_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanelMPPT);
        }

        private void flowLayoutPanelRatedPower_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanelRatedPower);
        }

        /// <summary>
        /// While chkAutoSend is checked, the tab control cannot leave tab 0, because selecting any
        /// other tab is cancelled.
        /// </summary>
        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {

            if (chkAutoSend.Checked)
            {
                if (e.TabPageIndex != 0)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Highlights this toolbar button, then requires at least one child under the first tree
        /// root. If there is one, it selects a default node, switches to page 19 and builds an
        /// advanceControl for that device when a device type text was found.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            setChecked(toolStripButton2);
           
                if (treeView1.Nodes.Count == 0 || treeView1.Nodes[0].Nodes.Count < 1)
                {
                    MessageBox.Show(LanType.getText("nodevice", ""));
                    
                }
                else
                {
                    defaultSelectOneNode();
                    TabPageView(19);
                    string devtypetext;
                    int addr;
                    Device dv;
                    getTypeAddress(out devtypetext, out addr, out dv);
                    if (devtypetext != "")
                    {
                        advanceControl advanceCtl = new advanceControl(devtypetext, addr, dv);
                    }
                   
                }
               
            
           
            
        }

        private void flowLayoutPanel6_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel6);
        }


        private void flowLayoutPanel7_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel7);
        }

        private void flowLayoutPanelFdlxs_SizeChanged(object sender, EventArgs e)
        {

            flowLayoutAutoSize(this.flowLayoutPanelFdlxs);

        }
        private void flowLayoutPanel8_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel8);
        }

        private void flowLayoutPanel9_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel9);
        }

        private void flowLayoutPanel10_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel10);
        }

        private void flowLayoutPanel11_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel11);
        }
        private void flowLayoutPanel12_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel12);
        }

        private void flowLayoutPanel13_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel13);
        }

        private void flowLayoutPanel14_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel14);
        }

        private void flowLayoutPanel15_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel15);
        }

        private void flowLayoutPanel16_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel16);
        }


        /// <summary>
        /// Column 4 is always shown in blue, and column 5 is too on the network channel. The grid
        /// then scrolls so that the last row is visible.
        /// </summary>
        private void dgv_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            dgv.Rows[e.RowIndex].Cells[4].Style.ForeColor = Color.Blue;
            dgv.Rows[e.RowIndex].Cells[4].Style.SelectionBackColor = Color.BlueViolet;   //选中颜色一样

            if (LanType.channeltype == 0)  //网络通道 1 串口  
            {
                dgv.Rows[e.RowIndex].Cells[5].Style.ForeColor = Color.Blue;
                dgv.Rows[e.RowIndex].Cells[5].Style.SelectionBackColor = Color.BlueViolet;   //选中颜色一样
            }

            //让添加的新行滚动条自动滚动到最底部
            dgv.FirstDisplayedScrollingRowIndex
               = dgv.Rows[dgv.Rows.Count - 1].Index;
        }

        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = System.Drawing.Color.DarkViolet;
            if (!string.IsNullOrEmpty(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString()))
            {
                if (e.ColumnIndex == 5)
                {
                    string str = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString();
                    bool ipres = System.Text.RegularExpressions.Regex.IsMatch(str, @"\b(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\.(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])\b");
                    if (!ipres)
                    {
                        dgv.CancelEdit();
                    }
                }
                if (e.ColumnIndex == 4)
                {
                    try
                    {
                        // Text of six characters or more is cancelled without parsing. Example:
                        // "256" parses but is out of range and is cancelled, while "12" is kept.
                        if (dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString().Length < 6)
                        {
                            long a = Convert.ToInt64(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue);
                            if (a < 1 || a > 255)
                            {
                                dgv.CancelEdit();
                            }
                        }
                        else
                        {
                            dgv.CancelEdit();
                        }
                    }
                    catch (Exception ex)
                    {

                        // Non-numeric text makes Convert throw; the edit is cancelled and the
                        // exception logged.
                        dgv.CancelEdit();
                        LOG.LogOut.Error(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// On tabPage6 or tabPage7, checking a leaf node unchecks every sibling with different
        /// text, so at most one leaf per parent stays checked.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode treenode = e.Node;
            Console.WriteLine("dfdsfsdfdsfsdfsdfdsff    :" + treenode.Text);
            if (tabControlView.SelectedTab.Name.Contains("tabPage6") || tabControlView.SelectedTab.Name.Contains("tabPage7"))
            {
                if (treenode.Checked == true && treenode.Nodes.Count == 0)
                {
                    foreach (TreeNode childnode in treenode.Parent.Nodes)
                    {

                        if (!treenode.Text.Equals(childnode.Text) && childnode.Checked == true)
                        {
                            Console.WriteLine("for each 节点  :" + childnode.Text);
                            childnode.Checked = false;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Answers Yes on the continue-search prompt automatically, then disables itself so that it
        /// acts only once.
        /// </summary>
        private void timerContinueSearch_Tick(object sender, EventArgs e)
        {
            frmask_continueSearch.DialogResult = DialogResult.Yes;
            frmask_continueSearch.Close();
            timerContinueSearch.Enabled = false;
        }

        /// <summary>
        /// Chooses the device type from the first upgrade file's name in column 3, upper-cased, in
        /// this order: IONET on the serial channel is refused, then LCD, DSP, PVD, CPLD, and
        /// finally IONET on the network. Example: a name containing both DSP and LCD is treated as
        /// LCD. A name matching none of these does nothing.
        /// </summary>
        private void radioButtonHMI_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonHMI.Checked)
                return;
            // With no file listed there is nothing to upgrade, so the buttons are re-enabled and
            // the handler returns.
            if (dataGridViewUP.Rows.Count == 0)
            {
                MessageBox.Show(LanType.getText("msgUpNoFile", ""));
                iapBtnEnable(true);
                return;
            }

            string imfilename = dataGridViewUP.Rows[0].Cells[ 3].Value.ToString();
            if (imfilename.ToUpper().Trim().Contains("IONET") && LanType.channeltype == 1)
            {
                MessageBox.Show("IONET module is not detected.");
                iapBtnEnable(true);
            }
            else if (imfilename.ToUpper().Trim().Contains("LCD"))
            {


                UpgradeMethod((int)DevGlobalData.pop.DevType.TYPE_HMI_387);
            }
            else if (imfilename.ToUpper().Trim().Contains("DSP"))
            {
                UpgradeMethod((int)DevGlobalData.pop.DevType.TYPE_DSP_NEW);
            }
            else if (imfilename.ToUpper().Trim().Contains("PVD"))
            {
                UpgradeMethod((int)DevGlobalData.pop.DevType.TYPE_PVD_NEW);
            }
            else if (imfilename.ToUpper().Trim().Contains("CPLD"))
            {
                UpgradeMethod((int)DevGlobalData.pop.DevType.TYPE_CPLD);
            }
            else if (imfilename.ToUpper().Trim().Contains("IONET"))
            {
                // startNetIoUpgrade is set before the upgrade starts and is reset here only if
                // UpgradeMethod throws.
                startNetIoUpgrade = true;
                try
                {

                UpgradeMethod((int)DevGlobalData.pop.DevType.TYPE_HMI_387);
                }
                catch(Exception ex)
                {
                    iConfig.LOG.LogOut.Error(ex.ToString());
                    Console.WriteLine(ex.ToString());
                    startNetIoUpgrade = false;                
                }
            }
           

        }

        private void radioButtonDSP_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires when the button is unchecked, and this guard ignores that
            // case.
            if (!radioButtonDSP.Checked)
                return;
            UpgradeMethod((int)DevGlobalData.pop.DevType.TYPE_DSP_NEW);
        }

        private void radioButtonNETIO_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonNETIO.Checked)
                return;
            // Same flag handling as the IONET branch of radioButtonHMI_CheckedChanged.
            startNetIoUpgrade = true;
     
            try
            {

            UpgradeMethod((int)DevGlobalData.pop.DevType.TYPE_HMI_387);
            }
            catch (Exception ex)
            {
                iConfig.LOG.LogOut.Error(ex.ToString());
                Console.WriteLine(ex.ToString());
                startNetIoUpgrade = false;
            }

        }


        /// <summary>
        /// The confirmation is shown only when permi_password equals advance_password. Cancel
        /// returns false; every other case returns true.
        /// </summary>
        public bool paraSetWarnning()
        {
            if (Common.gvs.mainfrm.permi_password.Equals(Common.gvs.mainfrm.advance_password))
            {
                DialogResult dr1 = MessageBox.Show(LanType.getText("msgSureToSet", ""), "", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (dr1 == DialogResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        public bool protect_Tip()
        {
            /*
             * 警告：对该项进行设置可能会极大的影响设备的功能，设置无法通过的情况下请联系技术支持。
             * 是否要继续？
             */
            string str = LanType.getText("msgNewProtect", "");
            // Turns literal backslash-n pairs from the language text into real line breaks.
            str = str.Replace("\\n", "\n");
            DialogResult dr = MessageBox.Show(str, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (dr == DialogResult.Cancel)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// Sets searchType to COM before opening the search form modally.
        /// </summary>
        private void btn_PLC_Click(object sender, EventArgs e)
        {
            searchType = "COM";
            frmSearch_multi frms = new frmSearch_multi(isFirst, searchType);
            frms.ShowDialog();

          
        }

        private void radioButton_pvd_CheckedChanged(object sender, EventArgs e)
        {

        }





        /// <summary>
        /// Only the connect button for the current channel type is toggled: 0 is the network
        /// channel, anything else the serial one.
        /// </summary>
        public void btnEnabled(bool flag)
        {
            if (LanType.channeltype == 0)
                btn_net.Enabled = flag;
            else
                btn_com.Enabled = flag;
        }

        #region ---- Add Custom auto-detect items DataGridView---- 

        /// <summary>
        /// Builds seven columns: number, name, value, a blank spacer, then number, name and value
        /// again. The second set carries a trailing space because DataTable column names must be
        /// unique. Styling runs after addTable_RunInfo_new binds the table, since the grid columns
        /// exist only after binding.
        /// </summary>
        public void initalDgvRunInfo_new(DataTable tabledgv)
        {
            try
            {
                #region Add Custom auto-detect items
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.Int32");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_no","");
                tabledgv.Columns.Add(column);
                //  1
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = LanType.getText("column_pointname", "");
                tabledgv.Columns.Add(column);
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_value", "");
                tabledgv.Columns.Add(column);
                //   3
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = "";
                tabledgv.Columns.Add(column);
                //   4
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.Int32");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_no", "") + " ";
                tabledgv.Columns.Add(column);

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = LanType.getText("column_pointname", "") + " ";
                tabledgv.Columns.Add(column);

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_value", "") + " ";
                tabledgv.Columns.Add(column);


                #endregion
                addTable_RunInfo_new(tabledgv);

                #region Add Custom auto-detect items style

                dgvInfo.Columns[0].ReadOnly = true;
                dgvInfo.Columns[1].ReadOnly = true;
                dgvInfo.Columns[2].ReadOnly = true;
                dgvInfo.Columns[3].ReadOnly = true;
                dgvInfo.Columns[4].ReadOnly = true;
                dgvInfo.Columns[5].ReadOnly = true;
                dgvInfo.Columns[6].ReadOnly = true;


                DataGridViewCellStyle p = new DataGridViewCellStyle();
                p.BackColor = Color.White;
                dgvInfo.Columns[0].DefaultCellStyle = p;
                dgvInfo.Columns[1].DefaultCellStyle = p;
                dgvInfo.Columns[2].DefaultCellStyle = p;
                dgvInfo.Columns[3].DefaultCellStyle = p;
                dgvInfo.Columns[4].DefaultCellStyle = p;
                dgvInfo.Columns[5].DefaultCellStyle = p;
                dgvInfo.Columns[6].DefaultCellStyle = p;

                dgvInfo.Columns[0].Width = 24;
                dgvInfo.Columns[1].Width = 100;
                dgvInfo.Columns[2].Width = 80;
                dgvInfo.Columns[3].Width = dgvInfo.Columns[3].MinimumWidth;
                dgvInfo.Columns[4].Width = 24;
                dgvInfo.Columns[5].Width = 100;
                dgvInfo.Columns[6].Width = 90;
                dgvInfo.Columns[3].HeaderText = "";
                // The debug tab is removed from the tab control unless permi_password contains
                // super_password.
                if (!permi_password.Contains(super_password))
                {
                    tpDebug.Parent = null;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the grid may be left partly built.
                Console.WriteLine(ex.ToString());
                iConfig.LOG.LogOut.Error(ex.ToString());
            }
        }

        #endregion

        #region  ---- Add custom auto-detect item ---- 

    
        /// <summary>
        /// Sorts the hash keys and pairs key i with key i + 29 on the same row, so the hash needs
        /// at least 58 keys. Example: with keys 1 to 58, row 0 shows 1 and 30, and row 28 shows 29
        /// and 58.
        /// </summary>
        public void addTable_RunInfo_new(DataTable tabledgv)
        {
            Hashtable hashInfo = LanType.getInfoViewHash_new();
            var keyscoll = new ArrayList(hashInfo.Keys);
            keyscoll.Sort();
            for (int i = 0; i < 29; ++i)
            {
                row = tabledgv.NewRow();
                row[0] = keyscoll[i];
                row[1] = hashInfo[keyscoll[i]].ToString();
                row[2] = "0";
                row[3] = "";
                // The right-hand key is cast to int for the Int32 number column, so keys must be
                // boxed ints.
                row[4] = (int)keyscoll[i + 29];
                row[5] = hashInfo[keyscoll[i + 29]].ToString();
                row[6] = "0";

                tabledgv.Rows.Add(row);
            }
            dgvInfo.DataSource = tabledgv;
        }

        #endregion

        #region  ---- Add custom debug item ---- 

       
        /// <summary>
        /// Same pairing as addTable_RunInfo_new with a split of 22, so at least 44 keys are needed.
        /// Row 0 pairs key 0 with key 22.
        /// </summary>
        public void addTable_DebugInfo_new(DataTable tabledgv)
        {
            Hashtable hashInfo = LanType.getDebugViewHash_new();
            var keyscoll = new ArrayList(hashInfo.Keys);
            keyscoll.Sort();
            for (int i = 0; i < 22; ++i)
            {
                row = tabledgv.NewRow();
                row[0] = keyscoll[i];
                row[1] = hashInfo[keyscoll[i]].ToString();
                row[2] = "0";
                row[3] = "";
                row[4] = (int)keyscoll[i + 22];
                row[5] = hashInfo[keyscoll[i + 22]].ToString();
                row[6] = "0";

                tabledgv.Rows.Add(row);
            }
            dgvDebug.DataSource = tabledgv;
        }

        #endregion

        #region ---- Add custom debug item datagridview ---- 

        /// <summary>
        /// Same seven-column layout as the run-info table. The table is filled and bound first,
        /// then styled by newDebugDgvStyle.
        /// </summary>
        private void initalDgvDebugInfo_new(DataTable tabledgv)
        {
            try
            {
                #region Add Custom debug items

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.Int32");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_no", "");
                tabledgv.Columns.Add(column);

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = LanType.getText("column_pointname", "");
                tabledgv.Columns.Add(column);
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_value", "");
                tabledgv.Columns.Add(column);

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;

                column.ColumnName = "";
                tabledgv.Columns.Add(column);
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.Int32");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_no", "") + " ";
                tabledgv.Columns.Add(column);

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = LanType.getText("column_pointname", "") + " ";
                tabledgv.Columns.Add(column);

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_value", "") + " ";
                tabledgv.Columns.Add(column);

                #endregion

                addTable_DebugInfo_new(tabledgv);
                newDebugDgvStyle();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                iConfig.LOG.LogOut.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Makes every debug column read-only, white and fixed-width. Any exception, such as the
        /// grid having fewer than seven columns, is swallowed.
        /// </summary>
        private void newDebugDgvStyle()
        {
            try
            {
                dgvDebug.Columns[0].ReadOnly = true;
                dgvDebug.Columns[1].ReadOnly = true;
                dgvDebug.Columns[2].ReadOnly = true;
                dgvDebug.Columns[3].ReadOnly = true;
                dgvDebug.Columns[4].ReadOnly = true;
                dgvDebug.Columns[5].ReadOnly = true;
                dgvDebug.Columns[6].ReadOnly = true;

                #region Debug Items Style
                DataGridViewCellStyle p = new DataGridViewCellStyle();
                p.BackColor = Color.White;
                dgvDebug.Columns[0].DefaultCellStyle = p;
                dgvDebug.Columns[1].DefaultCellStyle = p;
                dgvDebug.Columns[2].DefaultCellStyle = p;
                dgvDebug.Columns[3].DefaultCellStyle = p;
                dgvDebug.Columns[4].DefaultCellStyle = p;
                dgvDebug.Columns[5].DefaultCellStyle = p;
                dgvDebug.Columns[6].DefaultCellStyle = p;

                dgvDebug.Columns[0].Width = 24;
                dgvDebug.Columns[1].Width = 100;
                dgvDebug.Columns[2].Width = 80;
                dgvDebug.Columns[3].Width = dgvDebug.Columns[3].MinimumWidth;
                dgvDebug.Columns[4].Width = 24;
                dgvDebug.Columns[5].Width = 100;
                dgvDebug.Columns[6].Width = 90;
                dgvDebug.Columns[3].HeaderText = "";


                #endregion

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Classifies every device in hashdev as new or old type. It returns "unionDevs" after a
        /// warning when both kinds are present, "newDevs" or "oldDevs" when only one kind is
        /// present, and an empty string when there are no devices.
        /// </summary>
        public string isCheckProtocolUnion()
        {
            string dodevs = "";
            ArrayList all_pcol = new ArrayList(Models.devCommon.hashdev.Keys);
            int CounNewPcol = 0;
            int CounOldPcol = 0;
            if (all_pcol.Count > 0)
            {
                Device Dev = null;
                foreach (int key in all_pcol)
                {
                    Console.WriteLine("did:------------ " + key);
                    Dev = (Device)Models.devCommon.hashdev[key];
                    if(Common.gvs.isNewDevtype( Dev.Devtype))
                        CounNewPcol++;
                    else
                        CounOldPcol++;
                }

                if (CounNewPcol > 0 && CounOldPcol > 0)
                {
                    MessageBox.Show(LanType.getText("msgDevJoinCheck",""));
                    dodevs = "unionDevs";
                }
                else if (CounNewPcol > 0 && CounOldPcol == 0)
                {
                    dodevs = "newDevs";
                }
                else if (CounNewPcol == 0 && CounOldPcol > 0)
                {
                    dodevs = "oldDevs";
                }



            }
            return dodevs;            
        }

        #endregion

        /// <summary>
        /// Sends one frame and never returns data: res stays null on every path. chWork is created
        /// on first use and reused afterwards, except that it is replaced by a UDP channel whenever
        /// the network channel is active and byte 6 of the frame is zero.
        /// </summary>
        public byte[] SendControlBytes_noreply(byte[] sendbytes, string ip = "")
        {
            byte[] res = null;
            iConfig.Channel.ChannelAdapter.ChannelMode mode = (LanType.channeltype==0?iConfig.Channel.ChannelAdapter.ChannelMode.TcpClient: iConfig.Channel.ChannelAdapter.ChannelMode.SerialPort);
            if (chWork == null)
            {
                // Byte 6 is read only in network mode, because && short-circuits, so serial frames
                // need not be that long.
                if (mode== iConfig.Channel.ChannelAdapter.ChannelMode.TcpClient&&sendbytes[6] == 0 )
                {
                    chWork = new iConfig.Channel.ChannelAdapter(iConfig.Channel.ChannelAdapter.ChannelMode.Udp);
                }
                else
                    chWork = new iConfig.Channel.ChannelAdapter(mode);
            }
            else if (mode == iConfig.Channel.ChannelAdapter.ChannelMode.TcpClient && sendbytes[6] == 0)
            {
                mode = iConfig.Channel.ChannelAdapter.ChannelMode.Udp;
                chWork = new iConfig.Channel.ChannelAdapter(mode);
            }
            if (mode == iConfig.Channel.ChannelAdapter.ChannelMode.SerialPort)
            {
                // Serial sends use the port settings from searchobj. If init or open fails,
                // nothing is written, but the channel is still closed below.
                if (chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits))
                {
                    if(chWork.openChannel())
                    {
                        chWork.writeData(sendbytes);
                        if(sendbytes[0] == 0)
                        {
                            chWork.closeChannel();
                            return res;
                        }
                    }
                }
               
            }
            else if (mode == iConfig.Channel.ChannelAdapter.ChannelMode.TcpClient)
            {
                // TCP uses the caller's ip on port 502. The UDP path below does not use ip.
                if(chWork.initNetProperties(ip, true, 502))
                {
                    if(chWork.openChannel())
                    {
                        chWork.writeData(sendbytes);
                    }
                }
            }else if(mode== iConfig.Channel.ChannelAdapter.ChannelMode.Udp)
            {
                if (chWork.InitalUDP(502))
                {
                    chWork.writeData(sendbytes);
                }
            }

            // The channel is closed after every send, whichever mode was used.
            chWork.closeChannel();

            return res;
        }


       



        private void flowLayoutPanel19_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel19);
        }

        private void flowLayoutPanel20_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel20);
        }

        private void flowLayoutPanel21_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel21);
        }

        private void flowLayoutPanel22_SizeChanged(object sender, EventArgs e)
        {
            flowLayoutAutoSize(this.flowLayoutPanel22);
        }

        /// <summary>
        /// Maps tab page indices 14, 1 and 6 to their toolbar buttons. Any other index leaves the
        /// highlight unchanged.
        /// </summary>
        public void setChecked_Delegate(int tpgindex)
        {
            if (tpgindex == 14)
            {
                setChecked(toolStripButton1);
            }
            else if (tpgindex == 1)
            {
                setChecked(tsbSearch);
            }
            else if(tpgindex == 6)
            {
                setChecked(tsbInfoView);
            }
        }

        /// <summary>
        /// Matches toolbar items by Name: the match gets the green background and every other item
        /// becomes transparent.
        /// </summary>
        private void setChecked(ToolStripButton tsbutton)
        {
            

            foreach (ToolStripButton btn in toolStrip1.Items)
            {
                Console.WriteLine(btn.Name);
                if (btn.Name == tsbutton.Name)
                {
                 

                    btn.BackColor = Color.FromArgb(68, 204, 20);
                }
                else
                {
                    btn.BackColor = Color.Transparent;
                }
            }
           

        }







        /// <summary>
        /// Releases designer components only when called with disposing true, then defers to
        /// Form.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }






    }
}
