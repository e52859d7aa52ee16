/*
 * Runs the main window's device communication and the views tied to it. It scans serial replies
 * for 27-byte device identity frames and records each device in the shared device table, the
 * device list and the per-type tree. SendControlBytes, ReadBytes and ReadBytesFromNet share the
 * form-level chWork adapter: each one configures it, opens it, writes a frame, polls for a reply
 * with sleeps, and then closes it. The debug panel turns hex text into bytes, appends a CRC in
 * serial mode and prints the reply, on a click or from a timer. Timer handlers show search
 * progress, end a manual network search, and reset the info views when the selected device
 * changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Net;

using iConfig.Controls;
using iConfig.Models;
using iConfig.LOG;
using iConfig.Common;
using iConfig.Language;
using iConfig.Channel;
using iConfig.Protocol;

namespace iConfig
{
    /// <summary>
    /// 主窗口表格
    /// </summary>
    public partial class mainForm : Form
    {
        /// <summary>
        /// Builds the three-column structure (number, point name, value) of the debug DataTable,
        /// using localized headers. It then locks and styles the matching grid columns. Any
        /// exception is logged rather than rethrown, so a partly built table can be left behind.
        /// </summary>
        private void initalDgvDebugInfo(DataTable tabledgv)
        {
            try
            {
                #region 构建表的列
                // Number column: Int32 with a default of 1, so a new row starts numbered 1 unless
                // it is set explicitly.
                column = new DataColumn ( );
                column.DataType = System.Type.GetType ( "System.Int32" );
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText ( "column_no","" );
                tabledgv.Columns.Add ( column );

                column = new DataColumn ( );
                column.DataType = System.Type.GetType ( "System.String" );
                column.DefaultValue = "";
                column.ColumnName = LanType.getText ( "column_pointname" ,"");
                tabledgv.Columns.Add ( column );

                // The value column is typed String even though its default is given as the integer
                // 1.
                column = new DataColumn ( );
                column.DataType = System.Type.GetType ( "System.String" );
                column.DefaultValue = 1;
                column.ColumnName = LanType.getText ( "column_value" ,"");
                tabledgv.Columns.Add ( column );

                //datatable中列设置完后，只是设置了表的结构，并没有保存下来，所以，还需要增加一次这样的一行
                this.addTable_DebugInfo ( tabledgv );
                #endregion

                //不能更改列的数据
                dgvDebug.Columns[0].ReadOnly = true;
                // Indexing columns 0–2 needs dgvDebug to be bound already and showing at least
                // three columns. If it is not, the exception lands in the catch below.
                dgvDebug.Columns[1].ReadOnly = true;
                dgvDebug.Columns[2].ReadOnly = true;

                //背景色设置为白色
                DataGridViewCellStyle styleLeft = new DataGridViewCellStyle ( );
                styleLeft.BackColor = Color.White;
                dgvDebug.Columns[0].DefaultCellStyle = styleLeft;
                dgvDebug.Columns[1].DefaultCellStyle = styleLeft;
                dgvDebug.Columns[2].DefaultCellStyle = styleLeft;

                //增加各列的宽度
                dgvDebug.Columns[0].Width = 20;
                dgvDebug.Columns[1].Width = 60;
                dgvDebug.Columns[2].Width = 300;
            }
            catch (System.Exception ex)
            {
                // Failures are written to both the console and the log file, and the form keeps
                // running.
                System.Console.WriteLine ( ex.ToString ( ) );
                LogOut.Error ( ex.ToString ( ) );
            }
        }
        /// <summary>
        /// Shades column 3 of data rows (not the header, which has RowIndex -1) light grey when the
        /// cell value is the same object as the empty string literal. This marks cells with no
        /// reading yet.
        /// </summary>
        private void dgvInfo_CellFormatting(object sender , DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex != -1 && e.ColumnIndex == 3 && e.Value == (object)"")
            {
                e.CellStyle.BackColor = Color.FromArgb ( 243 , 244 , 246 );
            }
        }
        //放在前台的容器大小进行改变容器自动大小改变
        private void flowLayoutPanelYG_SizeChanged(object sender , EventArgs e)
        {
            // Each SizeChanged handler passes its own panel to flowLayoutAutoSize, so the children
            // follow the panel width whenever it is resized.
            flowLayoutAutoSize ( flowLayoutPanelYG );
        }

        private void flowLayoutPanelWG_SizeChanged(object sender , EventArgs e)
        {
            flowLayoutAutoSize ( flowLayoutPanelWG );
        }

        private void flowLayoutPanelRunTime_SizeChanged(object sender , EventArgs e)
        {
            flowLayoutAutoSize ( flowLayoutPanelRunTime );
        }

        private void flowLayoutPanelLVRT_SizeChanged(object sender , EventArgs e)
        {
            flowLayoutAutoSize ( flowLayoutPanelLVRT );
        }

        private void flowLayoutPanelFrequenceL_SizeChanged(object sender , EventArgs e)
        {
            flowLayoutAutoSize ( flowLayoutPanelFrequenceL );
        }

        private void flowLayoutPanelProtect_SizeChanged(object sender , EventArgs e)
        {
            flowLayoutAutoSize ( flowLayoutPanelProtect );
        }

        private void flowLayoutPanelSN_SizeChanged(object sender , EventArgs e)
        {
            flowLayoutAutoSize ( flowLayoutPanelSN );
        }


        /// <summary>
        /// Makes every child 10 pixels narrower than the panel, leaving room for the margin. For
        /// example, a 400-pixel panel gives 390-pixel children. Heights are left alone.
        /// </summary>
        public void flowLayoutAutoSize(FlowLayoutPanel autolayout)
        {
            foreach (Control con in autolayout.Controls)
            {
                con.Width = autolayout.Width - 10;
            }
        }

        /// <summary>
        /// 串口模式，读取设备返回的SN号和设备类型报文
        /// </summary>
        /// <param name="iaddr"></param>
        public void getSecondFromChannel(int iaddr)
        {
            //添加搜索搜索所消耗的时间
            ShowUsedTime ( DateDiff ( searchobj.beginTime , DateTime.Now ) );

            // Stays null when no read succeeds within the retry budget; in that case nothing is
            // parsed and no device is added.
            byte[] bytData_Total = null;

            int retry = 0;

            // The loop does not stop after a good read. It uses every one of the retrytimes
            // passes, so replies from several devices can pile up in the port buffer before the
            // last read takes them.
            while (retry < searchobj.retrytimes)
            {
                if (!chWork.isReady ( ))
                {
                    System.Threading.Thread.Sleep ( 50 );
                    retry++;
                    continue;
                }

                int rnums = chWork.bytesToRead ( );
                if (rnums < 1)
                {
                    System.Threading.Thread.Sleep ( 100 );
                    retry++;
                    continue;
                }

                // A short pause after bytes are first seen gives the rest of the frame time to
                // arrive before it is read.
                System.Threading.Thread.Sleep ( 10 );

                // Pumps the message queue so the window keeps repainting while this polling loop
                // blocks the UI thread.
                System.Windows.Forms.Application.DoEvents ( );

                // Reset before each read, so only the data from the most recent read attempt is
                // scanned.
                bytData_Total = null;
                if (!chWork.readData ( ref bytData_Total ))
                {
                    System.Threading.Thread.Sleep ( 100 );
                    retry++;
                    continue;
                }

                retry++;
            }

            // Slides a 27-byte window along the buffer and treats a window as a frame when its
            // CRC16, taken over all 27 bytes including the trailing CRC, comes out 0. Junk or the
            // shorter 7-byte type replies fail this check and are stepped over one byte at a time.
            if (bytData_Total != null)
            {
                int offset = 0;

                //此时的总数据中，含有：读取SN号和读取设备类型的报文数据
                //                    读取SN号的报文长度是27长度
                //                    读取设备类型的报文长度是7长度
                for (offset = 0; offset <= bytData_Total.Length - 1; offset++)
                {
                   if (offset > bytData_Total.Length - 1)
                    {
                        break;
                    }
                   byte[] bytDataAA = new byte[0];
                   // Copies 27 bytes starting at offset into bytDataAA. Parsing is only tried when
                   // getSubBytes reports success.
                   if (getSubBytes ( bytData_Total ,offset , 27 , ref bytDataAA ))//换成读取27长度的
                   {
                       if (proMgr.CRC16 ( bytDataAA ) == 0)
                       {
                           parseSecondData ( bytDataAA , iaddr );
                           // Moves to the byte just after the frame once the loop's own ++ runs.
                           // For example, a frame found at offset 0 makes the next check start at
                           // offset 27.
                           offset = offset + 27 - 1;//跳过已解析的报文
                       }
                   }
                   
                }
            }

        }

        /// <summary>
        ///解析是输入的设备型号和SN号和地址号
        /// </summary>
        private void parseSecondData(byte[] bytDevDataA , int addr)
        {
            // A frame needs at least 25 bytes: 3 header bytes, 20 SN bytes and 2 type bytes.
            // Shorter input is ignored without any error.
            if (bytDevDataA.Length < 25)
            {
                return;
            }

            // The SN occupies bytes 3 through 22 of the frame. It is decoded twice: as a hex-style
            // string for the console, and as UTF-8 text with NULs turned into spaces and trimmed.
            // The trimmed text is used as the device key.
            byte[] bytSn = new byte[20];

            for (int i = 0 ; i <= 19 ; i++)
            {
                bytSn[i] = bytDevDataA[i + 3];
            }
            string sSnHex = ModbusAutoSearch.bytesToSn ( bytSn );
            string sSn = System.Text.Encoding.UTF8.GetString ( bytSn ).Replace ( '\0' , ' ' ).Trim ( );

            System.Console.WriteLine ( "channel:" + searchobj.comPort + "  addr:" + addr + "  sn:" + sSn );
            System.Console.WriteLine ( "######sSnHex:" + sSnHex );

            // Every valid frame counts as a success, including repeat frames from a device that is
            // already known.
            searchobj.successCount += 1;
            //窗口进度条显示正搜索的ip地址
            ShowProgress ( searchobj.currSearchCount , searchobj.successCount );

            Device newDev = new Device ( );

            newDev.Channelname = searchobj.comPort;
            newDev.Sn = sSn;
            newDev.Addr = addr;
            // The type code is big-endian in bytes 23–24. For example, 0x01 0x02 gives 1*256+2 =
            // 258, which is looked up in searchObj.DeviceType.
            newDev.Devtype = System.Convert.ToString ( searchObj.DeviceType[bytDevDataA[23] * 256 + bytDevDataA[24]] );

            //判断它的设备列表中是否有该SN号设备
            if (searchObj.SearchDevHash.Contains ( sSn ))
            {
                //添加配置的支持
                int rowindex = findTableIndex ( sSn );
                // For a known SN, the existing Device is found through the Did stored in column 1
                // of its table row. Its Did is kept, so tree and grid links made on the first
                // discovery stay valid.
                Device olddev = devCommon.getDeviceFrmComm(System.Convert.ToInt32(this.table.Rows[rowindex][1]));//[DID]没改，仍是第一次找到的 did
                
                //更新设备通用table列表
                this.table.Rows[rowindex][2] = searchobj.comPort;
                // Table columns 2–5 hold channel, SN, address and type, and are overwritten with
                // the values from this reply.
                this.table.Rows[rowindex][3] = sSn;
                this.table.Rows[rowindex][4] = addr;
                this.table.Rows[rowindex][5] = System.Convert.ToString(searchObj.DeviceType[bytDevDataA[23] * 256 + bytDevDataA[24]]);

                //假如等于设备号的话，更新设备列表
                olddev.Sn = newDev.Sn;
                olddev.Addr = newDev.Addr;
                olddev.Devtype = newDev.Devtype;
                olddev.Channelname = newDev.Channelname;

                // From here on, newDev refers to the existing object, so the hash and tree updates
                // below work on the same instance held by devCommon.
                newDev = olddev;

                //设置成新的设备
                searchObj.SearchDevHash[newDev.Sn] = newDev;
            }
            else
            {
                //注意did的顺序，不然会导致dgv中itemtag顺序不一致
                newDev.Did = devCommon.freeDid ( );
                this.addNewComRow ( newDev );//绑定datagridview的上层datatable：mainfrm.table

                //更新设备通用列表
                devCommon.addDeviceToCommon ( newDev );

                //设置SearchObj中的对象
                searchObj.SearchDevHash.Add ( newDev.Sn , newDev );
            }

            //更新树形列表：按机型分类
            if (isHaveType ( newDev.Devtype ))
            {
                // Each device type has one tree group. The device is replaced by Did if it is
                // already in the group, and added if not. The group's channel name always takes
                // the latest reply's channel.
                TreeTypeObj treeobj = devCommon.getTreeHash ( newDev.Devtype );
                treeobj.channelViewName = newDev.Channelname;
                if (treeobj.devicesHash.Contains ( newDev.Did ))
                {
                    treeobj.devicesHash[newDev.Did] = newDev;
                }
                else
                {
                    treeobj.addDeviceToTree ( newDev );
                }
            }
            else
            {
                //新增机型类别
                TreeTypeObj newtreeobj = new TreeTypeObj ( );
                // When no group exists for this type yet, one is created with the device as its
                // first member and registered with devCommon.
                newtreeobj.typeViewName = newDev.Devtype;
                newtreeobj.channelViewName = newDev.Channelname;
                newtreeobj.addDeviceToTree ( newDev );

                devCommon.addTreeHash ( newtreeobj );
            }
        }

        /// <summary>
        /// 取消搜索
        /// </summary>
        private void lblCancel_LinkClicked(object sender , LinkLabelLinkClickedEventArgs e)
        {
            // On the first search, started at form load, the search timer is disabled before
            // searchFinish, so a tick cannot run again after the cancel.
            if (isFirst == 1)//第一次加载窗体搜索串口
            {
                this.TimerGetData.Enabled = false;//先把搜索计时器的timer关闭起来，这样手动按cancel按钮的时候不会再进入timergetdata_tick里面了
                searchFinish ( );
            }
            else
            {
                // On a manual search, setting CancelManualSearch to false is what the search
                // threads watch in order to leave their loops. Only the progress widgets are
                // hidden here.
                CancelManualSearch = false;//手动停止搜索，线程跳出循环
                VisableUsedTime ( false );
                VisableProgress ( false );
                VisableLblCancel ( false );
            }

            // Channel type 0 rebuilds the tree from network results; any other value rebuilds it
            // from serial results.
            if (LanType.channeltype == 0)
            {
                addTree_NET ( );
            }
            else
            {
                addTree_COM ( );
            }
        }

        //TCP/IP模式，直接利用全局的chWork
        public byte[] SendControlBytes(byte[] sendbytes , string ip="")
        {
            // Stays null for broadcasts, UDP sends, and when no reply arrives, so callers must
            // allow a null result.
            byte[] bytData = null;

            // LanType.channeltype 1 means serial; every other value means TCP client.
            ChannelAdapter.ChannelMode ChannelType = LanType.channeltype == 1 ? ChannelAdapter.ChannelMode.SerialPort : ChannelAdapter.ChannelMode.TcpClient;

            if(chWork==null)
            {
                // In TCP mode, byte 6 is the unit-identifier slot of a Modbus TCP header. When it
                // is 0, a UDP adapter is created instead. The check is made only in TCP mode,
                // where sendbytes must then be at least 7 bytes long.
                if (ChannelType == ChannelAdapter.ChannelMode.TcpClient && sendbytes[6]==0)
                {
                    chWork = new ChannelAdapter ( ChannelAdapter.ChannelMode.Udp );
                } 
                else
                {
                    chWork = new ChannelAdapter ( ChannelType );
                }
            }
            else if(ChannelType == ChannelAdapter.ChannelMode.TcpClient && sendbytes[6] == 0)
            {
                // An existing adapter is replaced by a new UDP one, and ChannelType also switches,
                // so the UDP branch below is taken.
                ChannelType = ChannelAdapter.ChannelMode.Udp;
                chWork = new ChannelAdapter ( ChannelType );
            }



            if (ChannelType == ChannelAdapter.ChannelMode.SerialPort)
            {
                // Serial settings come from the current search object, so the port and framing are
                // the ones last used for searching.
                if (chWork.initComProperties ( searchobj.comPort , searchobj.baudRate , searchobj.parity , searchobj.dataBits , searchobj.stopBits ))
                {
                    if (chWork.openChannel ( ))
                    {
                        chWork.writeData ( sendbytes );

                        // Address 0 in the first byte is a broadcast frame. The port is closed at
                        // once and null is returned without waiting for a reply.
                        if (sendbytes[0] == 0)//如果是广播发送，不需要返回数据，所以这里直接返回空
                        {
                            chWork.closeChannel ( );
                            return bytData;
                        }

                        // Serial allows retrytimes*10 read attempts with 50 ms between failures.
                        // With retrytimes = 3, that is 30 attempts and roughly 1.5 s at most.
                        for (int i = 0 ; i < searchobj.retrytimes * 10 ; i++)
                        {
                            System.Console.WriteLine ( "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^%%%%%%%%%%%%%%%%%$$$$$$$$$$$$$$$$$$$$$$$" );
                            if (!chWork.readData ( ref bytData ))
                            {
                                System.Console.WriteLine ( "111111" );
                                System.Threading.Thread.Sleep ( 50 );
                                continue;
                            }

                            // A read that succeeds but returns zero bytes is treated like a failed
                            // read and tried again.
                            if (bytData.Length > 0)
                            {
                                System.Console.WriteLine ( "控制:第 " + i + " 次收到的字节个数： " + bytData.Length );

                                break;
                            }
                            else
                            {
                                System.Console.WriteLine ( "22222222222" );
                                System.Threading.Thread.Sleep ( 50 );
                                continue;
                            }
                        }
                    }
                }
            }
            else if (ChannelType == ChannelAdapter.ChannelMode.TcpClient)
            {
                // Modbus TCP requests go to port 502 on the IP passed in by the caller.
                if (chWork.initNetProperties ( ip , true , 502 ))
                {
                    if (chWork.openChannel ( ))
                    {
                        chWork.writeData ( sendbytes );

                        // TCP allows retrytimes+10 attempts, not *10. Each empty poll waits 200
                        // ms, and a 100 ms pause before reading lets the whole reply arrive.
                        for (int i = 0 ; i < searchobj.retrytimes + 10 ; i++)
                        {
                            int rnums = chWork.bytesToRead ( );
                            System.Console.WriteLine ( "控制:预备第 " + i + " 次收到的字节个数： " + rnums );

                            if (rnums < 1)
                            {
                                System.Threading.Thread.Sleep ( 200 );
                                continue;
                            }

                            System.Threading.Thread.Sleep ( 100 );

                            if (!chWork.readData ( ref bytData ))
                            {
                                System.Threading.Thread.Sleep ( 200 );
                                continue;
                            }

                            else
                            {
                                System.Console.WriteLine ( "控制:第 " + i + " 次收到的字节个数： " + bytData.Length );
                                break;
                            }
                        }
                    }
                }
            }
            else if (ChannelType == ChannelAdapter.ChannelMode.Udp)
            {
                // UDP only sends. No reply is read, so this path always returns null.
                if (chWork.InitalUDP ( 502 ))
                {
                    chWork.writeData ( sendbytes );
                }
            }
            // The channel is closed on every path that reaches here, so each call opens its own
            // connection again.
            chWork.closeChannel ( );
            return bytData;
        }

        //TCP/IP模式，直接利用全局的chWork
        public byte[] ReadBytes(byte[] sendbytes , string ip="")
        {
            byte[] bytData = null;

            // Chooses serial or TCP in the same way as SendControlBytes, but never switches to
            // UDP.
            ChannelAdapter.ChannelMode ChannelType = LanType.channeltype == 1 ? ChannelAdapter.ChannelMode.SerialPort : ChannelAdapter.ChannelMode.TcpClient;

            // The adapter is created once and reused afterwards. Its mode comes from the first
            // call and is not changed later here.
            if (chWork == null)
            {
                chWork = new ChannelAdapter ( ChannelType );
            }

            if (ChannelType == ChannelAdapter.ChannelMode.SerialPort)
            {
                bool flags = chWork.initComProperties ( searchobj.comPort , searchobj.baudRate , searchobj.parity , searchobj.dataBits , searchobj.stopBits );

                if (flags && chWork.openChannel ( ))
                {
                    chWork.writeData ( sendbytes );

                    // Waits 200 ms after writing before polling, which gives a slow device time to
                    // start replying.
                    System.Threading.Thread.Sleep ( 200 );

                    // Each pass checks, in order, that the port is ready, that bytes are waiting,
                    // and that a read succeeds. Any failure sleeps 100 ms and uses one of the
                    // retrytimes*10 passes.
                    for (int i = 0 ; i < searchobj.retrytimes * 10 ; i++)
                    {
                        if (!chWork.isReady ( ))
                        {
                            System.Threading.Thread.Sleep ( 100 );
                            continue;
                        }

                        int rnums = chWork.bytesToRead ( );
                        if (rnums < 1)
                        {
                            System.Threading.Thread.Sleep ( 100 );
                            continue;
                        }

                        // The extra 100 ms after bytes appear lets the rest of the frame arrive,
                        // so the read takes the whole frame and not just its first bytes.
                        System.Threading.Thread.Sleep ( 100 );

                        if (!chWork.readData ( ref bytData ))
                        {
                            System.Threading.Thread.Sleep ( 100 );
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else if (ChannelType == ChannelAdapter.ChannelMode.TcpClient)
            {
                // Passes in bytData, which is still null here, so ReadBytesFromNet returns null
                // unless it gets a reply.
                bytData = ReadBytesFromNet ( sendbytes , bytData ,ip );
            }
            else
            {

            }
            // Runs for both modes, so the network path is also closed here after ReadBytesFromNet
            // returns.
            chWork.closeChannel ( );
            return bytData;
        }

        /// <summary>
        /// Sends a Modbus TCP request and returns the reply without its 6-byte MBAP prefix. Returns
        /// bytDataA unchanged, usually null, when nothing is read.
        /// </summary>
        private byte[] ReadBytesFromNet(byte[] sendbytes , byte[] bytDataA, string ip)
        {
            // The connection goes to port 502 on ip. If the properties cannot be set or the
            // channel will not open, nothing is written and no read is tried.
            if (chWork.initNetProperties ( ip , true , 502 ))
            {
                if (chWork.openChannel ( ))
                {
                    chWork.writeData ( sendbytes );


                    System.Threading.Thread.Sleep ( 100 );

                    // Allows retrytimes+10 polls, 100 ms apart. The first successful read ends the
                    // loop.
                    for (int i = 0 ; i < searchobj.retrytimes + 10 ; i++)
                    {
                        int rnums = chWork.bytesToRead ( );
                        System.Console.WriteLine ( "预备第 " + i + " 次读取到的字节个数： " + rnums );

                        if (rnums < 1)//数据还没有返回，继续等待
                        {
                            System.Threading.Thread.Sleep ( 100 );
                            continue;
                        }

                        if (!chWork.readData ( ref bytDataA ))
                        {
                            System.Threading.Thread.Sleep ( 100 );
                            continue;
                        }
                        else
                        {
                            System.Console.WriteLine ( "实际第 " + i + " 次读取到的字节个数： " + bytDataA.Length );
                            break;
                        }
                    }
                }
            }
            //删除前6个标志位：TCP协议帧中前面6个为nmodbus tcp 帧头标签，后面地址标志位略过
            if (bytDataA!=null)
            {
                // Removes transaction id, protocol id and length. For example, a 12-byte reply
                // becomes 6 bytes starting with the unit id. A reply shorter than 6 bytes makes
                // this length negative, and the allocation throws.
                byte[] pdu = new byte[bytDataA.Length - 6];
                System.Array.Copy ( bytDataA , 6 , pdu , 0 , pdu.Length );

                bytDataA = new byte[pdu.Length];
                System.Array.Copy ( pdu , 0 , bytDataA , 0 , pdu.Length );
            }
            return bytDataA;
        }

        private void tabControlRUN_SelectedIndexChanged(object sender , EventArgs e)
        {
            // Creating runparaControl with the chosen tab's name is the whole effect. The instance
            // is not stored, so its constructor must do the work.
            System.Console.WriteLine ( "当前选中运行参数："+tabControlRUN.SelectedTab.Name );
            new runparaControl ( devtype_RunPara, devaddr_RunPara, device_RunPara, tabControlRUN.SelectedTab.Name );
        }

        private void btnClearSend_Click(object sender , EventArgs e)
        {
            this.richTextBoxSend.Text = "";
        }

        private void btnClearRecv_Click(object sender , EventArgs e)
        {
            this.richTextBoxRecv.Text = "";
        }
        /// <summary>
        /// 把字符串转换为16进制的字节
        /// </summary>
        private static byte[] strToHexByte(string hexString)
        {
            // Spaces are removed first, so "01 03 00" and "010300" give the same bytes.
            hexString = hexString.Replace ( " " , "" );
            // For odd lengths a 0 is inserted before the last digit. For example, "ABC" becomes
            // "AB0C", which gives {0xAB, 0x0C}. A non-hex pair makes Convert.ToByte throw
            // FormatException.
            if ((hexString.Length % 2) != 0)
                hexString = hexString.Insert ( hexString.Length - 1 , "0" );

            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0 ; i < returnBytes.Length ; i++)
                returnBytes[i] = Convert.ToByte ( hexString.Substring ( i * 2 , 2 ) , 16 );
            return returnBytes;
        }


        private void checkBoxCRC_CheckedChanged(object sender , EventArgs e)
        {
            // Shows the CRC of the entered hex bytes next to the checkbox without changing the
            // send text. Bad hex is reported in the receive box.
            if (checkBoxCRC.Checked)
            {
                string sendStr = richTextBoxSend.Text.Trim ( );
                byte[] bytsend = new byte[0];
                try { bytsend = strToHexByte ( sendStr ); }
                catch (FormatException ex) { this.richTextBoxRecv.AppendText ( ex.Message + "\n" ); return; }
                int crc = (int)proMgr.CRC16 ( bytsend );
                // A CRC16 of 0 means the input already ends with a valid CRC, so the label shows
                // "00 00".
                if (0 == crc)
                {
                    checkBoxCRC.Text = "00 00";
                }
                else
                {
                    // The low byte is shown first, which is the Modbus RTU wire order. For
                    // example, crc 0x1234 is shown as "34 12".
                    byte b1 = (byte)(crc & 0xFF);
                    byte b2 = Convert.ToByte ( (crc / 256) & 0xFF );
                    checkBoxCRC.Text = b1.ToString ( "X2" ) + " " + b2.ToString ( "X2" );
                }
            }
            else
            {
                checkBoxCRC.Text = "CRC";
            }
        }

        private void btnSend_Click(object sender , EventArgs e)
        {
            DebugSendBytes ( );
        }

        private void DebugSendBytes()
        {
            try
            {
                // The button is disabled while the blocking send and read run, and enabled again
                // at the end even after an exception.
                btnSend.Enabled = false;
                string sendStr = richTextBoxSend.Text.Trim ( );

                //1.把字符串转换为字节
                byte[] bytsend = new byte[0];
                // A FormatException from bad hex is caught below, and its message is shown in the
                // receive box.
                bytsend = strToHexByte ( sendStr );

                byte[] newsendbytes;

                byte[] bytRS_R;//接收数据
                //2. 发送指令，并接收数据
                if (LanType.channeltype == 1)
                {
                    // Serial only: when the CRC over the entered bytes is 0, the frame already has
                    // its CRC and is sent as is. Otherwise two CRC bytes are appended.
                    int crc = (int)proMgr.CRC16 ( bytsend );
                    if (0 == crc)
                    {
                        newsendbytes = new byte[bytsend.Length];
                        System.Array.Copy ( bytsend , newsendbytes , bytsend.Length );
                    }
                    else
                    {
                        newsendbytes = new byte[bytsend.Length + 2];
                        System.Array.Copy ( bytsend , 0 , newsendbytes , 0 , bytsend.Length );

                        // The CRC is appended low byte first, then high. For example, 0x1234 adds
                        // 0x34, 0x12.
                        newsendbytes[newsendbytes.Length - 2] = (byte)(crc & 0xFF);
                        newsendbytes[newsendbytes.Length - 1] = Convert.ToByte ( (crc / 256) & 0xFF );
                    }

                    bytRS_R = this.ReadBytes ( newsendbytes );
                }
                else
                {
                    // TCP sends the entered bytes unchanged to the IP in ipTextBox1, and no CRC is
                    // added.
                    bytRS_R = this.ReadBytes ( bytsend , this.ipTextBox1.IPaddress );
                }

                // When ReadBytes returns null, BitConverter.ToString throws ArgumentNullException.
                // The catch below turns it into a message in the receive box.
                string recvHex = System.BitConverter.ToString ( bytRS_R ).Replace ( '-' , ' ' );
                this.richTextBoxRecv.AppendText ( recvHex + "\n" );
                this.richTextBoxRecv.Focus ( );
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine ( ex.ToString ( ) );
                LogOut.Error ( ex.ToString ( ) );
                this.richTextBoxRecv.AppendText ( ex.Message + "\n" );
            }
            // Each box is cleared once its trimmed text passes 5000 characters, so auto-send
            // cannot grow them without limit.
            if (this.richTextBoxRecv.Text.Trim ( ).Length > 5000)
            {
                this.richTextBoxRecv.Clear ( );
            }
            if (this.richTextBoxSend.Text.Trim ( ).Length > 5000)
            {
                this.richTextBoxSend.Clear ( );
            }
            btnSend.Enabled = true;
        }

        private void chkAutoSend_CheckedChanged(object sender , EventArgs e)
        {
            // While auto-send is on, manual send and the tool strip are disabled, and the timer
            // calls DebugSendBytes on each tick.
            if (this.chkAutoSend.Checked)
            {
                btnSend.Enabled = false;
                this.timerAutoSend.Start ( );
                this.toolStrip1.Enabled = false;
            }
            else
            {
                btnSend.Enabled = true;
                this.timerAutoSend.Stop ( );
                this.toolStrip1.Enabled = true;
            }
        }

        private void timerAutoSend_Tick(object sender , EventArgs e)
        {
            this.DebugSendBytes ( );
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        private void timerReadView_Tick(object sender , EventArgs e)
        {
            //如果当前选中的设备不符合条件，则手动选中一个符合条件的
            if (!timerReadFlag)
            {
                // timerReadFlag makes the body run once until other code resets it. The only reset
                // here is in the no-device case after the 3-second pause.
                timerReadFlag = true;
                defaultSelectOneNode ( );
                //获取界面上选中的设备信息
                string devtype;
                int devaddr;
                Device dev;
                getTypeAddress ( out devtype , out devaddr , out dev );
                // Address 0 is taken to mean no device was scanned. A message is shown, the UI
                // thread sleeps 3 s, and the next tick tries again.
                if (devaddr == 0)
                {
                    //这种情况是没有扫描到任何设备
                    MessageBox.Show ( LanType.getText ( "onlyonedev" , "test"));
                    System.Threading.Thread.Sleep ( 3000 );
                    timerReadFlag = false;
                    return;
                }

                //1、如果是新协议，则显示到新协议当中
                bool bnewdev = gvs.isNewDevtype ( devtype );
                // lastProtocol holds "new" or "old", so the grids are rebound only when the
                // selected device's protocol family changes.
                string snewdev = bnewdev ? "new" : "old";
                if (this.lastProtocol != snewdev)
                {
                    //设置新，新、旧显示数据表
                    if (bnewdev)
                    {
                        // The new protocol binds both grids to the new tables and applies the new
                        // debug grid style. The old protocol binds the original tables.
                        this.dgvInfo.DataSource = newInfo_tabledgv;
                        this.dgvDebug.DataSource = newDebug_tabledgv;

                        this.newDebugDgvStyle ( );
                    }
                    else
                    {
                        this.dgvInfo.DataSource = this.Info_tabledgv;
                        this.dgvDebug.DataSource = Debug_tabledgv;
                    }
                    this.lastProtocol = snewdev;
                }
                else
                {
                    //如果现在还是同样设备类型，判断是否更换SN序列号，
                    //如果更换，必须把DataTable中的数据更换成无效数据
                    if (!bnewdev)
                    {
                        // When dev.Sn is not contained in oldSN, the selection has moved to
                        // another device of the same family. Cached view values and the value
                        // columns are blanked so readings from the previous device are not shown.
                        if (!this.oldSN.Contains ( dev.Sn ))
                        {
                            // Old tables clear Info columns 2 and 6 and only Debug column 2.
                            dev.devpoint.HsInfoView.Clear ( );
                            for (int i = 0 ; i < gvs.mainfrm.Info_tabledgv.Rows.Count ; i++)
                            {
                                gvs.mainfrm.Info_tabledgv.Rows[i][2] = "";
                                gvs.mainfrm.Info_tabledgv.Rows[i][6] = "";
                            }
                            for (int i = 0 ; i < gvs.mainfrm.Debug_tabledgv.Rows.Count ; i++)
                            {
                                gvs.mainfrm.Debug_tabledgv.Rows[i][2] = "";
                            }

                            this.oldSN = dev.Sn;
                        }
                    }
                    else
                    {
                        // New tables clear columns 2 and 6 in both the Info and the Debug table.
                        if (!oldSN.Contains ( dev.Sn ))
                        {
                            dev.devpoint.HsInfoView.Clear ( );
                            for (int i = 0 ; i < gvs.mainfrm.newInfo_tabledgv.Rows.Count ; i++)
                            {
                                gvs.mainfrm.newInfo_tabledgv.Rows[i][2] = "";
                                gvs.mainfrm.newInfo_tabledgv.Rows[i][6] = "";
                            }
                            for (int i = 0 ; i < gvs.mainfrm.newDebug_tabledgv.Rows.Count ; i++)
                            {
                                gvs.mainfrm.newDebug_tabledgv.Rows[i][2] = "";
                                gvs.mainfrm.newDebug_tabledgv.Rows[i][6] = "";
                            }

                            this.oldSN = dev.Sn;
                        }
                    }
                }

                //3、添加list view
                new infoViewControl ( devtype , devaddr , dev , bnewdev );
            }
        }

        /// <summary>
        /// 扫描某个几个网段
        /// </summary>
        private void ScanTarget(string strIPAddress , int nStrat , int nEnd)
        {
            // Appends each number to the prefix string. For example, "192.168.1." with 1..3 tries
            // .1, .2 and .3. The prefix must end with a dot for the result to parse.
            for (int i = nStrat ; i <= nEnd ; i++)//测试所有子网
            {
                string sIP = strIPAddress + i.ToString ( );
                IPAddress oIP = IPAddress.Parse ( sIP );

                try
                {
                    // Reverse lookup of each address. Addresses that fail are logged and skipped,
                    // so the scan goes on through the whole range.
                    IPHostEntry oHostEntry = Dns.GetHostByAddress ( oIP );

                    string sTarget = oHostEntry.HostName.ToString ( );

                    Console.WriteLine ( sIP + "->" + sTarget + "\r" );
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine ( ex.ToString ( ) );
                    LogOut.Error ( ex.ToString ( ) );
                    continue;
                }
            }
        }

        public IPAddress[] getBroadcasetAddress()
        {
            ArrayList broadAddressList = new ArrayList ( );
            // Both strings must parse as IP addresses, or Parse throws. Both are expected to have
            // the same byte length.
            byte[] cip = IPAddress.Parse ( searchobj.currentip ).GetAddressBytes ( );
            byte[] csub = IPAddress.Parse ( searchobj.subnets ).GetAddressBytes ( );

            for (int i = 0 ; i < cip.Length ; i++)
            {
                cip[i] = (byte)((~csub[i]) | cip[i]);
            }
            // Only one address is ever added, so the array returned always has one element.
            broadAddressList.Add ( new IPAddress ( cip ) );

            IPAddress[] baddress = new IPAddress[broadAddressList.Count];
            int ind = 0;
            foreach (object o in broadAddressList)
            {
                baddress[ind++] = (IPAddress)o;
            }
            return baddress;
        }

        public void SetIpAdapter(string ip , string subweb , string gateway)
        {
            System.Management.ManagementBaseObject inPar = null;
            System.Management.ManagementBaseObject outPar = null;
            // Queries WMI for network adapter configurations. Changing them through EnableStatic
            // usually needs administrator rights.
            System.Management.ManagementClass wmi = new System.Management.ManagementClass ( "Win32_NetworkAdapterConfiguration" );
            System.Management.ManagementObjectCollection moc = wmi.GetInstances ( );

            foreach (System.Management.ManagementObject mo in moc)
            {
                // Only IP-enabled adapters whose address list includes searchobj.currentip are
                // changed. If several match, each one gets the same settings.
                if (!(bool)mo["IPEnabled"] || Array.IndexOf ( (string[])mo["IPAddress"] , searchobj.currentip ) < 0)
                    continue;

                // Sets a single static IP and mask first, then the default gateway with metric 1,
                // in two separate WMI calls.
                inPar = mo.GetMethodParameters ( "EnableStatic" );
                inPar["IPAddress"] = new string[] { ip };
                inPar["SubnetMask"] = new string[] { subweb };

                outPar = mo.InvokeMethod ( "EnableStatic" , inPar , null );

                inPar = mo.GetMethodParameters ( "SetGateways" );
                inPar["DefaultIPGateway"] = new string[] { gateway };
                inPar["GatewayCostMetric"] = new int[] { 1 };

                outPar = mo.InvokeMethod ( "SetGateways" , inPar , null );
            }
        }

        private void timerNetManualSech_Tick(object sender , EventArgs e)
        {
            System.Console.WriteLine ( "*******************timerNetManualSech,timerNetManualSech,timerNetManualSech,timerNetManualSech" );
            //但CancelManualSearch=false这个条件成立的时候，不用管线程如何，直接把搜索时间标签计时器关闭
            //并把搜索时间保存到标签中

            //显示搜索所消耗的时间
            gvs.mainfrm.ShowProgress ( gvs.mainfrm.searchobj.currSearchCount , gvs.mainfrm.searchobj.successCount );
            gvs.mainfrm.ShowUsedTime ( gvs.mainfrm.DateDiff ( gvs.mainfrm.searchobj.beginTime , DateTime.Now ) );

            // Progress is updated on every tick, but the end-of-search checks need the thread
            // array to exist.
            if (this.oneIpThreads == null)
            {
                return;
            }
            // The search ends when every expected device has replied, or when every search thread
            // reports isOverSearch.
            if (this.searchobj.successCount == this.searchobj.currSearchCount)
            {
                this.CancelManualSearch = false;
            }
            int times = 0;
            // Null slots count as not finished, so the search stays open until every slot holds a
            // thread that has finished.
            for (int i = 0 ; i < this.oneIpThreads.Length ; i++)
            {
                if (this.oneIpThreads[i] != null && this.oneIpThreads[i].isOverSearch)
                {
                    times++;
                }
            }

            if (times == this.oneIpThreads.Length)
            {
                this.CancelManualSearch = false;
            }

            // Once cancelled, whether by the user or by the checks above, the timer stops, the
            // progress UI hides, the tree is rebuilt and the search button is enabled again.
            if (!this.CancelManualSearch)
            {
                this.timerNetManualSech.Enabled = false;
                gvs.mainfrm.VisableUsedTime ( false );
                gvs.mainfrm.VisableProgress ( false );
                gvs.mainfrm.VisableLblCancel ( false );

                gvs.mainfrm.addTree_NET ( );
                // The count message appears only when fewer devices were found than expected.
                if (this.searchobj.successCount < this.searchobj.currSearchCount)
                {
                    System.Windows.Forms.MessageBox.Show ( this.searchobj.successCount + " of " + this.searchobj.currSearchCount + " devices found successfully." );
                }
                btn_net.Enabled = true;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Adds an extra window-style bit to the form's creation parameters before the
                // window handle is created.
                CreateParams cp = base.CreateParams;
                cp.Style |= 0x00020000;
                return cp;
            }
        }

        /// <summary>
        /// Opens the upgrade tab. If it is already attached to the tab control it is shown;
        /// otherwise it is added after checking that a device exists.
        /// </summary>
        private void toolStripButton1_Click(object sender , EventArgs e)
        {
            //记录按钮状态
            setChecked ( toolStripButton1 );
            //先判断选项卡是否添加过，假如添加过，则直接显示
            if (this.tabPage14.Parent != null)
            {
                this.tabPage14.Show ( );
            }
            else
            {
                try
                {
                    //串口模式下隐藏网络通道的选择
                    if (LanType.channeltype == 1)
                    {
                        // In serial mode the network-channel option is hidden, since it cannot be
                        // used there.
                        this.radioButtonNETIO.Visible = false;
                    }

                    //选择树形列表中的第一个节点显示
                    if (treeView1.Nodes.Count == 0 || treeView1.Nodes[0].Nodes.Count < 1)
                    {
                        // The first root node must have at least one child device. If not, the
                        // user is asked to rescan and the tab is not added.
                        MessageBox.Show ( LanType.getText ( "nodevice" , "未检测到设备，请重新扫描!" ) );
                        return;
                    }

                    defaultSelectOneNode ( );

                    //否则添加选项卡
                    TabPageView ( 14 );

                    //第一次点击选项才生成：打开升计划列表
                    if (!isOneTimeUpFile)
                    {
                        // The upgrade tables are built only on the first open. Config file paths
                        // are read between creating the table display and filling the plan table.
                        MakeSoftUp_tableDisplay ( );
                        // 配置文件刚读取到内存中的时候，是没有具体的路径，把这些东西放到实际的plan中的文件路径和名称规则
                        readSystemIapCfg();
                        MakeInitUpTabel ( );

                        isOneTimeUpFile = true;//只生成一次升级界面

                    }
                    else
                    {
                        // On later opens, the button and progress columns are removed and added
                        // again, which moves them to the end of their grids.
                        dataGridViewUP.Columns.Remove ( columnbtn );
                        dataGridViewUP.Columns.Add ( columnbtn );

                        //更新升级界面上面按钮的语言
                        if (dataGridViewUP.Rows.Count > 0)
                        {
                            for (int i = 0 ; i < dataGridViewUP.Rows.Count ; i++)
                            {
                                // Column 5 holds the delete-row button, so its caption is
                                // refreshed in the current language on every open.
                                dataGridViewUP.Rows[i].Cells[5].Value = LanType.getText ( "msgDeleteFile" , "删除行" );
                            }

                            System.Console.WriteLine ( "dataGridViewUP.Columns.Count :" + dataGridViewUP.Columns.Count );
                            for (int i = 0 ; i < dataGridViewUP.Columns.Count ; i++)
                            {
                                System.Console.WriteLine ( "//////////////////// " + dataGridViewUP.Rows[0].Cells[i].Value );
                            }
                        }

                        dgvResult.Columns.Remove ( ColumnProgress );
                        dgvResult.Columns.Add ( ColumnProgress );

                        if (dgvResult.Rows.Count > 0)
                        {
                            System.Console.WriteLine ( "dgvResult.Columns.Count :" + dgvResult.Columns.Count );
                            for (int i = 0 ; i < dgvResult.Columns.Count ; i++)
                            {
                                System.Console.WriteLine ( "&&&&&&&&&&&&&&&&& " + dgvResult.Rows[0].Cells[i].Value );
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while loading shows one localized message and leaves the tab as
                    // it is.
                    MessageBox.Show ( LanType.getText ( "msgUpgradeLoad" , "加载失败！请重新登录升级页面！" ) );
                    return;
                }
            }
        }
    }
}
