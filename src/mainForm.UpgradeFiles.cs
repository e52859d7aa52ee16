/*
 * Manages the firmware-upgrade side of the main form, starting with a grid that holds one selected
 * .sgu file and a result grid with one row per device. Choosing a file parses it for device type,
 * internal version and external version, and refuses a file whose external version is already
 * listed. File paths and IAP settings are stored in and restored from
 * Config\SystemMemoParameters.ini. UpgradeMethod reads each selected device's current firmware
 * version, reloads settings into a fresh objDevSearchList, disables the controls and fills the
 * result rows, then starts the Iapshow thread. readAllMcu_selected and showUpResultFirst both
 * reverse listNodes in place, so they must run as a pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IapAtributeAnaly;
using Device_Manager;
using Common;
using iConfig.Common;
using iConfig.LOG;
using iConfig.Models;
using iConfig.Protocol;
using iConfig.Language;
using ipTextbox;

namespace iConfig
{
    public partial class mainForm : Form
    {
        /// <summary>
        /// Signature memoEditAppend uses to post itself back onto the UI thread when it is called
        /// from a worker thread.
        /// </summary>
        public delegate void memoEditAppendDelegate(string sText, int iribox);
        private ClassSguAnaly classAnaly = new ClassSguAnaly();
        private UdpManager classUDPmanager;
        public fatherUpData classupdate;
        private updateManager classupdateManager;
        private DataColumn column_up;
        private DataGridViewButtonColumn columnbtn = new DataGridViewButtonColumn();
        private DataRow row_up;
        private DataGridViewTextBoxColumn ColumnProgress = new DataGridViewTextBoxColumn { Name = "Time" };
        private DataTable ResultUp_table = new DataTable();
        private DataTable onlineUp_table = new DataTable();
        private List<nodeup> listUpDev = new List<nodeup>();
        public ClassDeviceSearchList objDevSearchList = new ClassDeviceSearchList(1);
        private Thread thIapFun, thIapshow, thstop;
        public bool bAdjustBaund = false;
        public bool bIsUpdate = false;
        public int[] formupstate = new int[0];     //每台设备的升级结果：1 失败，4 成功
        public bool startNetIoUpgrade = false;
        private DateTime dTimeStart;
        private int proMaximum = 100, proSupPackLen = 5;   //进度满值，留给补包/结束阶段的部分
        public string strUnknow = "unknow";
        private string oneCurrentIp = "";
        private bool isOneTimeUpFile = false;
        private FormWaiting fWait;
        public bool messageReturn = false;

        /// <summary>
        /// Builds the five bound columns of onlineUp_table and appends a button column to
        /// dataGridViewUP. Column indexes 0–5 are used by position elsewhere: 3 holds the external
        /// version, 4 the file path and 5 the delete button. Any failure is logged, not thrown.
        /// </summary>
        private void MakeSoftUp_tableDisplay()
        {
            try
            {
                //onlineUp_table
                column_up = new DataColumn();
                column_up.DataType = System.Type.GetType("System.Int32");
                column_up.DefaultValue = 1;
                column_up.ColumnName = LanType.getText("column_no"); // "序号";           
                onlineUp_table.Columns.Add(column_up);

                column_up = new DataColumn();
                column_up.DataType = System.Type.GetType("System.String");
                column_up.DefaultValue = "";
                column_up.ColumnName = LanType.getText("column_type"); //"类型";           
                onlineUp_table.Columns.Add(column_up);

                column_up = new DataColumn();
                column_up.DataType = System.Type.GetType("System.String");
                column_up.DefaultValue = "";
                column_up.ColumnName = LanType.getText("msgUpTabDevVer"); //"设备内部版本"; 
                onlineUp_table.Columns.Add(column_up);

                column_up = new DataColumn();
                column_up.DataType = System.Type.GetType("System.String");
                column_up.DefaultValue = 1;
                column_up.ColumnName = LanType.getText("msgUpTabAppVer"); // "设备外部版本";          
                onlineUp_table.Columns.Add(column_up);

                column_up = new DataColumn();
                column_up.DataType = System.Type.GetType("System.String");
                column_up.DefaultValue = 1;
                column_up.ColumnName = LanType.getText("msgUpTabPath");
                onlineUp_table.Columns.Add(column_up);

                // The button column is not bound to any onlineUp_table column. Its cell text is
                // set per row by addFileSelect and readSystemIapCfg.
                columnbtn.DataPropertyName = LanType.getText("msgOperating");
                columnbtn.HeaderText = LanType.getText("msgOperating");
                columnbtn.FlatStyle = FlatStyle.Standard;
                columnbtn.Width = 20;

                //dataGridViewUP
                dataGridViewUP.DataSource = onlineUp_table;
                // The button column is added after DataSource is bound, so it lands at index 5,
                // after the five bound columns. dataGridViewUP_CellClick and the row-adding code
                // rely on that index.
                dataGridViewUP.Columns.Add(columnbtn);
                DataGridViewCellStyle dgvStype = new DataGridViewCellStyle();
                dgvStype.BackColor = Color.White;

                dataGridViewUP.Columns[0].DefaultCellStyle = dgvStype;
                dataGridViewUP.Columns[1].DefaultCellStyle = dgvStype;
                dataGridViewUP.Columns[2].DefaultCellStyle = dgvStype;
                dataGridViewUP.Columns[3].DefaultCellStyle = dgvStype;
                dataGridViewUP.Columns[4].DefaultCellStyle = dgvStype;
                dataGridViewUP.Columns[5].DefaultCellStyle = dgvStype;

                dataGridViewUP.Columns[0].ReadOnly = true;
                dataGridViewUP.Columns[1].ReadOnly = true;
                dataGridViewUP.Columns[2].ReadOnly = true;
                dataGridViewUP.Columns[3].ReadOnly = true;
                dataGridViewUP.Columns[4].ReadOnly = true;
                dataGridViewUP.Columns[5].ReadOnly = true;

                dataGridViewUP.Columns[0].Width = 80;
                dataGridViewUP.Columns[1].Width = 120;
                dataGridViewUP.Columns[2].Width = 140;
                dataGridViewUP.Columns[3].Width = 200;
                dataGridViewUP.Columns[4].Width = 330;
                dataGridViewUP.Columns[5].Width = 80;
            }
            catch (Exception ex)
            {
                LogOut.Error("MakeDataTableAndDisplay():  " + ex.ToString());
                Console.WriteLine("MakeDataTableAndDisplay():  " + ex.ToString());
            }
        }
        /// <summary>
        /// Only one file may be listed. Answering Yes removes row 0 before the dialog opens, so
        /// cancelling the dialog afterwards leaves the grid empty. Answering No leaves the grid
        /// unchanged.
        /// </summary>
        void btnAddFile_Click(object sender, EventArgs e)
        {
            if (dataGridViewUP.Rows.Count > 0)
            {
                if (MessageBox.Show("You can only have one firmware upgrade file. Please delete the existing one first, then add a new one.", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    onlineUp_table.Rows.RemoveAt(0);
                    addFileSelect();
                }
            }
            else
            {
                addFileSelect();
            }
        }

        //删除行
        void dataGridViewUP_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                //点击删除
                if (e.ColumnIndex == 5)
                {
                    // Clicking the header of column 5 gives RowIndex -1, so RemoveAt throws and
                    // the catch below logs it.
                    onlineUp_table.Rows.RemoveAt(e.RowIndex);
                }

            }
            catch (Exception ex)
            {
                LogOut.Error(ex.ToString());
            }
        }
        /// <summary>
        /// Clears only the upgrade log box. The saved log file is not affected.
        /// </summary>
        void button3_Click(object sender, EventArgs e)
        {
            richTextBoxIap.Clear();
        }

        #region 生成记录表
        /// <summary>
        /// Creates seven bound result columns, then appends the unbound progress column, which
        /// becomes index 7. Columns 4 to 6 (interval, info and SN) start hidden.
        /// </summary>
        private void MakeInitUpTabel()
        {
            ResultUp_table.Columns.Add(new DataColumn(LanType.getText("msgCommDevice", "设备"), System.Type.GetType("System.String")));
            ResultUp_table.Columns.Add(new DataColumn(LanType.getText("msgUpBefVer", "升级前版本"), System.Type.GetType("System.String")));
            ResultUp_table.Columns.Add(new DataColumn(LanType.getText("msgUpAftVer", "升级后版本"), System.Type.GetType("System.String")));
            ResultUp_table.Columns.Add(new DataColumn(LanType.getText("msgUpReTime", "剩余时间"), System.Type.GetType("System.String")));
            ResultUp_table.Columns.Add(new DataColumn(LanType.getText("msgUpToTime", "时间统计"), System.Type.GetType("System.String")));
            ResultUp_table.Columns.Add(new DataColumn(LanType.getText("msgUpTabResult", "升级结果"), System.Type.GetType("System.String")));
            ResultUp_table.Columns.Add(new DataColumn("SN", System.Type.GetType("System.String")));

            dgvResult.DataSource = ResultUp_table;
            ColumnProgress.HeaderText = LanType.getText("msgUpProgress", "");
            dgvResult.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvResult.Columns.Add(ColumnProgress);
            string[] names = { "device", "before_UPver", "after_UPver", "Step", "upgrade_interval", "upgrade_info", "SN" };
            // Each bound column gets a fixed internal name so other code can address it by name
            // whatever the localized header is. The header is re-assigned first, per the existing
            // note about Mono.
            for (int i = 0; i < names.Length; i++) { dgvResult.Columns[i].HeaderText = dgvResult.Columns[i].HeaderText; dgvResult.Columns[i].Name = names[i]; }   //先定标题：Mono 里列改名后标题随之改变
            DataGridViewCellStyle dgvStype = new DataGridViewCellStyle();
            dgvStype.BackColor = Color.White;
            dgvResult.Columns[0].DefaultCellStyle = dgvStype;
            dgvResult.Columns[1].DefaultCellStyle = dgvStype;
            dgvResult.Columns[2].DefaultCellStyle = dgvStype;
            dgvResult.Columns[3].DefaultCellStyle = dgvStype;
            dgvResult.Columns[4].DefaultCellStyle = dgvStype;
            dgvResult.Columns[5].DefaultCellStyle = dgvStype;
            dgvResult.Columns[6].DefaultCellStyle = dgvStype;

            DataGridViewCellStyle dgvStype1 = new DataGridViewCellStyle();
            dgvStype1.BackColor = Color.White;
            dgvStype1.ForeColor = Color.DarkOrange;
            dgvResult.Columns[7].DefaultCellStyle = dgvStype1;


            dgvResult.Columns[4].Visible = false;
            dgvResult.Columns[5].Visible = false;
            dgvResult.Columns[6].Visible = false;

            // Channel type 0 is the network path (MCURead uses the _net command for it), and that
            // path gets a wider device column.
            if (LanType.channeltype == 0)
            {
                dgvResult.Columns[0].Width = 130;
            }
            else
            {
                dgvResult.Columns[0].Width = 100;
            }
            dgvResult.Columns[1].Width = 200;
            dgvResult.Columns[2].Width = 200;
            dgvResult.Columns[3].Width = 150;
            dgvResult.Columns[4].Width = 200;
            dgvResult.Columns[5].Width = 130;
            dgvResult.Columns[7].Width = 280;

            // The loop bound of 8 covers the seven bound columns plus the progress column.
            for (int i = 0; i < 8; i++)
            {
                dgvResult.Columns[i].ReadOnly = true;
            }


        }

        private void timerUpgrade_Tick(object sender, EventArgs e)
        {

        }

        #endregion

        #region 选择固件文件
        /// <summary>
        /// Lets the user pick a .sgu file. sguAnaly unpacks it, and getSguAppVer reads its info
        /// using a .txt file named after the .sgu in the startup folder. aryInfo supplies [0] the
        /// internal version, [2] the external version and [3] the type.
        /// </summary>
        private void addFileSelect()
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "SGU|*.sgu";
                if (ofd.ShowDialog() == DialogResult.Cancel) return;
                string path = ofd.FileName;
                if (path == "") return;

                string[] ss  = Device_Manager.SguFileCls.sguAnaly(path,Application.StartupPath);
                string[] aryInfo = classAnaly.getSguAppVer(ss[0], ss[1],ss[2], Application.StartupPath + "\\" + getSguName(path) + ".txt");
                // Keeps only the text before the first NUL, so padding in the version field does
                // not break comparisons or display.
                aryInfo[2] = aryInfo[2].Split('\0')[0];
                // Versions containing "V" are reduced with sGetVersionPre. The listed rows get the
                // same reduction below, so both sides are compared in the same form.
                string newAppVer = aryInfo[2].Contains("V") ? classAnaly.sGetVersionPre(aryInfo[2]) : aryInfo[2];
                for (int i = 0; i < dataGridViewUP.Rows.Count; i++)
                {
                    string oldAppVer = dataGridViewUP.Rows[i].Cells[3].Value.ToString();
                    string strVerExit = oldAppVer.Contains("V") ? classAnaly.sGetVersionPre(oldAppVer) : oldAppVer;
                    if (strVerExit == newAppVer)
                    {
                        // Substring drops the last two characters of the version for display. A
                        // version shorter than two characters makes it throw, and the catch then
                        // shows "File error".
                        MessageBox.Show("'" + newAppVer.Substring(0, newAppVer.Length - 2) + "' —— " + LanType.getText("msgUpVerExist"));
                        return;
                    }
                }

                row_up = onlineUp_table.NewRow();
                // Numbers the row one above the last row's number. With rows numbered 1 and 2 the
                // new row gets 3, and in an empty grid it gets 1.
                row_up[0] = dataGridViewUP.Rows.Count == 0 ? 1 : Convert.ToInt16(dataGridViewUP.Rows[dataGridViewUP.Rows.Count - 1].Cells[0].Value) + 1;
                row_up[1] = aryInfo[3];
                row_up[2] = aryInfo[0];      //设备内部版本  V1.01-1
                row_up[3] = aryInfo[2];      //设备外部版本  V1.01.080311.01_a122
                row_up[4] = path;
                onlineUp_table.Rows.Add(row_up);
                // The new row is the last grid row, so its button cell receives the localized
                // delete text.
                dataGridViewUP.Rows[dataGridViewUP.RowCount - 1].Cells[5].Value = LanType.getText("msgDeleteFile");
                dataGridViewUP.DataSource = onlineUp_table;
            }
            catch (Exception ec)
            {
                // Any failure, from parsing, reading the info file or the version handling, ends
                // with this generic message and adds no row.
                MessageBox.Show("File error");
            }


        }
       
        /// <summary>
        /// Writes to the log box by mode: 2 always appends, 1 appends only when iLogMode is 1
        /// (detailed logging), and 3 replaces the whole text. Other values do nothing. Off the UI
        /// thread the call is queued with BeginInvoke and returns before the text appears.
        /// </summary>
        public void memoEditAppend(string sText, int iribox)
        {
            if (richTextBoxIap.InvokeRequired == false)
            {
                if (iribox == 2)
                {
                    richTextBoxIap.AppendText(sText + "\r\n");
                }
                else if (objDevSearchList.objIapCfgInfo.iLogMode == 1 && iribox == 1) //带明细信息
                {
                    richTextBoxIap.AppendText(sText+"\r\n");
                }
                else if (iribox == 3)
                {
                    richTextBoxIap.Text = sText + "\r\n";
                }
            }
            else
            {

                memoEditAppendDelegate md = new memoEditAppendDelegate(memoEditAppend);
                this.BeginInvoke(md, new object[] { sText, iribox });
            }
        }

        #endregion

        #region 从SGU文件获取名称
        /// <summary>
        /// Returns the file name without folder or extension, keeping the original case. For
        /// example, "C:\fw\Dev_A.SGU" is searched in lower case, giving pos1 = 5 and pos2 = 11, so
        /// the result is "Dev_A". A path without ".sgu" gives pos2 = -1, and Substring then throws.
        /// </summary>
        private string getSguName(string sgufile)
        {
            string path = sgufile.ToLower();
            int pos1 = Math.Max(path.LastIndexOf("\\"), path.LastIndexOf("/"));
            int pos2 = path.LastIndexOf(".sgu");
            string name = sgufile.Substring(pos1 + 1, pos2 - pos1 - 1);
            return name;
        }
        #endregion

        #region 保存日志输出
        /// <summary>
        /// Writes the log text to the chosen file, turning each line feed into CR LF.
        /// </summary>
        void btnSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Text file|*.txt";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                StreamWriter sw = System.IO.File.CreateText(sfd.FileName);
                string str = this.richTextBoxIap.Text;
                str = str.Replace("\n", "\r\n");
                sw.Write(str);
                sw.Flush();
                sw.Close();
            }
        }
        #endregion

        #region 保存和读取升级参数文件
        /// <summary>
        /// SGU文件保存
        /// </summary>
        private void saveSystemIapCfg()
        {
            // Joins all listed paths with ";" and drops the trailing separator, so rows "a.sgu"
            // and "b.sgu" are stored as "a.sgu;b.sgu". An empty grid writes nothing, so the
            // previously stored value stays.
            string cfgpath = Application.StartupPath + "\\Config\\SystemMemoParameters.ini";
            string filenames = "";
            for (int i = 0; i < dataGridViewUP.Rows.Count; i++)
            {
                filenames += dataGridViewUP.Rows[i].Cells[4].Value.ToString() + ";";
            }
            if (filenames != "") global::Common.ClassINI.IniWriteValue("IAP", "SGUFilePath", filenames.Substring(0, filenames.Length - 1), cfgpath);
        }

        /// <summary>
        /// Restores stored files only when the grid is empty, and silently skips paths that no
        /// longer exist. It then loads the five IAP settings into objDevSearchList.objIapCfgInfo. A
        /// blank setting leaves the current value, and a non-numeric one throws, which skips every
        /// setting after it.
        /// </summary>
        private void readSystemIapCfg()
        {
            try
            {
                string cfgpath = Application.StartupPath + "\\Config\\SystemMemoParameters.ini";
                string sguFiles = global::Common.ClassINI.IniReadValue("IAP", "SGUFilePath", cfgpath);
                if (sguFiles != "")
                {
                    string[] arySguFiles = sguFiles.Split(';');
                    if (dataGridViewUP.Rows.Count == 0)
                    {
                        for (int i = 0; i < arySguFiles.Length; i++) //最多只有一个文件
                        {
                            if (System.IO.File.Exists(arySguFiles[i]))
                            {
                                string[] ss = Device_Manager.SguFileCls.sguAnaly(arySguFiles[i], Application.StartupPath);
                                string[] aryInfo = classAnaly.getSguAppVer(ss[0], ss[1], ss[2], Application.StartupPath + "\\" + getSguName(arySguFiles[i]) + ".txt");
                                aryInfo[2] = aryInfo[2].Split('\0')[0];
                                DataRow rowSgu = onlineUp_table.NewRow();
                                // Numbers restored rows by their position, so they are 1-based in
                                // load order.
                                rowSgu[0] = dataGridViewUP.Rows.Count + 1;
                                rowSgu[1] = aryInfo[3]; //类型
                                rowSgu[2] = aryInfo[0]; //设备内部版本  V1.01-1
                                rowSgu[3] = aryInfo[2]; //设备外部版本  V1.01.080311.01_a122
                                rowSgu[4] = arySguFiles[i];
                                onlineUp_table.Rows.Add(rowSgu);
                                // Each restored row is the last grid row when it is added, so its
                                // button cell receives the delete text.
                                dataGridViewUP.Rows[dataGridViewUP.RowCount - 1].Cells[5].Value = LanType.getText("msgDeleteFile");
                            }
                        }
                        dataGridViewUP.DataSource = onlineUp_table;
                    }
                }

                string strlogMode = global::Common.ClassINI.IniReadValue("IAP", "iLogMode", Application.StartupPath + "\\Config\\SystemMemoParameters.ini");
                string strBaudRate = global::Common.ClassINI.IniReadValue("IAP", "iBaudRate", Application.StartupPath + "\\Config\\SystemMemoParameters.ini");
                string strisAllowAdjustBaud = global::Common.ClassINI.IniReadValue("IAP", "isAllowAdjustBaud", Application.StartupPath + "\\Config\\SystemMemoParameters.ini");
                string strreSentPackNum = global::Common.ClassINI.IniReadValue("IAP", "ireSentPackNum", Application.StartupPath + "\\Config\\SystemMemoParameters.ini");
                string strBroadcastInterval = global::Common.ClassINI.IniReadValue("IAP", "iBroadcastInterval", Application.StartupPath + "\\Config\\SystemMemoParameters.ini");
                // Each setting is applied only when its INI value is non-empty, so a missing key
                // keeps the field's existing value.
                if (objDevSearchList != null)
                {
                    if (strlogMode != "") objDevSearchList.objIapCfgInfo.iLogMode = Convert.ToInt32(strlogMode);
                    if (strBaudRate != "") objDevSearchList.objIapCfgInfo.iBaudRate = Convert.ToInt32(strBaudRate);
                    if (strisAllowAdjustBaud != "") objDevSearchList.objIapCfgInfo.isAllowAdjustBaud = strisAllowAdjustBaud.ToLower() == "true";
                    if (strreSentPackNum != "") objDevSearchList.objIapCfgInfo.ireSentPackNum = Convert.ToInt32(strreSentPackNum);
                    if (strBroadcastInterval != "") objDevSearchList.objIapCfgInfo.iBroadcastInterval = Convert.ToInt32(strBroadcastInterval);
                }
            }
            catch (Exception ex)
            {
                LogOut.Error(ex.ToString());
            }
        }


        #endregion



        #region 升级方法
        /// <summary>
        /// Runs the pre-upgrade steps in a fixed order. It stops at once if no file is listed.
        /// rgAddr is the register address used to read each selected device's version, and that
        /// read runs on the calling thread with a 100 ms pause per device.
        /// </summary>
        private void UpgradeMethod(int rgAddr)
        {
            if (dataGridViewUP.Rows.Count == 0)
            {
                MessageBox.Show(LanType.getText("msgUpNoFile"));
                return;
            }
            readAllMcu_selected(rgAddr);                        
            memoEditAppend(LanType.getText("msgReadMcuVer"), 2);

            // Replaces objDevSearchList with a new instance before readSystemIapCfg, so the
            // settings read next go into the new object.
            if (LanType.channeltype == 0)
            {
                objDevSearchList = new ClassDeviceSearchList(1);
            }
            else
            {
                objDevSearchList = new ClassDeviceSearchList(1);
            }
            readSystemIapCfg();
            try
            {
                // iapBtnEnable uses Invoke, so the controls are disabled before the result table
                // is rebuilt.
                iapBtnEnable(false);
                ResultUp_table.Rows.Clear();
                showUpResultFirst();
                // Only setup errors reach the catch below and re-enable the controls. Errors
                // inside the Iapshow thread do not.
                thIapshow = new Thread(new ThreadStart(Iapshow));
                thIapshow.Start();

            }
            catch (Exception er)
            {
                richTextBoxIap.AppendText("\nUpgrade failure, exit.");
                LogOut.Error("BtnIapStart wrong.\r\n" + er.ToString());
                iapBtnEnable(true);
            }
        }
        //上电显示升级结果，所有设备升级前显示
        private void showUpResultFirst()
        {
            // Gathers every selected device into one nodeup holding one nodeupinfo. Each node
            // whose text contains "#" adds a result row (node text and SN) plus its address and
            // Device to the lists. snodeName and psn are overwritten for each device, so the last
            // device's values remain.
            listUpDev = new List<nodeup>();
            nodeup _snode = new nodeup();                 //存储exvenue下面对应devtype名字的节点
            nodeupinfo nodeotherstore = new nodeupinfo(); //存储两层节点余下的子节点
            nodeotherstore.ilevel = 0;
            _snode.nodeOther.Add(nodeotherstore);

            // Undoes the reversal made in readAllMcu_selected, so the result rows follow
            // listNodes' original order.
            listNodes.Reverse();
            for (int i = 0; i < listNodes.Count; i++)
            {
                string nodetext = listNodes[i].Text;
                if (nodetext.Contains("#"))
                {
                    //根据节点text获取设备
                    string sn = nodetext;
                    Device dev = (Device)listNodes[i].Tag;

                    DataRow row_result = ResultUp_table.NewRow();
                    row_result[0] = nodetext;
                    row_result[6] = dev.Sn;
                    _snode.snodeName = classAnaly.sGetVersionMid(dev.BeforeUpVer);//类型存储前两个版本
                    nodeotherstore.psn = dev.Devtype;
                    nodeotherstore.arySnList.Add(dev.Addr.ToString());
                    nodeotherstore.aryNameList.Add(dev);
                    ResultUp_table.Rows.Add(row_result);
                }
            }
            listUpDev.Add(_snode);
            // On channel 0, more than one selected device sets iUpType to 1. A single device or
            // the other channel leaves it at its default.
            if (nodeotherstore.arySnList.Count > 1 && LanType.channeltype == 0)
            {
                nodeotherstore.iUpType = 1;
            }
            dgvResult.DataSource = ResultUp_table;
            // During an upgrade the interval and info columns are hidden, and the step and
            // progress columns are shown.
            dgvResult.Columns[5].Visible = false;
            dgvResult.Columns[4].Visible = false;

            dgvResult.Columns[7].Visible = true;
            dgvResult.Columns[3].Visible = true;
        }
        //升级前工作，控件使能
        private void iapBtnEnable(bool bstate)
        {
            // Invoke is synchronous, so the controls are in the new state before this returns,
            // whichever thread calls it.
            this.Invoke(new MethodInvoker(
                delegate()
                {
                    btnAddFile.Enabled = dataGridViewUP.Enabled = radioButtonHMI.Enabled = radioButtonDSP.Enabled = radioButtonNETIO.Enabled = bstate;
                    btnSave.Enabled = btnClsLog.Enabled = bstate;
                }));

        }
        #endregion

        #region 读取所有设备的版本号
        /// <summary>
        /// Unlike readAllMcu_selected, reads the version of every device in both levels of
        /// devCommon.treeHash, and sets only BeforeUpVer.
        /// </summary>
        private void readAllMcu(int rgaddr)
        {
            //第一层
            foreach (DictionaryEntry keyValuePair_exvenue in devCommon.treeHash)
            {
                TreeTypeObj liename = (TreeTypeObj)keyValuePair_exvenue.Value;
                foreach (DictionaryEntry keyValuePair_sn in liename.devicesHash)
                {
                    Device devInLie = (Device)keyValuePair_sn.Value;
                    devInLie.BeforeUpVer = btnReadMCU(devInLie.Addr, rgaddr, devInLie.Ipaddr);
                    Thread.Sleep(100);
                }
            }
        }

        private void readAllMcu_selected(int rgaddr)
        {
      
            // Reverses listNodes in place. showUpResultFirst reverses it back, so the two must be
            // called together.
            listNodes.Reverse();
            for (int i = 0; i < listNodes.Count; i++)
            {
                string nodetext = listNodes[i].Text;
                if (nodetext.Contains("#"))
                {
                    //根据节点text获取设备
                    Device devInLie = (Device)listNodes[i].Tag;
                    // A failed read stores "" as both the current and the pre-upgrade version.
                    // oneCurrentIp ends up holding the last selected device's IP.
                    devInLie.sVersion = devInLie.BeforeUpVer = btnReadMCU(devInLie.Addr, rgaddr, devInLie.Ipaddr);
                    oneCurrentIp = devInLie.Ipaddr;
                    Thread.Sleep(100);
                }
            }       
        }

        /// <summary>
        /// Builds the read request, logs it in hex, sends it through ReadBytes to the given IP and
        /// parses the reply. Any exception returns "", which looks the same as a device that
        /// reported no version.
        /// </summary>
        private string btnReadMCU(int modbusaddr, int rgAddr, string ip = "")
        {
            try
            {
                Console.WriteLine("读固件版本：");
                byte[] sendbyte = MCURead((byte)modbusaddr, rgAddr);
                string headerValue = BitConverter.ToString(sendbyte).Replace('-', ' ');
                Console.WriteLine(headerValue);
                byte[] recbyte = gvs.mainfrm.ReadBytes(sendbyte, ip);
                Console.WriteLine("固件版本报文：" + BitConverter.ToString(recbyte).Replace('-', ' '));
                return MCUparseData(recbyte);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LogOut.Error(ex.ToString());
                return "";
            }
        }
        /// <summary>
        /// Picks the serial (channel 1) or network (channel 0) form of the same read request,
        /// converting the one-based rgAddr to a zero-based offset. Any other channel type returns
        /// an empty array.
        /// </summary>
        private byte[] MCURead(byte addr, int rgAddr)
        {
            byte[] senddata = { };
            switch (LanType.channeltype)
            {
                case 1:
                    senddata = proMgr.getCmdReadData2(addr, 4, rgAddr - 1, 00, 15);
                    break;
                case 0:
                    senddata = proMgr.getCmdReadData2_net(addr, 4, rgAddr - 1, 00, 15);
                    break;
            }
            return senddata;
        }

        /// <summary>
        /// Accepts the reply only when CRC16 over the whole frame, with its CRC included, returns
        /// 0. Frames shorter than 7 bytes give "". The version is the 30 bytes starting at offset
        /// 3, so a frame shorter than 33 bytes throws here and btnReadMCU returns "".
        /// </summary>
        private string MCUparseData(byte[] parabyte)
        {
            string sReturn = "";
            if (proMgr.CRC16(parabyte) == 0)
            {
                if (parabyte.Length < 7) { return ""; }
                byte[] aryVerMcu = new byte[30];
                for (int i = 0; i <= 29; i++)
                {
                    aryVerMcu[i] = parabyte[3 + i];
                }
                // NULs become spaces and are trimmed, so "V1.01" followed by NUL padding becomes
                // "V1.01".
                sReturn = Encoding.UTF8.GetString(aryVerMcu).Replace('\x00', ' ').Trim();
            }
            return sReturn;
        }
        #endregion





        /// <summary>
        /// Thread entry point that hands the shared classupdate to the update manager.
        /// </summary>
        private void thUpgrade()
        {
            classupdateManager.updatestart(classupdate);
        }

        /// <summary>
        /// Thread entry point that hands the shared classupdate to the UDP manager.
        /// </summary>
        private void thUpgradeUDP()
        {
            classUDPmanager.updatestart(classupdate);
        }
    }
}
