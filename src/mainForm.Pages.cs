/*
 * Handles page switching in the main window, address assignment for discovered devices, and setup
 * of the monitor grids. Toolbar handlers first check that the device tree has at least one type
 * node. They then make sure a device node is checked, derive the selected type, address and Device
 * from the checked nodes, show the matching tab page and build that page's control. Tab pages are
 * shown or hidden by attaching them to or detaching them from their TabControl, and every page
 * change stops the read timer, which only the monitor page restarts. Address assignment sends one
 * set-address command per known device over the shared channel adapter, records each confirmed
 * address in the search table, then sends an end command and rebuilds the tree. When the form
 * closes, the device list is written to the table for the active channel type.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using log4net;
using System.Collections;
using iConfig.Common;
using iConfig.Models;
using iConfig.BLL;
using iConfig.Channel;
using iConfig.Controls;
using iConfig.Protocol;
using iConfig.Language;
using iConfig.LOG;


namespace iConfig
{
    public partial class mainForm : Form
    {
        /// <summary>
        /// Scratch column reused while initalDgvRunInfo builds a schema; each Add hands the
        /// instance to the table, so a new one is created before every Add.
        /// </summary>
        DataColumn column;
        /// <summary>
        /// Scratch row shared by addTable_RunInfo and addTable_DebugInfo; it is reassigned with
        /// NewRow before every Add.
        /// </summary>
        DataRow row;
        /// <summary>
        /// Type, address and device chosen the last time the run-parameter page was opened.
        /// </summary>
        string devtype_RunPara = null;
        int devaddr_RunPara = 0;
        Device device_RunPara = null;
        /// <summary>
        /// The debug tab stays visible only when permi_password contains super_password;
        /// initalDgvRunInfo detaches it otherwise.
        /// </summary>
        public string super_password;
        public string permi_password;
        private System.Windows.Forms.ToolStripButton tsbSearch;
        private System.Windows.Forms.ToolStripButton tsbSysPara;
        private System.Windows.Forms.ToolStripButton tsbRunPara;
        public TreeView treeView1;
        /// <summary>
        /// Supplies the serial port settings for the serial channel and the pause, in milliseconds,
        /// after each confirmed address assignment.
        /// </summary>
        public searchObj searchobj = new searchObj();
        private TabControl tabControlView;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private System.Windows.Forms.ToolStripButton tsbProPara;
        private System.Windows.Forms.ToolStripButton tsbDebugSet;
        private System.Windows.Forms.ToolStripButton tsbInfoView;
        private System.Windows.Forms.ToolStripButton tsbSnUpdate;
        private TabPage tabPage3;
        private TabPage tabPage4;
        private TabPage tabPage5;
        private TabPage tabPage6;
        private TabPage tabPage7;
        private DataGridView dgvInfo;
        public TabPage tpDebug;
        public TabControl tabControl1;
        public TabPage tabPage8;
        private DataGridView dgvDebug;
        public TabControl tabControlRUN;
        public TabPage tabPage9;
        public TabPage tabPage10;
        public TabPage tabPage11;
        public TabPage tabPage12;
        public TabPage tabPage13;
        /// <summary>
        /// Tables bound to the monitor grids; TabPageView(6) adds their columns each time it runs
        /// for the monitor page.
        /// </summary>
        public DataTable Info_tabledgv;
        public DataTable Debug_tabledgv;
        public DataTable newInfo_tabledgv;
        public DataTable newDebug_tabledgv;
        /// <summary>
        /// Stopped by every TabPageView call and restarted only when the monitor page is shown.
        /// </summary>
        public System.Windows.Forms.Timer timerReadView;
        private TabPage tabPage14;

        public TabPage tabPage15;
        public TabPage tabPage16;
        public TabPage tabPage17;
        public TabPage tabPage18;
        private TabPage tabPage19;
        public TabPage tabPage35;
        /// <summary>
        /// Search result table; column 4 holds a device's address and column 5 its IP address, and
        /// findTableIndex maps a device key to its row.
        /// </summary>
        public DataTable table;
        /// <summary>
        /// Checked tree nodes; getTypeAddress reads the selection from this list and
        /// defaultSelectOneNode treats an empty list as no selection.
        /// </summary>
        public List<TreeNode> listNodes = new List<TreeNode>();
        /// <summary>
        /// Shared channel adapter, created on first use; the UDP branch of searchSetDeviceAddr
        /// closes it and replaces it on every call.
        /// </summary>
        public ChannelAdapter chWork = null;
        /// <summary>
        /// True while the monitor page is not shown and false while it is; it is set on the form
        /// instance held by gvs.mainfrm.
        /// </summary>
        public Boolean timerReadFlag;

        /// <summary>
        /// Assigns each device in devCommon.hashdev its Newaddr and, over UDP, its Newipaddr, then
        /// ends the assignment and rebuilds the tree. Returns true if at least one device
        /// confirmed; each failure is logged and the loop moves on. Devices are visited in
        /// Hashtable enumeration order, which is not sorted by key.
        /// </summary>
        public bool searchSetDeviceAddrAll()
        {
            bool Ret = false;
            try
            {
                // channeltype 1 selects the serial port; any other value selects UDP.
                ChannelAdapter.ChannelMode mode = (LanType.channeltype == 1) ? ChannelAdapter.ChannelMode.SerialPort : ChannelAdapter.ChannelMode.Udp;
                if (chWork == null)
                {
                    chWork = new ChannelAdapter(mode);
                }
                int cnt = 0;
                foreach (System.Collections.DictionaryEntry de in devCommon.hashdev)
                {
                    Device device = (Device)de.Value;
                    string Channel = device.Channelname;
                    string Sn = device.Sn;
                    int newAddr = device.Newaddr;//分配地址
                    // This byte is the address actually sent, so Newaddr must fit in a byte for
                    // the sent address to match the value written to the table.
                    byte bytAddr = (byte)device.Newaddr;//分配地址
                    if (LanType.channeltype == 1)
                    {
                        //SerialPort
                        if (searchSetDeviceAddr(Channel, Sn, bytAddr)) 
                        {
                            Ret = true;
                            // hashdev keys are boxed ints. The table and the Device are updated
                            // only after the device confirms, so a failed device keeps its old
                            // address in both.
                            int tableIndex = findTableIndex((int)de.Key);
                            table.Rows[tableIndex][4] = newAddr;
                            device.Addr = newAddr;
                            // Spaces successive commands by BroadcastInterval milliseconds; the
                            // pause is skipped after a failure.
                            System.Threading.Thread.Sleep(searchobj.BroadcastInterval);
                        }
                        else
                        {
                            LogOut.Error(string.Format("Confirm inverter fail, channel={0}; sn={1}", Channel, Sn));
                        }
                        cnt++;
                    }
                    else
                    {
                        //Udp
                        string[] ip = device.Newipaddr.Split('.');
                        if (searchSetDeviceAddr(Channel, Sn, bytAddr, Convert.ToByte(ip[0]), Convert.ToByte(ip[1]), Convert.ToByte(ip[2]), Convert.ToByte(ip[3])))
                        {
                            Ret = true;
                            int tableIndex = findTableIndex((int)de.Key);
                            table.Rows[tableIndex][4] = newAddr;
                            // Over UDP the new IP is also recorded, both in column 5 and in the
                            // device's Ipaddr.
                            table.Rows[tableIndex][5] = device.Newipaddr;
                            device.Addr = newAddr;
                            device.Ipaddr = device.Newipaddr;
                            System.Threading.Thread.Sleep(searchobj.BroadcastInterval);
                        }
                        else
                        {
                            LogOut.Error(string.Format("Confirm inverter fail, channel={0}; sn={1}", Channel, Sn));
                        }
                        cnt++;
                    }
                }
                {
                    // The end command is sent once after all devices, whether or not any
                    // confirmed. channeltype 0 uses the UDP frame and any other value the RTU
                    // frame, and the tree is then rebuilt from the updated devices.
                    if (LanType.channeltype == 0)
                    {
                        //发分配结束指令
                        byte[] cmd1 = ModbusAutoSearch.getCmdSetAddrEnd(ModbusAutoSearch.ProtocolMode.ModbusUdp);
                        // Written on the adapter left by the last searchSetDeviceAddr call.
                        chWork.writeData(cmd1);
                        Console.WriteLine("分配地址结束指令：");
                        string str1 = BitConverter.ToString(cmd1).Replace('-', ' ');
                        Console.WriteLine(str1);

                        addTree_NET();//搜索完成后增加树节点
                    }
                    else
                    {
                        byte[] cmd1 = ModbusAutoSearch.getCmdSetAddrEnd(ModbusAutoSearch.ProtocolMode.ModbusRtu);
                        chWork.writeData(cmd1);
                        Console.WriteLine("分配地址结束指令：");
                        string str1 = BitConverter.ToString(cmd1).Replace('-', ' ');
                        Console.WriteLine(str1);

                        addTree_COM();//搜索完成后增加树节点
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop; Ret still reports whether any earlier device
                // confirmed.
                LogOut.Error(ex.ToString());
                Console.WriteLine(ex.ToString());
            }
            return Ret;
        }


        //搜索指定设备并分配地址
        public bool searchSetDeviceAddr(string sCh, string sSn, byte bytAddr, byte ip1 = 0, byte ip2 = 0, byte ip3 = 0, byte ip4 = 0)
        {
            // Sends one set-address command for serial number sSn and waits for a reply; true
            // means some reply was read, and its content is only printed. Over serial the ip
            // arguments are ignored and zeros are sent, while over UDP they carry the new IP.
            // Returns false when the channel cannot be set up or opened, when no reply arrives, or
            // when an exception is thrown.
            bool boolret = false;
            try
            {
                byte[] snBytes = ModbusAutoSearch.snToBytes(sSn, 16);

                ChannelAdapter.ChannelMode mode = (LanType.channeltype == 1) ? ChannelAdapter.ChannelMode.SerialPort : ChannelAdapter.ChannelMode.Udp;
                if (chWork == null)
                    chWork = new ChannelAdapter(mode);

                // mode is recomputed from channeltype on every call, so it can differ from the
                // mode an existing chWork was created with.
                if (mode == ChannelAdapter.ChannelMode.SerialPort)
                {
                    // The port is configured from searchobj and opened again on every call.
                    if (chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits))
                    {
                        if (chWork.openChannel())
                        {
                            //发命令
                            byte[] cmd = ModbusAutoSearch.getCmdSetAddress(ModbusAutoSearch.ProtocolMode.ModbusRtu, sSn, bytAddr, 0, 0, 0, 0);
                            chWork.writeData(cmd);
                            Debug.WriteLine("分配地址：sn:" + sSn);
                            Debug.WriteLine("addr:" + Convert.ToString(bytAddr));
                            Debug.WriteLine(BitConverter.ToString(cmd).Replace('-', ' '));
                            //收回复
                            byte[] recv = null;
                            // recv is printed only after readData reports success.
                            bool bRet = chWork.readData(ref recv);
                            if (!bRet)
                                return false;

                            Console.WriteLine("分配地址广播回复：");
                            Console.WriteLine(BitConverter.ToString(recv).Replace('-', ' '));

                            return true;
                        }
                    }
                }
                else if (mode == ChannelAdapter.ChannelMode.Udp)
                {
                    // For every UDP call the previous adapter is closed and a fresh one is bound
                    // to port 502, the registered Modbus TCP port.
                    chWork.closeChannel();
                    chWork = new ChannelAdapter(mode);

                    {
                        if (chWork.InitalUDP(502))
                        {
                            //发命令
                            byte[] cmd = ModbusAutoSearch.getCmdSetAddress(ModbusAutoSearch.ProtocolMode.ModbusUdp, sSn, bytAddr, ip1, ip2, ip3, ip4);
                            chWork.writeData(cmd);//发送广播
                            Debug.WriteLine("分配地址：sn:" + sSn);
                            Debug.WriteLine("addr:" + Convert.ToString(bytAddr));
                            Debug.WriteLine("ip:" + ip1.ToString() + ip2.ToString() + ip3.ToString() + ip4.ToString());
                            Debug.WriteLine(BitConverter.ToString(cmd).Replace('-', ' '));
                            //收回复
                            byte[] recv = null;
                            bool bRet = chWork.readData(ref recv);
                            if (!bRet)
                                return false;

                            Console.WriteLine("分配地址广播回复：");
                            Console.WriteLine(BitConverter.ToString(recv).Replace('-', ' '));

                            return true;
                        }
                    }
                }
                else { }

            }
            catch (Exception ex)
            {
                LogOut.Error("SEND search confirm cmd error, detail:" + ex.ToString());
                return false;
            }

            return false;
        }

        //控制信息页时间控件
        public string DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            // Formats the absolute difference of two times as hours:minutes:seconds. Hours are
            // total hours and are not wrapped at a day, so 1 day 2 h 3 min 4 s gives "26:03:04",
            // while 5 min 7 s gives "00:05:07". Argument order does not matter, and null is
            // returned only if formatting throws.
            string dateDiff = null;
            try
            {
                // Raw ticks are used, so DateTimeKind plays no part in the difference.
                TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);//相当于ts1.AddTicks(DateTime1.Tick)；
                TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
                TimeSpan ts = ts1.Subtract(ts2).Duration();//Subtract相减；Duration绝对值   
                string hours = ((int)ts.TotalHours).ToString();
                string minutes = ts.Minutes.ToString();
                string seconds = ts.Seconds.ToString();
                // Below 10 total hours, ts.Hours equals the truncated TotalHours, so padding it
                // gives two digits; 10 hours or more stay as total hours.
                if (ts.TotalHours < 10)
                {
                    hours = "0" + ts.Hours.ToString();
                }
                if (ts.Minutes < 10)
                {
                    minutes = "0" + ts.Minutes.ToString();
                }
                if (ts.Seconds < 10)
                {
                    seconds = "0" + ts.Seconds.ToString();
                }
                dateDiff = hours + ":" + minutes + ":"
                            + seconds;
            }
            catch (Exception ex)
            {
                LogOut.Error(ex.ToString());
            }
            return dateDiff;
        }

        /// <summary>
        /// The dialog is modal, so the main window waits until it closes.
        /// </summary>
        private void btnAssignAddr_Click(object sender, EventArgs e)
        {
            frmSettingAddr frmset = new frmSettingAddr();
            frmset.ShowDialog();
        }

        private void mainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            formClosedMethod();
        }
        /// <summary>
        /// Persists the device list for the active channel type; an exception in any table call is
        /// logged and also skips saveSystemIapCfg.
        /// </summary>
        private void formClosedMethod()
        {
            try
            {
                int deleterows = 0;
                int insertrows = 0;
                if (LanType.channeltype == 0)//NET
                {
                    // Deleting before inserting makes the table hold just the current list instead
                    // of accumulating rows across sessions.
                    deleterows = devBLL.DeleteTabel("devnetMgr");
                    insertrows = devBLL.InsertTable_net();
                    devBLL.DeleteTabel("devcomMgr");//下次启动显示本次（网口）的设备

                }
                else
                {
                    deleterows = devBLL.DeleteTabel("devcomMgr");
                    insertrows = devBLL.InsertTable_com();
                    devBLL.DeleteTabel("devnetMgr");

                }
                Console.WriteLine("deleterows:" + deleterows + "  insertrows:" + insertrows);
                saveSystemIapCfg();//保存列宽调整以及IAP文件存储路径配置
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LogOut.Error(ex.ToString());
            }
        }
        //设备搜索
        private void tsbSearch_Click(object sender, EventArgs e)
        {
            setChecked(this.tsbSearch);
            TabPageView(1);
        }

        /// <summary>
        /// Shows exactly one of tabPage9 to tabPage13 in tabControlRUN by giving it that parent and
        /// detaching the other four; any other index detaches all five. Detached pages keep their
        /// contents and can be attached again.
        /// </summary>
        public void RunParaTabPageView(int seindex)
        {
            switch (seindex)
            {
                case 9:
                    tabPage9.Parent = this.tabControlRUN;
                    tabPage10.Parent = null;
                    tabPage11.Parent = null;
                    tabPage12.Parent = null;
                    tabPage13.Parent = null;
                    break;
                case 10:
                    tabPage10.Parent = this.tabControlRUN;
                    tabPage9.Parent = null;
                    tabPage11.Parent = null;
                    tabPage12.Parent = null;
                    tabPage13.Parent = null;
                    break;
                case 11:
                    tabPage11.Parent = this.tabControlRUN;
                    tabPage9.Parent = null;
                    tabPage12.Parent = null;
                    tabPage10.Parent = null;
                    tabPage13.Parent = null;
                    break;
                case 12:
                    tabPage12.Parent = this.tabControlRUN;
                    tabPage9.Parent = null;
                    tabPage11.Parent = null;
                    tabPage10.Parent = null;
                    tabPage13.Parent = null;
                    break;
                case 13:
                    tabPage13.Parent = this.tabControlRUN;
                    tabPage9.Parent = null;
                    tabPage10.Parent = null;
                    tabPage11.Parent = null;
                    tabPage12.Parent = null;
                    break;
                default:
                    tabPage13.Parent = null;
                    tabPage9.Parent = null;
                    tabPage11.Parent = null;
                    tabPage12.Parent = null;
                    tabPage10.Parent = null;
                    break;
            }
        }
        /// <summary>
        /// Shows one page of tabControlView chosen by number (1 to 7, 14 or 19) and detaches the
        /// rest; any other number detaches them all. Each caller in this file passes a fixed number
        /// for its page.
        /// </summary>
        public void TabPageView(int seindex)
        {
            // Every call first re-enables the tree and stops monitor reads; only case 6 turns the
            // reads back on, so leaving the monitor page always ends polling.
            treeView1.Enabled = true;
            iConfig.Common.gvs.mainfrm.timerReadFlag = true;
            timerReadView.Stop();
            switch (seindex)
            {
                case 1:
                    // The search page is rebuilt only when it is not already shown, so a repeated
                    // search click keeps the current table.
                    if (tabPage1.Parent == null)
                    {
                        tabPage1.Parent = this.tabControlView;
                        tabPage2.Parent = null;
                        tabPage3.Parent = null;
                        tabPage4.Parent = null;
                        tabPage5.Parent = null;
                        tabPage6.Parent = null;
                        tabPage7.Parent = null;
                        tabPage14.Parent = null;
                        tabPage19.Parent = null;
                        MakeDataTableAndDisplay();//修改树之后再绘制table
                        treeView1.Enabled = false;//添加config部件后会出现卡顿，暂时加下找搜索不可再操作50-630，checkbox不可再操作
                    }
                    break;
                case 2:
                    tabPage2.Parent = this.tabControlView;
                    // Remove has the same effect as clearing Parent: the page leaves the control
                    // but the object is kept.
                    tabControlView.TabPages.Remove(tabPage1);//设备搜索界面会每次都生成--->在搜索界面无设备搜索下直接删除
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    tabPage6.Parent = null;
                    tabPage7.Parent = null;
                    tabPage14.Parent = null;
                    tabPage19.Parent = null;
                    break;
                case 3:
                    tabPage3.Parent = this.tabControlView;
                    tabPage2.Parent = null;
                    tabPage1.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    tabPage6.Parent = null;
                    tabPage7.Parent = null;
                    tabPage14.Parent = null;
                    tabPage19.Parent = null;
                    break;
                case 4:
                    tabPage4.Parent = this.tabControlView;
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage1.Parent = null;
                    tabPage5.Parent = null;
                    tabPage6.Parent = null;
                    tabPage7.Parent = null;
                    tabPage14.Parent = null;
                    tabPage19.Parent = null;
                    break;
                case 5:
                    tabPage5.Parent = this.tabControlView;
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage1.Parent = null;
                    tabPage6.Parent = null;
                    tabPage7.Parent = null;
                    tabPage14.Parent = null;
                    tabPage19.Parent = null;
                    // The tree stays locked while this page is shown, until the next TabPageView
                    // call re-enables it.
                    treeView1.Enabled = false;
                    break;
                case 6:
                    tabPage6.Parent = this.tabControlView;
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    tabPage1.Parent = null;
                    tabPage7.Parent = null;
                    tabPage14.Parent = null;
                    tabPage19.Parent = null;

                    // The monitor tables get their columns and rows before the timer is restarted
                    // to read into them.
                    initalDgvRunInfo(Info_tabledgv);
                    initalDgvRunInfo_new(newInfo_tabledgv);
                    initalDgvDebugInfo(Debug_tabledgv);
                    initalDgvDebugInfo_new(newDebug_tabledgv);

                    // Clearing the flag and starting the timer together begin monitor reads.
                    iConfig.Common.gvs.mainfrm.timerReadFlag = false;
                    timerReadView.Start();
                    break;
                case 7:
                    tabPage7.Parent = this.tabControlView;
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    tabPage6.Parent = null;
                    tabPage1.Parent = null;
                    tabPage14.Parent = null;
                    tabPage19.Parent = null;
                    break;
                case 14:
                    tabPage14.Parent = this.tabControlView;
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    tabPage6.Parent = null;
                    tabPage1.Parent = null;
                    tabPage7.Parent = null;
                    tabPage19.Parent = null;
                    break;
                case 19:
                    tabPage19.Parent = this.tabControlView;
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    tabPage6.Parent = null;
                    tabPage1.Parent = null;
                    tabPage7.Parent = null;
                    tabPage14.Parent = null;
                    break;
                default:
                    tabPage7.Parent = null;
                    tabPage2.Parent = null;
                    tabPage3.Parent = null;
                    tabPage4.Parent = null;
                    tabPage5.Parent = null;
                    tabPage6.Parent = null;
                    tabPage1.Parent = null;
                    tabPage14.Parent = null;
                    tabPage19.Parent = null;
                    break;
            }
            // SelectedTab is null when the default case has detached every page.
            if (tabControlView.SelectedTab != null) tabControlView.SelectedTab.Show();//移除选中页后 Mono 不显示新的选中页
        }

        //系统参数设置
        private void tsbSysPara_Click(object sender, EventArgs e)
        {
            setChecked(this.tsbSysPara);
            // The root must have at least one type node; otherwise a message is shown and the page
            // does not change.
            if (this.treeView1.Nodes.Count == 0 || this.treeView1.Nodes[0].Nodes.Count < 1)
            {
                MessageBox.Show(LanType.getText("nodevice",""));
                return;
            }
            // Ensures some device node is checked before the selection is read.
            defaultSelectOneNode();//定位一个树节点
            AutoSysparaControl();
        }
        /// <summary>
        /// Shows page 2 and builds sysparaControl for the selection; nothing is built when no type
        /// was found, and the control's reference is not kept.
        /// </summary>
        private void AutoSysparaControl()
        {
            TabPageView(2);
            string devtype;
            int devaddr;
            Device device;
            getTypeAddress(out devtype, out devaddr, out device);
            if (devtype != "")
            {
                sysparaControl spc = new sysparaControl(devtype, devaddr, device);
            }
        }
        /// <summary>
        /// Shows page 4 and builds protectControl for the selection; nothing is built when no type
        /// was found.
        /// </summary>
        private void AutoProctparaControl()
        {
            TabPageView(4);
            string devtype;
            int devaddr;
            Device device;
            getTypeAddress(out devtype, out devaddr, out device);
            if (devtype != "")
            {
                protectControl pc = new protectControl(devtype, devaddr, device);
            }
        }
        /// <summary>
        /// Shows page 7 and builds snupdateControl. A zero address, meaning no device node or more
        /// than one is checked, raises a message, yet the control is still built whenever a type
        /// was found.
        /// </summary>
        private void AutoSnUpdateControl()
        {
            TabPageView(7);
            string devtype;
            int devaddr;
            Device device;
            getTypeAddress(out devtype, out devaddr, out device);
            if (devaddr == 0)
            {
                MessageBox.Show(LanType.getText("onlyonedev", ""));
            }
            if (devtype != "")
            {
                snupdateControl suc = new snupdateControl(devtype, devaddr, device);
            }
        }
        /// <summary>
        /// Derives type, address and device from the checked nodes, walking listNodes from the end
        /// so that the earliest matching node sets the final values. Text containing '#' marks a
        /// device node, whose Tag must be a Device. Text containing "SG" in any case sets only the
        /// type. With more than one device node the address is 0 and a new Device carries just the
        /// type and an empty IP. With none, the type may still come from a type node and the
        /// address stays 0.
        /// </summary>
        private void getTypeAddress(out string devtype, out int devaddr, out Device device)
        {
            device = null;
            devtype = "";
            devaddr = 0;
            int addr = 0;
            for (int row = listNodes.Count - 1; row >= 0; row--)
            {
                String valueCell = listNodes[row].Text;

                if (valueCell.Contains("#"))
                {
                    addr++;
                    // The number is read from the second character up to any '(': "#3(SN1)" gives
                    // Substring(1, 1) = "3", and "#12" gives "12". Non-numeric text there throws
                    // FormatException, which this method does not catch.
                    devaddr = valueCell.IndexOf("(") == -1 ? Convert.ToInt32(valueCell.Substring(1)):Convert.ToInt32(valueCell.Substring(1, valueCell.IndexOf("(")-1));
                    device = (Device)listNodes[row].Tag;
                    devtype = device.Devtype;
                }
                else if (valueCell.ToUpper().Contains("SG"))
                {
                    devtype = valueCell;
                }


            }
            // addr counts device nodes, not distinct addresses.
            if (addr > 1)
            {
                devaddr = 0;
                device = null;
                device = new Device();
                device.Devtype = devtype;
                device.Ipaddr = "";
            }
        }

        //运行参数
        private void tsbRunPara_Click(object sender, EventArgs e)
        {
            setChecked(this.tsbRunPara);
            if (this.treeView1.Nodes.Count == 0 || this.treeView1.Nodes[0].Nodes.Count < 1)
            {
                MessageBox.Show(LanType.getText("nodevice",""));
                return;
            }
            defaultSelectOneNode();//定位一个树节点

            TabPageView(3);

            string devtype;
            int devaddr;
            Device device;
            getTypeAddress(out devtype, out devaddr, out device);

            if (devtype != "")
            {
                // Unlike the other pages, the selection is also kept in the _RunPara fields, and
                // runparaControl receives "tabPage9" as an extra argument.
                devtype_RunPara = devtype;
                devaddr_RunPara = devaddr;
                device_RunPara = device;
                runparaControl rpc = new runparaControl(devtype, devaddr, device, "tabPage9");
            }
        }

        //保护参数
        private void tsbProPara_Click(object sender, EventArgs e)
        {
            setChecked(this.tsbProPara);
            if (this.treeView1.Nodes.Count == 0 || this.treeView1.Nodes[0].Nodes.Count < 1)
            {
                MessageBox.Show(LanType.getText("nodevice",""));
                return;
            }
            defaultSelectOneNode();//定位一个树节点
            AutoProctparaControl();
        }
        /// <summary>
        /// When no node is checked, checks the first device under the first type node and then
        /// calls treeViewClick. Callers only guard that a type node exists, so the first type node
        /// must have at least one child or the indexing throws.
        /// </summary>
        public void defaultSelectOneNode()
        {
            int devtypesum = this.treeView1.Nodes[0].Nodes.Count;//类型节点个数
            Console.WriteLine("类型节点个数" + devtypesum);
            int checksum = listNodes.Count;
            if (checksum == 0)
            {
                Console.WriteLine("树节点没选中");
                treeView1.Nodes[0].Nodes[0].Nodes[0].Checked = true;
                treeViewClick();
            }
            else
            {
                Console.WriteLine(checksum + "个树节点被选中");
            }
        }

        //调试
        private void tsbDebugSet_Click(object sender, EventArgs e)
        {
            // The debug page and its first inner page are shown before the device check, so with
            // an empty tree the page opens with no message and no debugControl.
            setChecked(this.tsbDebugSet);

            TabPageView(5);
            // Attaches tabPage8 to tabControl1 on the form held by gvs.mainfrm and detaches the
            // other inner pages.
            iConfig.Common.gvs.mainfrm.tabPage8.Parent = iConfig.Common.gvs.mainfrm.tabControl1;
            tabPage15.Parent = null;
            tabPage16.Parent = null;
            tabPage17.Parent = null;
            tabPage18.Parent = null;
            tabPage35.Parent = null;

            if (this.treeView1.Nodes.Count == 0 || this.treeView1.Nodes[0].Nodes.Count < 1)
            {
                return;
            }
            defaultSelectOneNode();//定位一个树节点

            string devtype;
            int devaddr;
            Device device;
            getTypeAddress(out devtype, out devaddr, out device);
            if (devtype != "")
            {
                debugControl dbc = new debugControl(devtype, devaddr, device);
            }
        }

        //监控
        private void tsbInfoView_Click(object sender, EventArgs e)
        {
            setChecked(this.tsbInfoView);
            if (this.treeView1.Nodes.Count == 0 || this.treeView1.Nodes[0].Nodes.Count < 1) {
                MessageBox.Show(LanType.getText("nodevice",""));
                return;
            }
            // Returning here avoids running TabPageView(6) again while the page is up, which would
            // add the table columns a second time and restart the timer.
            if (this.tabPage6.Parent == this.tabControlView)
            {
                Console.WriteLine("%%%%%%%%%%%%%%%%%%^&&****((()_)(_()@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@xxxxxxxxxxyyyyyyyyyyyy");
                return;
            }

            TabPageView(6);
            // Keeps the separator column at its minimum width.
            this.dgvInfo.Columns[3].Width = this.dgvInfo.Columns[3].MinimumWidth;
            // Any exception from this width change is swallowed.
            try { this.dgvDebug.Columns[3].Width = -1; } catch (Exception) { }
        }

        private void tsbSnUpdate_Click(object sender, EventArgs e)
        {
            setChecked(this.tsbSnUpdate);

            if (this.treeView1.Nodes.Count == 0 || this.treeView1.Nodes[0].Nodes.Count < 1)
            {
                MessageBox.Show(LanType.getText("nodevice",""));
                return;
            }
            defaultSelectOneNode();//定位一个树节点
            AutoSnUpdateControl();
        }
        /// <summary>
        /// Adds seven columns to tabledgv: number, point name and value twice, with an empty-named
        /// separator between the two sets. It then fills rows, binds the table to dgvInfo and
        /// styles the grid's columns by index. The table must not already hold these columns. An
        /// exception, such as a duplicate column name, is logged and leaves the rest of the setup
        /// undone.
        /// </summary>
        public void initalDgvRunInfo(DataTable tabledgv)
        {
            try
            {
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.Int32");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_no", "");
                tabledgv.Columns.Add(column);//no
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = LanType.getText("column_pointname","");
                tabledgv.Columns.Add(column);//point
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_value","");
                tabledgv.Columns.Add(column);//value
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = "";
                tabledgv.Columns.Add(column);//kong
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.Int32");
                column.DefaultValue = 1;
                // The trailing space keeps the right-hand names distinct, since a DataTable
                // rejects two columns with the same name.
                column.ColumnName = LanType.getText("column_no","") + " ";
                tabledgv.Columns.Add(column);//no
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = LanType.getText("column_pointname","") + " ";
                tabledgv.Columns.Add(column);//point
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText("column_value","") + " ";
                tabledgv.Columns.Add(column);//value

                addTable_RunInfo(tabledgv);

                // Grid columns exist only after addTable_RunInfo has bound the table, so these
                // settings must follow that call; indexes 0 to 6 follow the order in which the
                // columns were added.
                this.dgvInfo.Columns[0].ReadOnly = true;//编号
                this.dgvInfo.Columns[1].ReadOnly = true;//点名
                this.dgvInfo.Columns[2].ReadOnly = true;//数据
                this.dgvInfo.Columns[3].ReadOnly = true;//分隔
                this.dgvInfo.Columns[4].ReadOnly = true;//编号
                this.dgvInfo.Columns[5].ReadOnly = true;//点名
                this.dgvInfo.Columns[6].ReadOnly = true;//数据

                DataGridViewCellStyle labelStyle = new DataGridViewCellStyle();
                labelStyle.BackColor = Color.White;
                this.dgvInfo.Columns[0].DefaultCellStyle = labelStyle;
                this.dgvInfo.Columns[1].DefaultCellStyle = labelStyle;
                this.dgvInfo.Columns[2].DefaultCellStyle = labelStyle;
                this.dgvInfo.Columns[3].DefaultCellStyle = labelStyle;
                this.dgvInfo.Columns[4].DefaultCellStyle = labelStyle;
                this.dgvInfo.Columns[5].DefaultCellStyle = labelStyle;
                this.dgvInfo.Columns[6].DefaultCellStyle = labelStyle;
                this.dgvInfo.Columns[0].Width = 24;//编号
                this.dgvInfo.Columns[1].Width = 100;//点名
                this.dgvInfo.Columns[2].Width = 80;//数据
                this.dgvInfo.Columns[3].Width = this.dgvInfo.Columns[3].MinimumWidth;
                this.dgvInfo.Columns[4].Width = 24;//编号
                this.dgvInfo.Columns[5].Width = 100;//点名
                this.dgvInfo.Columns[6].Width = 90;
                this.dgvInfo.Columns[3].HeaderText = "";//分隔
                // A null permi_password throws here and lands in the catch below, leaving the
                // debug tab as it was.
                if (!permi_password.Contains(super_password))
                {
                    tpDebug.Parent = null;
                }

            }
            catch (Exception e)
            {
                
                Console.WriteLine(e.ToString());
                LogOut.Error(e.ToString());
            }

        }

        /// <summary>
        /// Lays 48 point names from getInfoViewHash out as 24 rows of two side-by-side entries,
        /// then binds the table to dgvInfo. Keys must be ints, since they are unboxed with (int),
        /// and there must be at least 48 of them. Fewer keys throw ArgumentOutOfRangeException,
        /// which reaches the caller's catch, and keys after the 48th are not shown.
        /// </summary>
        public void  addTable_RunInfo(DataTable tabledgv)
        {
            Hashtable hashInfo = LanType.getInfoViewHash();
            System.Collections.ArrayList alInfo = new ArrayList(hashInfo.Keys);
            alInfo.Sort();
            // Sorted keys 0 to 20 fill the left side and keys 21 to 41 the right side. With keys 1
            // to 48, row 0 shows 1 beside 22+3 = 25, and row 20 shows 21 beside 42+3 = 45.
            for (int i = 0; i < 21; i++)
            {
                row = tabledgv.NewRow();

                row[0] = alInfo[i];
                row[1] = hashInfo[alInfo[i]].ToString();
                row[2] = "0";
                row[3] = "";
                row[4] = (int)alInfo[i + 21] + 3;
                row[5] = hashInfo[alInfo[i + 21]].ToString();
                row[6] = "0";

                tabledgv.Rows.Add(row);//42
            }

            // The last six keys fill three more rows, with offsets shifting the numbers down on
            // the left and up on the right. With keys 1 to 48, i = 42 gives 43-21 = 22 beside 44+2
            // = 46, and i = 44 gives 45-22 = 23 beside 46+1 = 47. Then i = 46 gives 47-23 = 24
            // beside 48, so the left side reads 1 to 24 and the right 25 to 48.
            for (int i = 42; i < 48; i = i + 2)
            {
                if (i == 42)
                {
                    row = tabledgv.NewRow();
                    row[0] = (int)alInfo[i] - 21; ;
                    row[1] = hashInfo[alInfo[i]].ToString();
                    row[2] = "0";
                    row[3] = "";
                    row[4] = (int)alInfo[i + 1] + 2;
                    row[5] = hashInfo[alInfo[i + 1]].ToString();
                    row[6] = "0";
                }
                if (i == 44)
                {
                    row = tabledgv.NewRow();
                    row[0] = (int)alInfo[i] - 22; ;
                    row[1] = hashInfo[alInfo[i]].ToString();
                    row[2] = "0";
                    row[3] = "";
                    row[4] = (int)alInfo[i + 1] + 1;
                    row[5] = hashInfo[alInfo[i + 1]].ToString();
                    row[6] = "0";
                }
                if (i == 46)
                {
                    row = tabledgv.NewRow();
                    row[0] = (int)alInfo[i] - 23; ;
                    row[1] = hashInfo[alInfo[i]].ToString();
                    row[2] = "0";
                    row[3] = "";
                    row[4] = (int)alInfo[i + 1];
                    row[5] = hashInfo[alInfo[i + 1]].ToString();
                    row[6] = "0";
                }
                tabledgv.Rows.Add(row);
            }

            this.dgvInfo.DataSource = tabledgv;
        }
        /// <summary>
        /// Adds one row per key of getDebugViewHash in sorted key order, with its name and a "0"
        /// value, and binds the table to dgvDebug. The table needs at least three columns, and an
        /// empty hash leaves it with no rows.
        /// </summary>
        public void addTable_DebugInfo(DataTable tabledgv)
        {
            Hashtable hashInfo = LanType.getDebugViewHash();
            System.Collections.ArrayList alInfo = new ArrayList(hashInfo.Keys);
            alInfo.Sort();
            for (int i = 0; i < alInfo.Count; i++)
            {
                row = tabledgv.NewRow();

                row[0] = alInfo[i];
                row[1] = hashInfo[alInfo[i]].ToString();
                row[2] = "0";

                tabledgv.Rows.Add(row);
            }

            this.dgvDebug.DataSource = tabledgv;
        }
    }
}
