/*
 * Main window of a device configuration tool for inverters reached over a serial port or the
 * network. On construction it reads the login passwords from SQLite and loads the device
 * catalogue. On Load it rebuilds the last saved devices into the shared hashes in devCommon, the
 * grid's DataTable and a three-level tree (channel, type, device), then shows the login dialog.
 * The user checks rows to delete them, or edits addresses and IPs and submits them. A worker
 * thread sends those changes while a modal wait form keeps the UI responsive. Tree checks decide
 * which device the tab pages act on, and the Invoke-based helpers let other threads update the
 * grid and status controls.
 */
using iConfig.Common;
using iConfig.Controls;
using iConfig.Language;
using iConfig.LOG;
using iConfig.Models;
using iConfig.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
namespace iConfig
{
	public partial class mainForm : Form
	{
        /// <summary>
        /// Filled in the constructor from the first and second rows of the login table, ordered by
        /// Id.
        /// </summary>
        public string general_password;
        public string advance_password;
        /// <summary>
        /// Counts opened search dialogs: passed to frmSearch_multi and then incremented after each
        /// dialog closes, so 0 means no search has run yet.
        /// </summary>
        public int isFirst = 0;
        /// <summary>
        /// Read by showLogin: while it is 0, a channel type changed during login is put back to the
        /// saved one.
        /// </summary>
        public int isGuide = 0;
        /// <summary>
        /// Set by showSearchFrm to the value the button passed, "COM" or "NET", and passed on to
        /// the search dialog.
        /// </summary>
        public string searchType = "COM";
        public string lastProtocol = "";
        public string oldSN = "";
        public bool CancelManualSearch = false;
        public oneIpSearchCls[] oneIpThreads;
        private bool GetData_Tick_blnBusy = false;
        private int GetData_Tick_iCounter = 0;
        private frmAsk frmask_continueSearch;
        private DialogResult dlgresult_continueSearch;
        private FormWaiting sendwait;
        /// <summary>
        /// Modal wait dialog shown by submit_Click while the worker runs; the worker closes it
        /// through Invoke, which ends ShowDialog on the UI thread.
        /// </summary>
        private FormWaiting assignAddrWait_mannel;
        /// <summary>
        /// Set in panel2_MouseDown to the screen position of the mouse and the form's location at
        /// the moment of the press.
        /// </summary>
        private System.Drawing.Point start;
        private System.Drawing.Point locat;
        /// <summary>
        /// Used by ApplyResource and PrintCtrlName to reload localized text and layout. It reads
        /// CurrentUICulture, so the culture must be set first.
        /// </summary>
        private System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(mainForm));
        /// <summary>
        /// Delegate signatures the helper methods below use to re-enter themselves on the UI thread
        /// through BeginInvoke.
        /// </summary>
        public delegate void rowsdeleteDelegate(DataRow dt);
        public delegate void rowsaddDelegate(DataRow dt);
        public delegate void ShowProgressDelegate(int totalStep, int currentStep);
        public delegate void ShowUsedTimeDelegate(string text);
        public delegate void VisableUsedTimeDelegate(bool visable);
        public delegate void VisableProgressDelegate(bool visable);
        public delegate void VisableLblCancelDelegate(bool visable);

        public mainForm()
        {
            InitializeComponent();
            // Published before anything else so that the other forms and helpers the constructor
            // starts can reach this window.
            gvs.mainfrm = this;
            // Must run after InitializeComponent, because ApplyResource writes into controls that
            // only exist from then on.
            getLocalLanguage();
            table = new DataTable();
            Info_tabledgv = new DataTable();
            Debug_tabledgv = new DataTable();
            newInfo_tabledgv = new DataTable();
            newDebug_tabledgv = new DataTable();
            new LanType();
            // Rows sorted by Id give the general, advance and super passwords in that order. A
            // table with fewer than three rows throws here.
            DataSet ds = Dbopt.SQLiteHelper.QueryToDataset("SELECT Id,Password FROM login ORDER BY Id");
            general_password = ds.Tables[0].Rows[0][1].ToString();
            advance_password = ds.Tables[0].Rows[1][1].ToString();
            super_password = ds.Tables[0].Rows[2][1].ToString();
            BLL.devBLL.getDeviceType();
            // Deferred to Load so the tree and grid are filled, and the login dialog opens, only
            // once the window handle exists.
            this.Load += (sender, e) => { loadLastDevices(); showLogin(); };
        }

        //上次关闭时保存的设备
        private void loadLastDevices()
        {
            // Network mode (channeltype 0) is chosen only when no serial devices were saved and at
            // least one network device was. Every other case, including nothing saved, takes the
            // COM path.
            if (BLL.devBLL.haveDevice_com() == 0 && BLL.devBLL.haveDevice_net() > 0)
            {
                LanType.channeltype = 0;
                BLL.devBLL.getHashDev_net();
                BLL.devBLL.addTreehash_NET();
                addTree_NET();
            }
            else
            {
                BLL.devBLL.getHashDev_com();
                // Each saved device overwrites comPort, so the port of the last device the
                // hashtable yields is the one kept.
                foreach (Device dev in devCommon.hashdev.Values)
                {
                    searchobj.comPort = dev.Channelname;
                }
                BLL.devBLL.addTreehash_COM();
                addTree_COM();
            }
            // Runs after the branch above because the column layout depends on the channeltype it
            // may have set.
            MakeDataTableAndDisplay();
            TabPageView(0);
        }

        private void showLogin()
        {
            loginForm login = new loginForm();
            login.Opener = this;
            //登录成功后登录框只是隐藏，结束其模态
            login.VisibleChanged += (sender, e) => { if (!login.Visible) login.DialogResult = DialogResult.OK; };
            // Snapshot taken before login, since the login form may switch the channel type.
            int channel = LanType.channeltype;
            login.ShowDialog();
            //登录只设串口：上次保存的是网口设备且未开始新的搜索时，恢复网口
            if (isGuide == 0 && channel != LanType.channeltype)
            {
                LanType.channeltype = channel;
                MakeDataTableAndDisplay();
            }
            // A null value after the dialog returns means the login never set it, so the main
            // window closes.
            if (permi_password == null)
            {
                Close();
            }
        }

        //设备表：选择、Did、通道、SN、地址、类型（网口：IP、类型）
        public void MakeDataTableAndDisplay()
        {
            // Rebuilt from scratch on every call. Code elsewhere reads cells by position, so the
            // column order matters: 0 check, 1 Did, 2 channel, 3 SN, 4 address, then IP at 5 and
            // type at 6 for the network, or type at 5 for COM.
            table = new DataTable();
            table.Columns.Add(" ", typeof(bool));
            table.Columns.Add(LanType.getText("column_no", "No."), typeof(int));
            table.Columns.Add(LanType.getText(LanType.channeltype == 0 ? "column_text_net" : "column_text_com", "Channel"), typeof(string));
            table.Columns.Add(LanType.getText("column_sn", "SN"), typeof(string));
            table.Columns.Add(LanType.getText("column_devaddr", "Address"), typeof(int));
            if (LanType.channeltype == 0)
            {
                table.Columns.Add(LanType.getText("column_ipaddr", "IP"), typeof(string));
            }
            table.Columns.Add(LanType.getText("column_type", "Type"), typeof(string));
            // Keys are sorted ascending so rows appear in Did order. The foreach casts each key to
            // int, so hashdev must be keyed by int.
            ArrayList keys = new ArrayList(devCommon.hashdev.Keys);
            keys.Sort();
            foreach (int did in keys)
            {
                addNewComRow((Device)devCommon.hashdev[did]);
            }
            dgv.DataSource = table;
            for (int i = 1; i < dgv.Columns.Count; i++)
            {
                // Only column 4 (address) is always editable, and column 5 is editable only in
                // network mode, where it holds the IP. Column 0 is skipped by the loop and keeps
                // its checkbox editable. In COM mode, i = 5 gives false || (true && true), so it
                // is read-only.
                dgv.Columns[i].ReadOnly = i != 4 && i != 5 || i == 5 && LanType.channeltype == 1;
            }
        }

        public void addTree_COM()
        {
            // The root node is labelled with the current COM port name.
            addTree(searchobj.comPort);
        }

        public void addTree_NET()
        {
            addTree(LanType.getText("column_text_net", "NET"));
        }

        //树：通道 -> 类型 -> 设备 "#地址(SN)"
        private void addTree(string channelName)
        {
            // With an empty treeHash the tree is left empty, with no root node at all.
            treeView1.Nodes.Clear();
            if (devCommon.treeHash.Count == 0)
            {
                return;
            }
            TreeNode root = treeView1.Nodes.Add(channelName);
            ArrayList types = new ArrayList(devCommon.treeHash.Keys);
            types.Sort();
            foreach (string typename in types)
            {
                TreeTypeObj treeObj = devCommon.getTreeHash(typename);
                // Any type carrying a non-empty channelViewName renames the shared root; among
                // several, the last one in sorted order wins.
                if (treeObj.channelViewName != null && treeObj.channelViewName != "")
                {
                    root.Text = treeObj.channelViewName;
                }
                TreeNode typeNode = root.Nodes.Add(typename);
                ArrayList dids = new ArrayList(treeObj.devicesHash.Keys);
                dids.Sort();
                foreach (int did in dids)
                {
                    Device dev = treeObj.getDeviceFrmTree(did);
                    // The leading "#" is what treeView1_Click uses to tell device nodes from
                    // channel and type nodes.
                    TreeNode devNode = typeNode.Nodes.Add("#" + dev.Addr + "(" + dev.Sn + ")");
                    // Only device nodes get a Tag, and treeViewClick relies on this to pick
                    // devices out of the checked nodes.
                    devNode.Tag = dev;
                }
            }
            treeView1.ExpandAll();
        }

        private void FindCheckNode(TreeNode node, List<TreeNode> nodes)
        {
            // Pre-order walk: a checked parent is added before its checked children.
            if (node.Checked)
            {
                nodes.Add(node);
            }
            foreach (TreeNode child in node.Nodes)
            {
                FindCheckNode(child, nodes);
            }
        }

        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Setting Checked inside AfterTrees raises AfterCheck again with Action Unknown,
                // so the simulated click below runs only for the node the user actually clicked.
                this.AfterTrees(e);
                if (e.Action == TreeViewAction.ByMouse) treeView1_NodeMouseClick(sender, new TreeNodeMouseClickEventArgs(e.Node, MouseButtons.Left, 1, 0, 0));//Mono 先触发 Click 再触发 NodeMouseClick：勾选时就取消其它设备
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failure in the check logic does not
                // escape the UI event.
                Console.WriteLine("treeView1_AfterCheck:" + ex.ToString());
                LogOut.Error(ex.ToString());
            }
        }
        /// <summary>
        /// Keeps the checks inside one group. Levels are root (channel), type and device. Checking
        /// anything clears the checks in every other type group and every other root.
        /// </summary>
        private void AfterTrees(TreeViewEventArgs e)
        {
            TreeNode currentNode = e.Node;//选中的子节点
            // A node with both a parent and children is a type node. In both branches of the loop
            // below, each device ends up with the same state as its type.
            if ((currentNode.Parent != null) && (currentNode.Nodes.Count != 0))//如果具有父节点且具有自己的节点，则执行
            {//根据父节点的选中状态相应的设置第三级节点的状态
                foreach (TreeNode node in currentNode.Nodes)
                {//如果父节点未被选中，则子节点也不选中，如果父节点没被选中，则判断子节点是否被选中，如果没有，则父节点不变。如果有，则父节点选中状态和子节点相同
                    if (!currentNode.Checked)
                    {
                        node.Checked = currentNode.Checked;
                    }
                    else
                    {
                        if (!node.Checked)
                        {
                            node.Checked = currentNode.Checked;
                        }
                    }
                }
                // Unchecking a type only clears its own devices; the sibling groups are cleared
                // only when it is checked.
                if (currentNode.Checked)
                {
                    TreeNode tn = currentNode.PrevNode;//在父节点同一级的前面的父节点
                    while (tn != null)
                    {
                        setNode2State(tn, false);//尽可能的把相关的第二级节点设为未选中状态
                        tn = tn.PrevNode;
                    }
                    TreeNode ntn = currentNode.NextNode;
                    while (ntn != null)
                    {
                        setNode2State(ntn, false);
                        ntn = ntn.NextNode;
                    }
                }
            }
            else if (currentNode.Nodes.Count == 0)//如果当前选中节点不具有自己的子节点，即当前选中节点为第三级节点
            {//如果第三级节点被选中，则把它的父节点的model设置为selected
                if (currentNode.Checked)
                {
                    int allcount = currentNode.Parent.Nodes.Count;
                    int cnt = 0;
                    foreach (TreeNode tn in currentNode.Parent.Nodes)
                    {
                        if (tn.Checked)
                            cnt++;
                    }
                    // The type node becomes checked once all of its devices are. For example, 3
                    // devices with 3 checked gives allcount == cnt.
                    if (allcount == cnt)
                    {
                        currentNode.Parent.Checked = true;
                    }
                    TreeNode PTPrev = currentNode.Parent.PrevNode;
                    while (PTPrev != null)
                    {
                        setNode2State(PTPrev, false);
                        PTPrev = PTPrev.PrevNode;
                    }
                    TreeNode PTNext = currentNode.Parent.NextNode;
                    while (PTNext != null)
                    {
                        setNode2State(PTNext, false);
                        PTNext = PTNext.NextNode;
                    }
                    // Parent.Parent is the root node, so this clears the other channel roots,
                    // which exist only if the tree has more than one root.
                    TreeNode PPP = currentNode.Parent.Parent.PrevNode;
                    while (PPP != null)
                    {
                        setNode3State(PPP, false);
                        PPP = PPP.PrevNode;
                    }
                    TreeNode PPN = currentNode.Parent.Parent.NextNode;
                    while (PPN != null)
                    {
                        setNode3State(PPN, false);
                        PPN = PPN.NextNode;
                    }
                }
            }
            else
            {
                // A root node, one with no parent, is being checked. Its own children are not
                // cascaded; only the other roots and everything under them are cleared.
                if (currentNode.Checked)
                {
                    TreeNode tn = currentNode.PrevNode;
                    while (tn != null)
                    {
                        setNode3State(tn, false);
                        tn = tn.PrevNode;
                    }
                    TreeNode ntn = currentNode.NextNode;
                    while (ntn != null)
                    {
                        setNode3State(ntn, false);
                        ntn = ntn.NextNode;
                    }
                }
            }
        }
        /// <summary>
        /// Clears or sets a type node and its devices.
        /// </summary>
        private void setNode2State(TreeNode tnode, bool check)
        {
            tnode.Checked = check;
            foreach (TreeNode node in tnode.Nodes)
            {
                node.Checked = check;
            }
        }
        /// <summary>
        /// Clears or sets a root node, its type nodes and their devices.
        /// </summary>
        private void setNode3State(TreeNode tnode, bool check)
        {
            tnode.Checked = check;
            foreach (TreeNode node in tnode.Nodes)
            {
                node.Checked = check;
                foreach (TreeNode nd in node.Nodes)
                {
                    nd.Checked = check;
                }
            }
        }
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
        }
        private void dgv_DataError(object _sender, DataGridViewDataErrorEventArgs _e)
        {
            _e.Cancel = false;
        }
		private void chkyes_CheckedChanged(object sender, EventArgs e)
		{
			// chkyes is the master switch: its state is copied into the check cell of every grid
			// row.
			if (this.chkyes.Checked)
			{
				this.chkno.Checked = !this.chkyes.Checked;
			}
			for (int i = 0; i < this.dgv.RowCount; i++)
			{
				this.dgv.Rows[i].Cells[0].Value = this.chkyes.Checked;
			}
		}
		private void chkno_CheckedChanged(object sender, EventArgs e)
		{
			// Setting chkyes to the opposite state fires its handler, so checking chkno unchecks
			// every row. Unchecking chkno checks every row and leaves chkno itself unchecked.
			this.chkyes.Checked = !this.chkno.Checked;
		}
		private void btnDelete_Click(object sender, EventArgs e)
		{
			// The rows are copied into an array first so removing them from the table inside the
			// loop does not shift the indexes being walked. The array is sized from the grid's row
			// count, and CopyTo throws if the table holds more rows than that.
			DataRow[] selectRows = new DataRow[this.dgv.Rows.Count];
			this.table.Rows.CopyTo(selectRows, 0);
			string selectsnidstr = "";
			for (int i = 0; i < selectRows.Length; i++)
			{
				if ((bool)selectRows[i][0])
				{
					selectsnidstr += Convert.ToString(selectRows[i][1]);
					if (i != selectRows.Length - 1)
					{
						selectsnidstr += ",";
					}
				}
			}
			if (selectsnidstr == "")
			{
				MessageBox.Show(LanType.getText("checkdelete", ""));
				return;
			}
			DialogResult dr = MessageBox.Show("Id=" + selectsnidstr + " Are you sure you want to delete the selected device(s) ?", LanType.getText("searchipRemaind", ""), MessageBoxButtons.OKCancel);
			if (dr == DialogResult.Cancel)
			{
				return;
			}
			// Each selected device is removed from the grid, from SearchDevHash (keyed by SN),
			// from the shared hashdev and from its type group in treeHash.
			for (int j = 0; j < selectRows.Length; j++)
			{
				if ((bool)selectRows[j][0])
				{
					int snid = Convert.ToInt32(selectRows[j][1]);
					string device_text = Convert.ToString(selectRows[j][3]);
					string dev_tree = "";
					if (LanType.channeltype == 0)
					{
						// The type name sits in column 6 in network mode and column 5 in COM mode,
						// following the layout built by MakeDataTableAndDisplay.
						dev_tree = Convert.ToString(selectRows[j][6]);
					}
					else
					{
						dev_tree = Convert.ToString(selectRows[j][5]);
					}
					this.table.Rows.Remove(selectRows[j]);
					searchObj.SearchDevHash.Remove(device_text);
					devCommon.deleteDeviceToCommon(snid);
					TreeTypeObj tObj = devCommon.getTreeHash(dev_tree);
					// When the group's last device goes, the whole type entry is dropped, so the
					// rebuilt tree shows no empty type node.
					if (tObj.devicesHash.Count > 1)
					{
						tObj.devicesHash.Remove(snid);
					}
					else
					{
						devCommon.treeHash.Remove(dev_tree);
					}
				}
			}
			// The tree is rebuilt from the updated treeHash, with the root label that matches the
			// current channel.
			this.dgv.Refresh();
			if (LanType.channeltype == 0)
			{
				this.addTree_NET();
				return;
			}
			this.addTree_COM();
		}
		private void submit_Click(object _sender, EventArgs _e)
		{
			bool flagIpRepeat = false;
			bool flagModbusRepeat = false;
			DataRow[] selectRows = new DataRow[this.dgv.Rows.Count];
			this.table.Rows.CopyTo(selectRows, 0);
			string getselectstr = "";
			ArrayList alistIP = new System.Collections.ArrayList();
			ArrayList alistModbusAddr = new System.Collections.ArrayList();
			// Gathers the selected rows into a summary string, only checked here for emptiness. It
			// also fills the list of target IPs (network) or target Modbus addresses (COM).
			getselectstr = getSelectedString(selectRows, getselectstr, alistIP, alistModbusAddr);
			if (getselectstr == "")
			{
				MessageBox.Show(LanType.getText("checkdelete", ""));
				return;
			}
			if (LanType.channeltype == 0)
			{ //以太网情况下
				if (ReadDHCP_OFF(Convert.ToInt32(selectRows[0][4]), Convert.ToString(selectRows[0][5])))
				{
					string s1 = "";
					string s2 = "";
					for (int j = 0; j < alistIP.Count; j++)
					{
						// Each target IP must be in the same subnet as the PC's adapter address,
						// using the mask read by btn_net_Click. All offenders are listed in one
						// message, separated by ';', before the method aborts.
						if (!frmSearch_multi.isOneSubWeb(this.searchobj.currentip, this.searchobj.subnets, alistIP[j].ToString(), this.searchobj.subnets))
						{
							s1 = s1 + alistIP[j].ToString() + ";";
						}
					}
					if (s1.Length != 0)
					{
						MessageBox.Show(s1 + "\n" + LanType.getText("errorIPstr", ""));
						return;
					}
					// Any two selected rows sharing a target IP abort the submit.
					for (int j = 0; j < alistIP.Count; j++)
					{
						for (int m= 0; m < alistIP.Count; m++)
						{
							if (j != m && alistIP[j].ToString().Equals(alistIP[m].ToString()))
							{
								MessageBox.Show(alistIP[m].ToString() + ", " + LanType.getText("setipRepeat", ""));
								return;
							}
						}
					}
					for (int k = 0; k < alistIP.Count; k++)
					{
						// A target equal to the PC's own IP aborts the submit.
						if (this.searchobj.currentip.Equals(alistIP[k].ToString()))
						{
							MessageBox.Show(this.searchobj.currentip + ", " + LanType.getText("localIpRepeat", ""));
							return;
						}
						if (flagIpRepeat)
						{
							continue;
						}
						for (int i = 0; i < selectRows.Length; i++)
						{
							int id = Convert.ToInt32(selectRows[i][1]);
							Device dev = devCommon.getDeviceFrmComm(id);
							// Flags a conflict when some device already holds the target IP and is
							// not itself being given that same IP in the grid. For example,
							// unselected device A holds X and selected B is set to X: flagged. B
							// alone keeping its own X: not flagged. After the first hit, later
							// targets are skipped.
							if (alistIP[k].ToString().Equals(dev.Ipaddr) && !((bool)selectRows[i][0] && alistIP[k].ToString().Equals(Convert.ToString(selectRows[i][5]))))
							{
								flagIpRepeat = true;
								break;
							}
						}
					}
				}
                else
                {
                    MessageBox.Show("DHCP开启，设置的IP新地址无效！");
                       
                }
			}
            else
            {//COM232情况下
                for (int j = 0; j < alistModbusAddr.Count; j++)
                {
                    if (flagModbusRepeat)
                    {
                        continue;
                    }
                    for (int z = 0; z < selectRows.Length; z++)
                    {
                        int id = Convert.ToInt32(selectRows[z][1]);
                        Device dev = devCommon.getDeviceFrmComm(id);
                        // Same rule as the IP check, applied to Modbus addresses: a device already
                        // holding the target address counts as a conflict unless its own selected
                        // row keeps that address.
                        if (Convert.ToInt32(alistModbusAddr[j]) == dev.Addr && !((bool)selectRows[z][0] && Convert.ToInt32(alistModbusAddr[j]) == Convert.ToInt32(selectRows[z][4])))
                        {
                            flagModbusRepeat = true;
                            break;
                        }
                    }
                }
			}
			// Conflicts only raise a warning. The user's confirmation below is the only thing that
			// stops the submit.
			settingsReapterTip(flagIpRepeat, flagModbusRepeat);
			DialogResult drs1 = MessageBox.Show(LanType.getText("sureUpdate", ""), LanType.getText("searchipRemaind", ""), MessageBoxButtons.OKCancel);
			if (drs1 == DialogResult.Cancel)
			{
				return;
			}
            //主线程进入等待状态。。。保持界面的打开状态
            Thread assignAddrThread = new Thread(new ThreadStart(changeAddress_ipModbus));
            assignAddrThread.Start();
            assignAddrWait_mannel = new FormWaiting(LanType.getText("msgAssignAddrAuto", "正在分配地址，请稍候......"));
            assignAddrWait_mannel.ShowDialog();
            MessageBox.Show(LanType.getText("updateover", ""));
            // The tree selection collected earlier is cleared once the assignment is done.
            listNodes.Clear();
        }
        private void changeAddress_ipModbus()
        {
            // Takes its own snapshot of the rows on the worker thread, then dispatches by the
            // current channel type.
            DataRow[] selectRows = new DataRow[this.dgv.Rows.Count];
            this.table.Rows.CopyTo(selectRows, 0);
            if (LanType.channeltype == 0)
            {
                this.ModifyAddress_NET(selectRows);
            }
            else
            {
                ModifyAddress_COM(selectRows);
            }
            // Closing the wait form on the UI thread is what lets submit_Click show the completion
            // message.
            this.Invoke(new MethodInvoker(() =>
            {
                assignAddrWait_mannel.Close();
            }));
        }
        private static void settingsReapterTip(bool flagIpRepeat, bool flagModbusRepeat)
        {
            // Only the warning for the current channel type is shown; each takes its text from the
            // language table.
            if (LanType.channeltype == 0)
            {
                if (flagIpRepeat)
                {
                    MessageBox.Show(LanType.getText("ipconflict", ""));
                }
            }
            else
            {
                if (flagModbusRepeat)
                {
                    MessageBox.Show(LanType.getText("modbusaddrconflict", ""));
                }
            }
        }
        /// <summary>
        /// The string parameter is the starting prefix, and selected rows are appended to it. For
        /// example, two COM rows with Id 1 / Addr 5 and Id 2 / Addr 6 give
        /// "[Id=1,Addr=5];\n[Id=2,Addr=6];\n" and addresses {5, 6}.
        /// </summary>
        private static string getSelectedString(DataRow[] Rows,string getselectstr, ArrayList alistIP,ArrayList alistModbusAddr)
		{
			for (int i = 0; i < Rows.Length; i++)
			{
				if ((bool)Rows[i][0])
				{
					if (LanType.channeltype == 0)
					{
						getselectstr = getselectstr + "[Id=" + Convert.ToString(Rows[i][1]) + ",Addr=" + Convert.ToString(Rows[i][4]) + ",IP=" + Convert.ToString(Rows[i][5]) + "]";
						getselectstr += ";\n";
						alistIP.Add(Convert.ToString(Rows[i][5]));
						continue;
					}
					getselectstr = getselectstr + "[Id=" + Convert.ToString(Rows[i][1]) + ",Addr=" + Convert.ToString(Rows[i][4]) + "]";
					getselectstr += ";\n";
					alistModbusAddr.Add(Convert.ToInt32(Rows[i][4]));
				}
			}
		    return getselectstr;
        }
        private bool ReadDHCP_OFF(int modbusaddr, string Ipaddr)
        {
            return true;
        }
        private byte[] DhcpRead(byte addr)
        {
            byte[] cmd;
            switch (LanType.channeltype)
            {
                case 1:
                    cmd = proMgr.getCmdReadData2(addr, 3, 31171L, 0, 15);
                    break;
                case 0:
                    cmd = proMgr.getCmdReadData2_net(addr, 3, 31171L, 0, 15);
                    break;
                default:
                    cmd = new byte[0];
                    break;
            }
            return cmd;
        }
        /// <summary>
        /// Sends a new Modbus address to each selected device whose edited address differs from the
        /// stored one. The IP bytes are passed as zeros on serial links.
        /// </summary>
        private void ModifyAddress_COM(DataRow[] Rows)
        {
            for (int i = 0; i < Rows.Length; i++)
            {
                if ((bool)Rows[i][0])
                {
                    int id = Convert.ToInt32(Rows[i][1]);
                    string devsn = Convert.ToString(Rows[i][3]);
                    int modbusaddr = Convert.ToInt32(Rows[i][4]);
                    string treetext = Convert.ToString(Rows[i][5]);
                    Device dobj = devCommon.getDeviceFrmComm(id);
                    // Rows whose address was not edited are skipped without any traffic.
                    if (modbusaddr == dobj.Addr)
                    {
                        continue;
                    }
                    string devchannel = Convert.ToString(Rows[i][2]);
                    // The address is cast to byte, so values above 255 wrap; an entered 300 is
                    // sent as 44.
                    bool result = this.searchSetDeviceAddr(devchannel, devsn, (byte)modbusaddr,0,0,0,0);
                    if (result)
                    {
                        // On success three copies are updated: the search hash by SN, the shared
                        // hashdev by id and the device inside its tree type group. The grid and
                        // tree later redraw from these.
                        Device deviceObj = (Device)searchObj.SearchDevHash[devsn];
                        deviceObj.Addr = modbusaddr;
                        Device commObj = devCommon.getDeviceFrmComm(id);
                        commObj.Addr = modbusaddr;
                        TreeTypeObj routTree = devCommon.getTreeHash(treetext);
                        Device device = routTree.getDeviceFrmTree(id);
                        device.Addr = modbusaddr;
                        // The pause of BroadcastInterval comes before the next device is
                        // addressed.
                        Thread.Sleep(this.searchobj.BroadcastInterval);
                    }
                    else
                    {
                        // On failure the grid cell goes back to the stored address on the UI
                        // thread. The snapshot index i matches the table row because the snapshot
                        // was copied in table order.
                        this.Invoke(new MethodInvoker(() => { this.table.Rows[i][4] = dobj.Addr; }));
                        LogOut.Error(string.Format("Confirm inverter fail, channel={0}; sn={1}", devchannel, devsn));
                    }
                }
            }
            // Grid refresh and tree rebuild run once, on the UI thread, after all devices have
            // been handled.
            this.Invoke(new MethodInvoker(() =>
            {
                this.dgv.Refresh();
                this.addTree_COM();
            }));
        }
        private void ModifyAddress_NET(DataRow[] Rows)
        {
            for (int i = 0; i < Rows.Length; i++)
            {
                if ((bool)Rows[i][0])
                {
                    int id = Convert.ToInt32(Rows[i][1]);
                    string devsn = Convert.ToString(Rows[i][3]);
                    int modbusaddr = Convert.ToInt32(Rows[i][4]);
                    string ipaddress = Convert.ToString(Rows[i][5]);
                    string treetext = Convert.ToString(Rows[i][6]);
                    Device dobj = devCommon.getDeviceFrmComm(id);
                    // A row is skipped only when both its address and its IP are unchanged; a
                    // change to either one triggers a send.
                    if (modbusaddr == dobj.Addr && ipaddress.Equals(dobj.Ipaddr))
                    {
                        continue;
                    }
                    string devchannel = Convert.ToString(Rows[i][2]);
                    // The IP text must have four dot-separated parts, each 0 to 255. Fewer parts
                    // make the indexing throw, and a non-numeric or larger part makes
                    // Convert.ToByte throw.
                    string[] ips = ipaddress.Split(new char[]
					{
						'.'
					});
                    bool result = this.searchSetDeviceAddr(devchannel, devsn, (byte)modbusaddr, Convert.ToByte(ips[0]), Convert.ToByte(ips[1]), Convert.ToByte(ips[2]), Convert.ToByte(ips[3]));
                    if (result)
                    {
                        Device deviceObj = (Device)searchObj.SearchDevHash[devsn];
                        deviceObj.Addr = modbusaddr;
                        deviceObj.Ipaddr = ipaddress;
                        Device commObj = devCommon.getDeviceFrmComm(id);
                        commObj.Addr = modbusaddr;
                        commObj.Ipaddr = ipaddress;
                        TreeTypeObj routTree = devCommon.getTreeHash(treetext);
                        Device device = routTree.getDeviceFrmTree(id);
                        device.Addr = modbusaddr;
                        device.Ipaddr = ipaddress;
                        Thread.Sleep(this.searchobj.BroadcastInterval); //分配地址的过程
                    }
                    else
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            this.table.Rows[i][4] = dobj.Addr;
                            this.table.Rows[i][5] = dobj.Ipaddr;
                        }));
                        LogOut.Error(string.Format("Confirm inverter fail, channel={0}; sn={1}", devchannel, devsn));
                    }
                }
            }
            // One end-of-assignment command in Modbus UDP mode is written after the loop. It goes
            // out even when nothing changed or every send failed.
            byte[] cmdEnd = ModbusAutoSearch.getCmdSetAddrEnd(ModbusAutoSearch.ProtocolMode.ModbusUdp);
            chWork.writeData(cmdEnd);
            Console.WriteLine("分配地址结束指令：");
            // BitConverter yields "01-0A" style text; replacing the dashes gives "01 0A" in the
            // log.
            string data = BitConverter.ToString(cmdEnd).Replace('-', ' ');
            Console.WriteLine(data);
            this.Invoke(new MethodInvoker(() =>
            {
                this.dgv.Refresh();
                this.addTree_NET();
            }));
        }
        private void flowLayoutPanel1_SizeChanged(object sender, EventArgs e)
        {
            foreach (Control c in this.flowLayoutPanel1.Controls)
            {
                // Each child is stretched to the panel width minus an 8-pixel margin whenever the
                // panel resizes.
                c.Width = this.flowLayoutPanel1.Width - 8;
            }
        }
        private string[] getLocalSubNet()
        {
            // Slots are IP, subnet mask and default gateway, each taken from the first entry the
            // adapter reports.
            string[] strIP = new string[3];
            try
            {
                using (System.Management.ManagementObjectSearcher query = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'"))
                using (System.Management.ManagementObjectCollection queryCollection = query.Get())
                {
                    // Every IP-enabled adapter overwrites the slots, so the last adapter WMI
                    // returns wins.
                    foreach (System.Management.ManagementObject mo in queryCollection)
                    {
                        string[] addresses = (string[])mo["IPAddress"];
                        string[]  subnetmasks = (string[])mo["IPSubnet"];
                        string[] gateways = (string[])mo["DefaultIPGateway"];
                        strIP[0] = addresses[0];
                        strIP[1] = subnetmasks[0];
                        strIP[2] = gateways[0];
                    }
                }
            }
            catch (Exception ex)
            {
                // An adapter without a gateway, or any other failure, is logged here. Whatever was
                // filled so far, possibly nulls, is returned.
                LogOut.Error(ex.ToString());
                Console.WriteLine(ex.ToString());
            }
            return strIP;
		}
		private void btn_net_Click(object source, EventArgs e)
		{
            // The local IP, mask and gateway are stored before the search opens. submit_Click
            // later uses them for its subnet and own-IP checks.
            string[] ip = getLocalSubNet();
            gvs.mainfrm.searchobj.currentip = ip[0];
            gvs.mainfrm.searchobj.subnets = ip[1];
            gvs.mainfrm.searchobj.defaultGateway = ip[2];
            showSearchFrm("NET");
        }
		private void btn_com_Click(object sender, EventArgs e)
		{
			this.showSearchFrm("COM");
		}
		public void showSearchFrm(string searType)
		{
			this.searchType = searType;
			// The dialog is modal. The counter and the tab switch below run only after it closes.
			frmSearch_multi search = new frmSearch_multi(this.isFirst, this.searchType);
			search.ShowDialog();
			this.isFirst++;
			this.TabPageView(1);
		}
        private void getLocalLanguage()
        {
            // Only an exact "zh-CN" installed UI culture selects Chinese; every other culture
            // falls back to neutral English.
            if (System.Globalization.CultureInfo.InstalledUICulture.Name == "zh-CN")
            {
                // CurrentUICulture must be set before ApplyResource, because ApplyResources
                // without a culture argument reads it.
                Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("zh-CN");
                this.ApplyResource();
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en");
                this.ApplyResource();
            }
        }
        private void ApplyResource()
        {
            // The recursive walk reaches every control in the tree; the explicit calls that follow
            // cover tool strip items, which are not controls, and re-apply selected pages and
            // buttons.
            this.PrintCtrlName(this);
            // The foreach casts each tool strip item to ToolStripButton, so any other item type in
            // toolStrip1 throws here.
            foreach (ToolStripButton c in this.toolStrip1.Items)
            {
                this.res.ApplyResources(c, c.Name);
            }
            this.res.ApplyResources(this.tabPage1, "tabPage1");
            this.res.ApplyResources(this.tabPage2, "tabPage2");
            this.res.ApplyResources(this.tabPage3, "tabPage3");
            this.res.ApplyResources(this.tabPage4, "tabPage4");
            this.res.ApplyResources(this.tabPage5, "tabPage5");
            this.res.ApplyResources(this.tabPage6, "tabPage6");
            this.res.ApplyResources(this.tabPage7, "tabPage7");
            this.res.ApplyResources(this.tabPage8, "tabPage8");
            this.res.ApplyResources(this.tabPage9, "tabPage9");
            this.res.ApplyResources(this.tabPage10, "tabPage10");
            this.res.ApplyResources(this.tabPage11, "tabPage11");
            this.res.ApplyResources(this.tabPage12, "tabPage12");
            this.res.ApplyResources(this.tabPage13, "tabPage13");
            this.res.ApplyResources(this.tabPage14, "tabPage14");
            this.res.ApplyResources(this.tpRunInfo, "tpRunInfo");
            this.res.ApplyResources(this.tpDebug, "tpDebug");
            this.res.ApplyResources(this.btnAssignAddr, "btnAssignAddr");
            this.res.ApplyResources(this.btn_com, "btn_com");
            this.res.ApplyResources(this.btn_net, "btn_net");
            this.res.ApplyResources(this.btnDelAll, "btnDelAll");
            this.res.ApplyResources(this.btnDelete, "btnDelete");
            this.res.ApplyResources(this.submit, "submit");
            this.res.ApplyResources(this.label1, "label1");
            this.res.ApplyResources(this.label2, "label2");
            this.res.ApplyResources(this.btnSend, "btnSend");
            this.res.ApplyResources(this.chkAutoSend, "chkAutoSend");
            this.res.ApplyResources(this.btnClearSend, "btnClearSend");
            this.res.ApplyResources(this.btnClearRecv, "btnClearRecv");
            this.res.ApplyResources(this.groupBox1, "groupBox1");
            // "$this" is the resource key for the form itself.
            this.res.ApplyResources(this, "$this");
            this.res.ApplyResources(this.grpFileMgr, "grpFileMgr");
            this.res.ApplyResources(this.grpResult, "grpResult");
            this.res.ApplyResources(this.grpLog, "grpLog");
            this.res.ApplyResources(this.btnAddFile, "btnAddFile");
            this.res.ApplyResources(this.radioButtonHMI, "radioButtonHMI");
            this.res.ApplyResources(this.radioButtonDSP, "radioButtonDSP");
            this.res.ApplyResources(this.radioButtonNETIO, "radioButtonNETIO");
            this.res.ApplyResources(this.btnStop, "btnStop"); 
            this.res.ApplyResources(this.btnClsLog, "btnClsLog");
            this.res.ApplyResources(this.btnSave, "btnSave");
            this.res.ApplyResources(this.tabPage15, "tabPage15");
            this.res.ApplyResources(this.tabPage16, "tabPage16");
            this.res.ApplyResources(this.tabPage17, "tabPage17");
            this.res.ApplyResources(this.tabPage18, "tabPage18");
            this.res.ApplyResources(this.tabPage19, "tabPage19");
            this.res.ApplyResources(this.tabPage20, "tabPage20");
            this.res.ApplyResources(this.tabPage21, "tabPage21");
            this.res.ApplyResources(this.tabPage22, "tabPage22");
            this.res.ApplyResources(this.tabPage23, "tabPage23");
            this.res.ApplyResources(this.tabPage24, "tabPage24");
            this.res.ApplyResources(this.tabPage25, "tabPage25");
            this.res.ApplyResources(this.tabPage26, "tabPage26");
            this.res.ApplyResources(this.tabPage27, "tabPage27");
            this.res.ApplyResources(this.tabPage28, "tabPage28");
            this.res.ApplyResources(this.tabPage29, "tabPage29");
            this.res.ApplyResources(this.tabPage30, "tabPage30");
            this.res.ApplyResources(this.tabPage31, "tabPage31");
            this.res.ApplyResources(this.tabPage32, "tabPage32");
            this.res.ApplyResources(this.tabPage33, "tabPage33");
            this.res.ApplyResources(this.tabPage34, "tabPage34");
            this.res.ApplyResources(this.tabPage35, "tabPage35");
            this.res.ApplyResources(this.label4, "label4");
        }
        private void PrintCtrlName(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // Resources are looked up by each control's Name. Each name and its resulting text
                // are written to the console before the walk descends into the control's children.
                this.res.ApplyResources(c, c.Name);
                Console.WriteLine(c.Name + ":" + c.Text);
                if (c.Controls.Count > 0)
                {
                    this.PrintCtrlName(c);
                }
            }
        }
        private void treeView1_Click(object sender, EventArgs e)
        {
            // Rebuilds listNodes from the current checks. With nothing checked, the page shown on
            // the right is hidden.
            this.treeViewClick();
            if (this.listNodes.Count == 0)
            {
                tabControlView.SelectedTab.Hide();
                return;
            }
            // treeViewClick reversed the list, so element 0 is the last checked node in tree
            // order. Only device nodes carry "#", so the page shows only when that node is a
            // device.
            if (!this.listNodes[0].Text.Contains("#"))//当选中节点为第一级时隐藏右侧页面
            {
                tabControlView.SelectedTab.Hide();
            }//当选中节点为第二、三级时显示右侧页面，并且加载控件显示
            else
            {
                tabControlView.SelectedTab.Show();
                // Matching uses Contains, so "tabPage2" also matches tabPage20 to tabPage29, and
                // "tabPage3" also matches tabPage30 to tabPage35.
                if (tabControlView.SelectedTab.Name.Contains("tabPage2"))
                {
                    AutoSysparaControl();
                }
                if (tabControlView.SelectedTab.Name.Contains("tabPage4"))
                {
                    AutoProctparaControl();
                }
                if (tabControlView.SelectedTab.Name.Contains("tabPage7"))
                {
                    AutoSnUpdateControl();
                }
                string runtype = "";
                int runaddr = 0;
                Device rundev = null;
                if (tabControlView.SelectedTab.Name.Contains("tabPage3"))
                {
                    // An empty type from getTypeAddress means no usable device; the page is then
                    // shown but not loaded.
                    getTypeAddress(out runtype, out runaddr, out rundev);
                    if (runtype != "")
                    {
                        this.devtype_RunPara = runtype;
                        this.devaddr_RunPara = runaddr;
                        this.device_RunPara = rundev;
                        // The values are stored on the form, and the control is built for the
                        // inner run tab selected at the time. The new instance is not kept here.
                        new runparaControl(runtype, runaddr, rundev, this.tabControlRUN.SelectedTab.Name);
                    }
                }
                if (tabControlView.SelectedTab.Name.Contains("tabPage5"))
                {
                    getTypeAddress(out runtype, out runaddr, out rundev);
                    if (runtype != "")
                    {
                        new debugControl(runtype, runaddr, rundev);
                    }
                }
                if (tabControlView.SelectedTab.Name.Contains("tabPage19"))
                {
                    getTypeAddress(out runtype, out runaddr, out rundev);
                    if (runtype != "")
                    {
                        new advanceControl(runtype, runaddr, rundev);
                    }
                }
                Console.WriteLine();
            }
        }
        private void treeViewClick()
        {
            try
            {
                // Collects checked nodes across every root in pre-order, logs those with a Device
                // in Tag, then reverses the list in place. Callers read element 0 as the deepest,
                // last checked node.
                listNodes.Clear();
                foreach (TreeNode tn in treeView1.Nodes)
                {
                    FindCheckNode(tn, listNodes);
                }
                Console.WriteLine("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$listNodes[i].Text");
                for (int i = 0; i < listNodes.Count; i++)
                {
                    if (listNodes[i].Tag != null)//设备节点（类型节点的 Tag 为空）
                    {
                        Console.WriteLine(listNodes[i].Text);
                        Device devObj = (Device)listNodes[i].Tag;
                        Console.WriteLine("addr:" + devObj.Addr + " sn:" + devObj.Sn + " type:" + devObj.Devtype + " comport:" + devObj.Channelname);
                    }
                }
                Console.WriteLine("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$listNodes[i].Text Reverse:");
                listNodes.Reverse();
                for (int i = 0; i < listNodes.Count; i++)
                {
                    Console.WriteLine(listNodes[i].Text);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("treeview_click: " + ex.ToString());
                LogOut.Error(ex.ToString());
            }
        }
        /// <summary>
        /// 删除所有 任务列表
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Asks once, then empties the grid, the tree, the search hash, the shared device hash
            // and the type groups. Nothing is rebuilt afterwards.
            DialogResult dr = MessageBox.Show("Are you sure you want to delete all device(s) ?", LanType.getText("searchipRemaind", ""), MessageBoxButtons.OKCancel);
            if (dr == DialogResult.Cancel)
            {
                return;
            }
            DataRow[] selectRows = new DataRow[this.dgv.Rows.Count];
            // The rows are copied to an array first so removing them from the table does not
            // disturb the loop.
            this.table.Rows.CopyTo(selectRows, 0);
            for (int i = 0; i < selectRows.Length; i++)
            {
                this.table.Rows.Remove(selectRows[i]);
            }
            this.dgv.Refresh();
            this.treeView1.Nodes.Clear();
            searchObj.SearchDevHash.Clear();

            devCommon.hashdev.Clear();
            devCommon.treeHash.Clear();

        }
        public void rowsdelete(DataRow dt)
        {
            // Called from another thread, it queues itself on the UI thread with BeginInvoke and
            // returns at once, so the row is removed later. The same holds for rowsadd below.
            if (this.dgv.InvokeRequired)
            {
                mainForm.rowsdeleteDelegate method = new mainForm.rowsdeleteDelegate(this.rowsdelete);
                base.BeginInvoke(method, new object[]
				{
					dt
				});
            }
            else
            {
                this.table.Rows.Remove(dt);
            }
        }
        public void rowsadd(DataRow dt)
        {
            if (this.dgv.InvokeRequired)
            {
                mainForm.rowsaddDelegate method = new mainForm.rowsaddDelegate(this.rowsadd);
                base.BeginInvoke(method, new object[]
				{
					dt
				});
            }
            else
            {
                this.table.Rows.Add(dt);
            }
        }
        public void RunTask(int seconds, int amount)
        {
            for (int i = 0; i < amount; i++)
            {
                Thread.Sleep(1000);
                this.ShowProgress(amount, i + 1);
                this.row = this.table.NewRow();
                Device dvo = (Device)devCommon.hashdev[1];
                this.row[0] = false;
                this.row[1] = 8 + i;
                this.row[2] = LanType.getText("column_text_com", "");
                this.row[3] = dvo.Sn;
                this.row[4] = dvo.Addr;
                this.row[5] = dvo.Devtype;
                this.rowsadd(this.row);
            }
        }
        public void ShowProgress(int totalStep, int currentStep)
        {
            // Same marshalling pattern as rowsadd. Maximum is set before Value so a step such as 3
            // of 10 always falls within the new range.
            if (this.tSmartProgressBar1.InvokeRequired)
            {
                mainForm.ShowProgressDelegate method = new mainForm.ShowProgressDelegate(this.ShowProgress);
                base.BeginInvoke(method, new object[]
				{
					totalStep,
					currentStep
				});
            }
            else
            {
                this.tSmartProgressBar1.Maximum = totalStep;
                this.tSmartProgressBar1.Value = currentStep;
            }
        }
        public void ShowUsedTime(string text)
        {
            if (this.lblusedtime.InvokeRequired)
            {
                mainForm.ShowUsedTimeDelegate method = new mainForm.ShowUsedTimeDelegate(this.ShowUsedTime);
                base.BeginInvoke(method, new object[]
				{
					text
				});
            }
            else
            {
                this.lblusedtime.Text = text;
            }
        }
        /// <summary>
        /// Same BeginInvoke pattern; a call from a worker thread returns before the label changes.
        /// The two methods below work the same way.
        /// </summary>
        public void VisableUsedTime(bool visable)
        {
            if (this.lblusedtime.InvokeRequired)
            {
                mainForm.VisableUsedTimeDelegate method = new mainForm.VisableUsedTimeDelegate(this.VisableUsedTime);
                base.BeginInvoke(method, new object[]
				{
					visable
				});
            }
            else
            {
                this.lblusedtime.Visible = visable;
            }
        }
        public void VisableProgress(bool visable)
        {
            if (this.tSmartProgressBar1.InvokeRequired)
            {
                mainForm.VisableProgressDelegate method = new mainForm.VisableProgressDelegate(this.VisableProgress);
                base.BeginInvoke(method, new object[]
				{
					visable
				});
            }
            else
            {
                this.tSmartProgressBar1.Visible = visable;
            }
        }
        public void VisableLblCancel(bool visable)
        {
            if (this.lblCancel.InvokeRequired)
            {
                mainForm.VisableLblCancelDelegate method = new mainForm.VisableLblCancelDelegate(this.VisableLblCancel);
                base.BeginInvoke(method, new object[]
				{
					visable
				});
            }
            else
            {
                this.lblCancel.Visible = visable;
            }
        }
        private void pictureBox2_Click(object _sender, EventArgs _e)
        {
            this.WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// Toggles between maximized and normal; a minimized window is left as it is.
        /// </summary>
        private void pictureBox1_Click(object _sender, EventArgs _e)
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                this.WindowState = FormWindowState.Maximized;
            }
        }
        private void pictureBox3_Click(object _sender, EventArgs _e)
        {
            // Runs the form's own close handling, then Environment.Exit ends the whole process at
            // once, worker threads included.
            formClosedMethod();
            Environment.Exit(0);
        }
		private void panel2_MouseDown(object _sender, MouseEventArgs _e)
		{
			// Records where the press happened and where the form was at that moment.
			this.start = MousePosition;
			this.locat = Location;
		}
	}
}
