/*
 * Lets the user give each known device a new address, and in the IP channel mode also a new IP
 * address with either DHCP or a static mask and gateway. Load copies the devices from
 * Models.devCommon.hashdev into tabledgv, binds it to the grid and sorts it by serial number. The
 * numeric box and the first IP box then rewrite the new address column and the new IP column in
 * displayed row order. Confirm starts assignAddress on a worker thread and shows a modal waiting
 * form, which the worker later closes through Invoke. Cancel raises flagNo and rebuilds the main
 * form's device tree.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using iConfig.Common;



namespace iConfig
{
    public partial class frmSettingAddr : Form
    {
        /// <summary>
        /// Assigned only in btnNO_Click, and only to true, so it marks that the user cancelled this
        /// dialog.
        /// </summary>
        public static bool flagNo = false;

        /// <summary>
        /// Eight bytes: mask octets in 0..3 and gateway octets in 4..7. It is filled only when
        /// channeltype is 0 and the static option is chosen, which is also the only case where
        /// setDHCP sends it.
        /// </summary>
        private byte[] subweb;
        /// <summary>
        /// Created on the UI thread after the worker has started; the worker closes it through
        /// Invoke.
        /// </summary>
        private FormWaiting assignAddrWait;
        /// <summary>
        /// Scratch fields reused while the table's columns and rows are built.
        /// </summary>
        private DataColumn column;
        private DataRow row;

        public frmSettingAddr()
        {
            InitializeComponent();
            splitContainer1.SplitterWidth = 3;
        }

        /// <summary>
        /// Validates input, then hands the work to assignAddress and blocks on the waiting dialog
        /// until the worker closes it.
        /// </summary>
        private void btnYES_Click(object sender, EventArgs e)
        {
            // channeltype 0 is the mode that adds the two IP columns and the IP settings group.
            if (Language.LanType.channeltype == 0)
            {
                if (radioButton2.Checked)
                {
                    // 先检查输入的子网掩码是否合理

                    if (!isValidateSubweb(ipTextBox2.RangeAValue, ipTextBox2.RangeBValue, ipTextBox2.RangeCValue, ipTextBox2.RangeDValue))
                    {
                        MessageBox.Show(Language.LanType.getText("subweberror"));
                        return;
                    }

                    subweb = new byte[8];
                    subweb[0] = (byte)ipTextBox2.RangeAValue;
                    subweb[1] = (byte)ipTextBox2.RangeBValue; ;
                    subweb[2] = (byte)ipTextBox2.RangeCValue;
                    subweb[3] = (byte)ipTextBox2.RangeDValue;
                    subweb[4] = (byte)ipTextBox3.RangeAValue;
                    subweb[5] = (byte)ipTextBox3.RangeBValue;
                    subweb[6] = (byte)ipTextBox3.RangeCValue;
                    subweb[7] = (byte)ipTextBox3.RangeDValue;
                }
            }

            // The thread must start before ShowDialog, because ShowDialog blocks here, and its
            // message loop is what lets the worker's Invoke calls run.
            Thread thread = new Thread(assignAddress);
            thread.Start();
            assignAddrWait = new FormWaiting(Language.LanType.getText("msgAssignAddrAuto", "正在分配地址，请稍候......"));
            Console.WriteLine("分配地址确认包 1");
            assignAddrWait.ShowDialog();
           
            // Reached only after the waiting dialog's ShowDialog returns.
            this.Close();
        }

        /// <summary>
        /// Keeps the main form's channel if it is already in UDP mode and otherwise replaces it. If
        /// InitalUDP fails, nothing is sent and no error is reported.
        /// </summary>
        private void setDHCP()
        {
            if (Common.gvs.mainfrm.chWork == null || Common.gvs.mainfrm.chWork.Mode != Channel.ChannelAdapter.ChannelMode.Udp)
            {
                Common.gvs.mainfrm.chWork = new Channel.ChannelAdapter(Channel.ChannelAdapter.ChannelMode.Udp);

            }
            // 502 is the standard Modbus port.
            if (Common.gvs.mainfrm.chWork.InitalUDP(502))
            {
                byte[] dhcpbyte;
                // radioButton1 is the DHCP option; otherwise the static mask and gateway go out in
                // subweb.
                if (radioButton1.Checked)
                {
                    dhcpbyte = Protocol.ModbusAutoSearch.SetDHCP_on(Protocol.ModbusAutoSearch.ProtocolMode.ModbusUdp);
                    Common.gvs.mainfrm.chWork.writeData(dhcpbyte);
                    Console.WriteLine("设置DHCP ON：");
                    Console.WriteLine(BitConverter.ToString(dhcpbyte).Replace('-', ' '));
                }
                else
                {
                    dhcpbyte = Protocol.ModbusAutoSearch.SetDHCPB_off(Protocol.ModbusAutoSearch.ProtocolMode.ModbusUdp, subweb);
                    Common.gvs.mainfrm.chWork.writeData(dhcpbyte);
                    Console.WriteLine("设置DHCP OFF：");
                    Console.WriteLine(BitConverter.ToString(dhcpbyte).Replace('-', ' '));
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread and reads the grid and radio buttons directly. It copies the
        /// edited values into the device objects before calling searchSetDeviceAddrAll.
        /// </summary>
        private void assignAddress()
        {

            if (Language.LanType.channeltype == 0)
            {
                // 配置DHCP
                setDHCP();

                // Cell 0 holds the hashdev key, cell 3 the new address and cell 5 the new IP. The
                // column indexes follow the order set in initalDataGridView.
                for (int index = 0; index < dgvAutoAddr.Rows.Count; index++)
                {
                    int did = Convert.ToInt32(dgvAutoAddr.Rows[index].Cells[0].Value);
                    Models.Device dev = Models.devCommon.getDeviceFrmComm(did);
                    dev.Newaddr = Convert.ToInt32(dgvAutoAddr.Rows[index].Cells[3].Value);
                    dev.Newipaddr = Convert.ToString(dgvAutoAddr.Rows[index].Cells[5].Value);
                }
            }
            else
            {

                for (int index = 0; index < dgvAutoAddr.Rows.Count; index++)
                {
                    int did = Convert.ToInt32(dgvAutoAddr.Rows[index].Cells[0].Value);
                    Models.Device dev = Models.devCommon.getDeviceFrmComm(did);
                    dev.Newaddr = Convert.ToInt32(dgvAutoAddr.Rows[index].Cells[3].Value);
                }
            }

            // The result only decides whether the local adapter is changed; the 15 s wait and
            // frmDefaultSet follow either way.
            bool flagset = Common.gvs.mainfrm.searchSetDeviceAddrAll();
            if (Language.LanType.channeltype == 0 && radioButton2.Checked && flagset)
            {
                string ipaddr = ipTextBox1.IPaddress;
                string localIp = ipaddr.Substring(0, ipaddr.LastIndexOf('.') + 1) + "254";
                try
                {
                    Common.gvs.mainfrm.SetIpAdapter(localIp, ipTextBox2.IPaddress, ipTextBox3.IPaddress);
                }
                catch (Exception ex)
                {
                    LOG.LogOut.Error(ex.ToString());
                }
                Common.gvs.mainfrm.searchobj.currentip = localIp;
                Common.gvs.mainfrm.searchobj.subnets = ipTextBox2.IPaddress;
                Common.gvs.mainfrm.searchobj.defaultGateway = ipTextBox3.IPaddress;
                
                // Sleeps one second before each check. tries runs from 1 to 9 before reaching 10,
                // so at most nine checks, about nine seconds. Only the first row, column 5, of the
                // main form's table is checked.
                int tries = 1;
                while (true)
                {
                    Console.WriteLine("ping time:  " + tries * 1000);
                    Thread.Sleep(1000);
                    if (Common.gvs.CheckIPAddr(Convert.ToString(Common.gvs.mainfrm.table.Rows[0][5])))
                    {
                        break;
                    }
                    tries++;
                    if (tries == 10)
                    {
                        // Shown from the worker thread; the return skips the 15 s wait and
                        // frmDefaultSet.
                        MessageBox.Show(Convert.ToString(Common.gvs.mainfrm.table.Rows[0][5]) + ";" + Language.LanType.getText("ipUnreachable", ""));   
                        this.Invoke(new MethodInvoker(() => { assignAddrWait.Close(); }));
                        return;
                    }
                }
            }
            
            // A fixed wait before the waiting form is closed on the UI thread and the next dialog
            // opens inside the same Invoke.
            Thread.Sleep(15000);
            this.Invoke(new MethodInvoker(() =>
            {
                assignAddrWait.Close();
                frmDefaultSet frmAddr = new frmDefaultSet();
                frmAddr.ShowDialog();
            }));
        }

        /// <summary>
        /// Rebuilds the flow panel so the address group comes first, the IP group only in
        /// channeltype 0, and the grid last.
        /// </summary>
        private void frmSettingAddr_Load(object sender, EventArgs e)
        {
            flowLayoutPanel1.Controls.Clear();
            flowLayoutPanel1.Controls.Add(groupBox2);

            if (Language.LanType.channeltype == 0)
            {
                flowLayoutPanel1.Controls.Add(groupBox1);
            }
            flowLayoutPanel1.Controls.Add(dgvAutoAddr);

            initalDataGridView();
            // 排序
            dgvAutoAddr.Sort(dgvAutoAddr.Columns[1], System.ComponentModel.ListSortDirection.Ascending);

            // Keeps the last consecutive address within 246: with 5 rows the maximum is 242,
            // giving 242..246. Until the value changes, each new address equals the device's
            // current one.
            numericUpDown1.Maximum = 246 - dgvAutoAddr.Rows.Count + 1;


        }

        /// <summary>
        /// The columns are named with localized text, so the rest of the form uses indexes: 0 key,
        /// 1 serial, 2 address, 3 new address, then 4 IP and 5 new IP in channeltype 0.
        /// </summary>
        private void initalDataGridView()
        {
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.DefaultValue = 1;
            column.ColumnName = iConfig.Language.LanType.getText("column_no");
            tabledgv.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.DefaultValue = "";
            column.ColumnName = iConfig.Language.LanType.getText("column_sn");
            tabledgv.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.DefaultValue = 1;
            column.ColumnName = iConfig.Language.LanType.getText("column_devaddr");
            tabledgv.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.DefaultValue = 1;
            column.ColumnName = iConfig.Language.LanType.getText("column_newaddr");
            tabledgv.Columns.Add(column);

            if (Language.LanType.channeltype == 0)
            {
                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = iConfig.Language.LanType.getText("column_ipaddr");
                tabledgv.Columns.Add(column);

                column = new DataColumn();
                column.DataType = System.Type.GetType("System.String");
                column.DefaultValue = "";
                column.ColumnName = iConfig.Language.LanType.getText("column_newipaddr");
                tabledgv.Columns.Add(column);
            }

            // Every column is read-only, so new values change only through the numeric box and the
            // IP box.
            if (Language.LanType.channeltype == 1)
            {
                addTable_com(tabledgv);
                dgvAutoAddr.Columns[0].ReadOnly = true;
                dgvAutoAddr.Columns[1].ReadOnly = true;
                dgvAutoAddr.Columns[2].ReadOnly = true;
                dgvAutoAddr.Columns[3].ReadOnly = true;
                DataGridViewCellStyle dgvCellStyle = new DataGridViewCellStyle();
                dgvCellStyle.BackColor = Color.White;

                dgvAutoAddr.Columns[0].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[1].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[2].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[3].DefaultCellStyle = dgvCellStyle;

            }
            else
            {
                addTable_net(tabledgv);
                dgvAutoAddr.Columns[0].ReadOnly = true;
                dgvAutoAddr.Columns[1].ReadOnly = true;
                dgvAutoAddr.Columns[2].ReadOnly = true;
                dgvAutoAddr.Columns[3].ReadOnly = true;
                dgvAutoAddr.Columns[4].ReadOnly = true;
                dgvAutoAddr.Columns[5].ReadOnly = true;
                DataGridViewCellStyle dgvCellStyle = new DataGridViewCellStyle();
                dgvCellStyle.BackColor = Color.White;

                dgvAutoAddr.Columns[0].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[1].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[2].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[3].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[4].DefaultCellStyle = dgvCellStyle;
                dgvAutoAddr.Columns[5].DefaultCellStyle = dgvCellStyle;

            }

            // Width is set only for the key, serial and current address columns; the rest share
            // the space left by Fill mode.
            dgvAutoAddr.Columns[0].Width = 50;
            dgvAutoAddr.Columns[1].Width = 100;
            dgvAutoAddr.Columns[2].Width = 100;

        }

        /// <summary>
        /// Adds one row per device in ascending key order. Current and new columns start with the
        /// same values, then binds the table to the grid.
        /// </summary>
        public void addTable_net(DataTable tabledgv)
        {
            ArrayList aList = new ArrayList(Models.devCommon.hashdev.Keys);

            // ArrayList.Sort needs all keys to be the same comparable type, and the foreach casts
            // each key to int.
            aList.Sort();
            foreach (int did in aList)
            {
                row = tabledgv.NewRow();
                Models.Device dev = (Models.Device)Models.devCommon.hashdev[did];
                row[0] = did;
                row[1] = dev.Sn;
                row[2] = dev.Addr;
                row[3] = dev.Addr;
                row[4] = dev.Ipaddr;
                row[5] = dev.Ipaddr;
                tabledgv.Rows.Add(row);
            }
            dgvAutoAddr.DataSource = tabledgv;
        }

        /// <summary>
        /// Same as addTable_net, without the two IP columns.
        /// </summary>
        public void addTable_com(DataTable tabledgv)
        {
            ArrayList aList = new ArrayList(Models.devCommon.hashdev.Keys);

            aList.Sort();
            foreach (int did in aList)
            {
                row = tabledgv.NewRow();
                Models.Device dev = (Models.Device)Models.devCommon.hashdev[did];
                row[0] = did;
                row[1] = dev.Sn;
                row[2] = dev.Addr;
                row[3] = dev.Addr;
                tabledgv.Rows.Add(row);
            }
            dgvAutoAddr.DataSource = tabledgv;
        }

        /// <summary>
        /// Rebuilds the main form's tree for the active channel type before closing.
        /// </summary>
        private void btnNO_Click(object sender, EventArgs e)
        {
            flagNo = true;
            if (Language.LanType.channeltype == 1)
            {
                Common.gvs.mainfrm.addTree_COM();
            }
            else
            {
                Common.gvs.mainfrm.addTree_NET();
            }
            Close();
        }
        /// <summary>
        /// A field initializer, so the table exists before the constructor body and Load run.
        /// </summary>
        public DataTable tabledgv = new DataTable("tabledgv");

        // 自动分配地址
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // Example: start 10 with three rows gives 10, 11, 12 in the grid's current sorted
            // order.
            int startAddr = Convert.ToInt32(numericUpDown1.Value);

            for (int i = 0; i < dgvAutoAddr.Rows.Count; i++)
            {
                dgvAutoAddr.Rows[i].Cells[3].Value = startAddr + i;// 新的Modbus地址
            }
        }

        private void dgvAutoAddr_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Row -1 is the header. Only non-empty new-address and new-IP cells are drawn blue.
            if (e.RowIndex != -1
                && (e.ColumnIndex == 3 || e.ColumnIndex == 5)
                && e.Value != null
                && e.Value.ToString() != "")
            {
                e.CellStyle.ForeColor = Color.Blue;
                e.CellStyle.SelectionBackColor = Color.BlueViolet;
            }

        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // 隐藏设置的界面
            pannel2Visible();

        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            pannel2Visible();
        }

        /// <summary>
        /// panel2 holds the IP, mask and gateway boxes, which are hidden while DHCP is selected.
        /// </summary>
        private void pannel2Visible()
        {
            if (radioButton1.Checked)
            {
                panel2.Visible = false;
            }
            else
            {
                panel2.Visible = true;
            }
        }
        // IP 网段改变了
        private void modifyIP()
        {
            int index = ipTextBox1.RangeDValue;
            bool ipsFit = index + dgvAutoAddr.Rows.Count <= 254;
            if (ipsFit)
            {
                for (int i = 0; i < dgvAutoAddr.Rows.Count; i++)
                {
                    dgvAutoAddr.Rows[i].Cells[5].Value = ipTextBox1.IPaddress.Substring(0, ipTextBox1.IPaddress.LastIndexOf('.') + 1) + (index + i).ToString();
                }
            }
            else
            {
                MessageBox.Show(Language.LanType.getText("autoIPoutindex"));
            }
        }

        /// <summary>
        /// The designer binds this handler to all four octet events of ipTextBox1, so any octet
        /// edit refills the new IP column.
        /// </summary>
        private void ipTextBox1_rangeAChanged()
        {
            modifyIP();
        }

        /// <summary>
        /// Shared by both drag handler pairs, which move the borderless form by its top panel or
        /// its label.
        /// </summary>
        Point start;//窗体位置
        Point locat;

        private void splitContainer1_Panel1_MouseDown(object sender, MouseEventArgs e)
        {
            start = Control.MousePosition;
            locat = this.Location;
        }

        private void splitContainer1_Panel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point newlocat = Control.MousePosition;

                // New position = location at mouse-down plus the mouse movement since then.
                this.Location = new Point(locat.X + newlocat.X - start.X, locat.Y + newlocat.Y - start.Y);
            }
        }

        private void label7_MouseDown(object sender, MouseEventArgs e)
        {
            start = Control.MousePosition;
            locat = this.Location;
        }

        private void label7_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point newlocat = Control.MousePosition;

                this.Location = new Point(locat.X + newlocat.X - start.X, locat.Y + newlocat.Y - start.Y);
            }
        }

        /// <summary>
        /// Left-pads to eight bits, e.g. 5 becomes "101" and then "00000101".
        /// </summary>
        private string toBitString(byte everybt)
        {
            string temp = Convert.ToString(everybt, 2);
            int bitCount = temp.Length;
            for (int i = 0; i < 8 - bitCount; i++)
            {
                temp = "0" + temp;
            }
            return temp;
        }

        private bool isValidateSubweb(int sub1, int sub2, int sub3, int sub4)
        {
            //检查输入的子网掩码是否有效
            bool flagIsSubweb = false;
            string strSubweb = toBitString((byte)sub1) + toBitString((byte)sub2) + toBitString((byte)sub3) + toBitString((byte)sub4);
            if (strSubweb != ""
                && !strSubweb.Contains("01"))
            {
                flagIsSubweb = true;
            }

            return flagIsSubweb;
        }
    }
}
