/*
 * Discovers devices and lists them in the form's grid and tree, over a serial Modbus RTU link or a
 * UDP broadcast, and can also probe a serial address range or an IP range one target at a time.
 * searchFirst and searchRest set the devices' reply timeout, send a search broadcast, then call
 * searchStarted, which arms two timers: Timer30s as the deadline and TimerGetData as the poller.
 * Each poll drains chWork, cuts the buffer into frames and hands every frame to parseDeviceData,
 * which updates the table, SearchDevHash, the common device registry and the per-type tree groups,
 * and advances searchobj.successCount. When every expected device has answered, or the deadline
 * has passed, the poller ends the search and asks whether to assign addresses or to keep
 * searching. Keeping on first confirms the found devices on a worker thread behind a modal wait
 * dialog, then broadcasts for the rest. The form can also be dragged by a label or a panel, using
 * the start and locat fields.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Security.Permissions;
using iConfig.Common;
using iConfig.Language;
using iConfig.Models;
using iConfig.Controls;
using iConfig.LOG;
using iConfig.Channel;
using iConfig.Protocol;

namespace iConfig
{
    public partial class mainForm : Form
    {
        /// <summary>
        /// Moves the window while the left button is held, using the cursor position and window
        /// location recorded on mouse down. For example, start (100,100), locat (50,50) and a
        /// cursor at (130,90) put the window at (80,40).
        /// </summary>
        private void panel2_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Cursor.Position is in screen coordinates, so the offset does not change as the
                // window moves under the pointer.
                int dx = Cursor.Position.X - start.X;
                int dy = Cursor.Position.Y - start.Y;
                Point pNew = new Point(locat.X + dx, locat.Y + dy);
                this.Location = pNew;
            }
        }

		/// <summary>
		/// Records the anchor that the MouseMove handlers measure from; both values must be set
		/// before a drag starts.
		/// </summary>
		private void label1_MouseDown(object sender, MouseEventArgs e)
		{
			// Uses screen coordinates, matching the Cursor.Position reads in the move handlers.
			start = Control.MousePosition;
			locat = this.Location;
		}

		/// <summary>
		/// Same drag logic as panel2_MouseMove, applied to the label.
		/// </summary>
		private void label1_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				int dx = Cursor.Position.X - start.X;
				int dy = Cursor.Position.Y - start.Y;
				Point pNew = new Point(locat.X + dx, locat.Y + dy);
				this.Location = pNew;
			}
		}

        #region 通用自动搜索
        #region 手动搜索（输入ip和端口，搜索单个设备）
        /// <summary>
        /// Manual search. Over serial it polls each Modbus address in searchobj's range. Over the
        /// network it probes every IP between beginip and endip. Any adapter already in chWork is
        /// reused as is, whatever its mode.
        /// </summary>
        public void searchSecond()
        {
            // Despite its name, CancelManualSearch works as a keep-running switch: the loops below
            // and StartIpManualSearch stop as soon as it is false.
            gvs.mainfrm.CancelManualSearch = true;
            // channeltype 1 selects the serial port; any other value selects a TCP client.
            Channel.ChannelAdapter.ChannelMode cmode = LanType.channeltype==1 ? Channel.ChannelAdapter.ChannelMode.SerialPort : Channel.ChannelAdapter.ChannelMode.TcpClient;
            if (chWork == null)
            {
                chWork = new Channel.ChannelAdapter(cmode);
            }
            if (cmode == Channel.ChannelAdapter.ChannelMode.SerialPort)
            {
                // Nothing runs, and btn_com is not re-enabled here, if the port settings are
                // rejected or the port cannot be opened.
                if (chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits) && chWork.openChannel())
                {
                    //给定时间内找到所有设备//并且当前搜索数量达到
                    for (int addr = searchobj.beginaddr; addr <= searchobj.endaddr; addr++)
                    {
                        // Checked before each address, so cancelling takes effect within one 200
                        // ms step.
                        if (!gvs.mainfrm.CancelManualSearch)
                            break;
                        // One request per address, for example addresses 1 to 5 give five requests
                        // sent in order.
                        byte[] sendbyt = ModbusAutoSearch.searchDevFromAddr(ModbusAutoSearch.ProtocolMode.ModbusRtu, addr);
                        Console.WriteLine("手动搜索报文：" + BitConverter.ToString(sendbyt).Replace('-', ' '));
                        chWork.writeData(sendbyt);
                        // Gives the device 200 ms to answer before the reply is read for this
                        // address.
                        Thread.Sleep(200);
                        // Reads the reply for this address; successCount is expected to grow here
                        // when a device answers.
                        getSecondFromChannel(addr);
                        //加判断条件，当已找到的数量=当前搜索设备数量的时候，其他的就不等待超时时间和搜索了
                        if (searchobj.successCount == searchobj.currSearchCount)
                        {
                            // Once every expected device has been found, the remaining addresses
                            // are skipped and the progress UI is closed.
                            gvs.mainfrm.CancelManualSearch = false;
                            VisableUsedTime(false);
                            VisableProgress(false);
                            VisableLblCancel(false);
                            addTree_COM();
                            break;
                        }
                    }
                    // Reached after the loop runs out or is cancelled with devices still missing,
                    // for example 3 of 5 found. After the early break above the counts are equal,
                    // so this block is skipped.
                    if (searchobj.successCount < searchobj.currSearchCount)
                    {
                        gvs.mainfrm.CancelManualSearch = false;
                        VisableUsedTime(false);
                        VisableProgress(false);
                        VisableLblCancel(false);
                        MessageBox.Show(searchobj.successCount + " of " + searchobj.currSearchCount + " devices found successfully.");
                        addTree_COM();
                    }
                    // Reached only if the port was opened, so the serial search button is restored
                    // on both outcomes above.
                    btn_com.Enabled = true;
                }
            }
            else if (cmode == iConfig.Channel.ChannelAdapter.ChannelMode.TcpClient)
            {
                // Both addresses must be dotted quads of decimal numbers. Fewer than four parts,
                // or non-numeric parts, make the indexing or Convert.ToInt16 below throw.
                string[] beginIp = searchobj.beginip.Split('.');
                string[] endIp = searchobj.endip.Split('.');
                // One slot per probed address. searchAllIpCounts must be at least the number of
                // addresses walked, since StartIpManualSearch writes each result to the next
                // index.
                oneIpThreads = new oneIpSearchCls[gvs.mainfrm.searchobj.searchAllIpCounts];
                // Enabled before the walk so its handler can follow the results while probing goes
                // on.
                timerNetManualSech.Enabled = true;
                // The walk is synchronous, so this call returns only after the whole range has
                // been probed or the search has been cancelled.
                StartIpManualSearch(Convert.ToInt16(beginIp[0]), Convert.ToInt16(beginIp[1]), Convert.ToInt16(beginIp[2]), Convert.ToInt16(beginIp[3]), Convert.ToInt16(endIp[0]), Convert.ToInt16(endIp[1]), Convert.ToInt16(endIp[2]), Convert.ToInt16(endIp[3]));
            }
            else
            {
            }
        }
        /// <summary>
        /// Walks every IPv4 address from ia.ib.ic.id to ja.jb.jc.jd inclusive and stores one
        /// oneIpSearchCls per address in oneIpThreads. The second argument is false when
        /// gvs.TestNetConnected succeeds and true when it fails. The first branch handles ranges
        /// whose first octet differs, the second ranges whose second octet differs, and the last
        /// ranges whose first two octets match.
        /// </summary>
        private void StartIpManualSearch(int ia, int ib, int ic, int id, int ja, int jb, int jc, int jd)
        {
            // Index of the next slot in oneIpThreads; it ends up equal to the number of addresses
            // probed.
            int it = 0;
            if (ia < ja)
            {
                for (int a = ia; a <= ja; a++)
                {
                    // Inner octets start at the begin value only while every outer octet still
                    // equals its begin octet, and end at the end value only while every outer
                    // octet equals its end octet. Everything in between covers 0 to 255.
                    for (int b = (a == ia ? ib : 0); b <= (a == ja ? jb : 255); b++)
                    {
                        for (int c = (a == ia && b == ib ? ic : 0); c <= (a == ja && b == jb ? jc : 255); c++)
                        {
                            for (int d = (a == ia && b == ib && c == ic ? id : 0); d <= (a == ja && b == jb && c == jc ? jd : 255); d++)
                            {
                                // Checked before each probe, so a cancel stops the walk at once
                                // and leaves the later slots unfilled.
                                if (!CancelManualSearch)
                                    return;
                                string ip = a.ToString() + "." + b.ToString() + "." + c.ToString() + "." + d.ToString();
                                Console.WriteLine(ip);
                                // Probes with arguments 1 and 1 on this path; the result only
                                // selects the flag passed to oneIpSearchCls.
                                if (gvs.TestNetConnected(ip, 1, 1))
                                    gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, false);
                                else
                                    gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, true);
                                Thread.Sleep(300);
                                // Advances only after a slot is written, so slots stay contiguous
                                // from 0.
                                it++;
                            }
                        }
                    }
                }
            }
            else if (ib < jb)
            {
                for (int b = ib; b <= jb; b++)
                {
                    for (int c = (b == ib ? ic : 0); c <= (b == jb ? jc : 255); c++)
                    {
                        for (int d = (b == ib && c == ic ? id : 0); d <= (b == jb && c == jc ? jd : 255); d++)
                        {
                            if (!CancelManualSearch)
                                return;
                            string ip = ia.ToString() + "." + b.ToString() + "." + c.ToString() + "." + d.ToString();
                            Console.WriteLine(ip);
                            if (gvs.TestNetConnected(ip, 1, 1))
                                gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, false);
                            else
                                gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, true);
                            Thread.Sleep(300);
                            it++;
                        }
                    }
                }
            }
            else
            for (int a = ia; a <= ja; a++)
            {
                // With the first two octets equal, these outer loops each run once, and the work
                // is split on the third octet.
                for (int b = ib; b <= jb; b++)
                {
                    for (int c = ic; c <= jc; c++)
                    {
                        // First /24 block: it starts at id. If more blocks follow it runs to 255,
                        // otherwise it stops at jd.
                        if (a == ia && b == ib && c == ic)
                        {
                            if (c < jc)
                            {
                                // This path waits 1300 ms per probe, longer than the 300 ms used
                                // in the first two branches.
                                for (int d = id; d <= 255; d++)
                                {
                                    if (!CancelManualSearch)
                                        return;
                                    string ip = a.ToString() + "." + b.ToString() + "." + c.ToString() + "." + d.ToString();
                                    Console.WriteLine(ip);
                                    Console.WriteLine("111~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~经过");
                                    if (gvs.TestNetConnected(ip, 1, 1))
                                        gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, false);
                                    else
                                        gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, true);
                                    Thread.Sleep(1300);
                                    it++;
                                }
                            }
                            else
                            {
                                for (int d = id; d <= jd; d++)
                                {
                                    if (!CancelManualSearch)
                                        return;
                                    string ip = a.ToString() + "." + b.ToString() + "." + c.ToString() + "." + d.ToString();
                                    Console.WriteLine(ip);
                                    Console.WriteLine("222~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~经过");
                                    if (gvs.TestNetConnected(ip, 1, 3))
                                        gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, false);
                                    else
                                        gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, true);
                                    Thread.Sleep(500);
                                    it++;
                                }
                            }
                        }
                        else if (a == ja && b == jb && c == jc)
                        {
                            // Last block of a multi-block range: from .0 up to jd.
                            for (int d = 0; d <= jd; d++)
                            {
                                if (!CancelManualSearch)
                                    return;
                                string ip = a.ToString() + "." + b.ToString() + "." + c.ToString() + "." + d.ToString();
                                Console.WriteLine(ip);
                                Console.WriteLine("333~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~经过");
                                if (gvs.TestNetConnected(ip, 1, 1))
                                    gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, false);
                                else
                                    gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, true);
                                Thread.Sleep(1300);
                                it++;
                            }
                        }
                        else
                        {
                            // Blocks strictly between the first and the last are walked in full,
                            // 256 addresses each.
                            for (int d = 0; d <= 255; d++)
                            {
                                if (!CancelManualSearch)
                                    return;
                                string ip = a.ToString() + "." + b.ToString() + "." + c.ToString() + "." + d.ToString();
                                Console.WriteLine(ip);
                                Console.WriteLine("444~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~经过");
                                if (gvs.TestNetConnected(ip, 1, 1))
                                    gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, false);
                                else
                                    gvs.mainfrm.oneIpThreads[it] = new oneIpSearchCls(ip, true);
                                Thread.Sleep(1300);
                                it++;
                            }
                        }
                    }
                }
            }
            // Logs the total number of addresses probed, which is also the count of filled slots.
            Console.WriteLine("ip Thread count:   " + it);
        }
        #endregion
        #region 首次搜索
        /// <summary>
        /// Broadcast search. It first tells the devices how long they may delay their reply, then
        /// asks all unconfirmed devices to answer.
        /// </summary>
        public void searchFirst()
        {
            // channeltype 1 selects serial; any other value selects UDP on port 502.
            Channel.ChannelAdapter.ChannelMode cmode = LanType.channeltype == 1 ? Channel.ChannelAdapter.ChannelMode.SerialPort : Channel.ChannelAdapter.ChannelMode.Udp;
            if (chWork == null)
            {
                chWork = new Channel.ChannelAdapter(cmode);
            }
            if (cmode == Channel.ChannelAdapter.ChannelMode.SerialPort)
            {
                // The search starts only if the port is configured and opened; otherwise nothing
                // happens and no timers are armed.
                if (chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits) && chWork.openChannel())
                {
                    // Integer division, for example 2500 ms gives 2.
                    int iDelay_sec = searchobj.ReplyMaxDelayTime / 1000;
                    // The serial delay factor is the expected device count plus 10, for example 5
                    // devices give 15. The byte cast keeps only the low 8 bits.
                    byte bytDelayFactor = (byte)(searchobj.currSearchCount + 10);
                    byte[] byt1 = ModbusAutoSearch.getCmdSetTimeout(ModbusAutoSearch.ProtocolMode.ModbusRtu, bytDelayFactor);
                    chWork.writeData(byt1);
                    Console.WriteLine("设置超时时间：");
                    string sByt1 = BitConverter.ToString(byt1).Replace('-', ' ');
                    Console.WriteLine(sByt1);
                    // Pauses between the timeout frame and the search frame so the devices take
                    // the first one before the broadcast arrives.
                    Thread.Sleep(searchobj.BroadcastInterval);
                    byte[] byt2 = ModbusAutoSearch.getCmdSearchFirst(ModbusAutoSearch.ProtocolMode.ModbusRtu);
                    chWork.writeData(byt2);
                    Console.WriteLine("广播搜索设备：");
                    String sByt2 = BitConverter.ToString(byt2).Replace('-', ' ');
                    Console.WriteLine(sByt2);
                    searchStarted();
                }
            }
            else if (cmode == Channel.ChannelAdapter.ChannelMode.Udp)
            {
                // Port 502 is used for every UDP send in this file.
                if (chWork.InitalUDP(502))
                {
                    int iDelay_sec = searchobj.ReplyMaxDelayTime / 1000;
                    // Scales with both device count and allowed delay, capped at 255. For example,
                    // 20 devices with ReplyMaxDelayTime 3000 give 20*3+10 = 70.
                    byte bytDelayFactor = (byte)Math.Min(searchobj.currSearchCount * iDelay_sec + 10, 255);
                    // The timeout frame is built in ModbusTcp mode, while the search frame below
                    // uses ModbusUdp.
                    byte[] byt1 = ModbusAutoSearch.getCmdSetTimeout(ModbusAutoSearch.ProtocolMode.ModbusTcp, bytDelayFactor);
                    chWork.writeData(byt1);
                    Console.WriteLine("设置超时时间：");
                    Console.WriteLine(BitConverter.ToString(byt1).Replace('-', ' '));
                    Thread.Sleep(searchobj.BroadcastInterval);
                    byte[] byt2 = ModbusAutoSearch.getCmdSearchFirst(ModbusAutoSearch.ProtocolMode.ModbusUdp);
                    chWork.writeData(byt2);
                    Console.WriteLine("广播搜索设备：");
                    String sByt2 = BitConverter.ToString(byt2).Replace('-', ' ');
                    Console.WriteLine(sByt2);
                    // Must follow the broadcast: it records the start time and arms the timers
                    // that collect the replies.
                    searchStarted();
                }
            }
            else
            {
            }
        }
        #endregion
        #region 搜索中或搜索完成调用的显示控制
        /// <summary>
        /// Arms the search: Timer30s is the overall deadline and TimerGetData polls the channel.
        /// The UI is locked so the device table cannot be edited while replies arrive.
        /// </summary>
        public void searchStarted()
        {
            // Start point for the elapsed-time label updated on each poll.
            searchobj.beginTime = DateTime.Now;
            if (LanType.channeltype == 0)
            {
                // Network deadline is one ReplyMaxDelayTime per device still missing, for example
                // 10 expected, 2 found and 3000 ms give 24000 ms. At least one device must still
                // be missing, since a Windows Forms timer rejects an interval below 1.
                Timer30s.Interval = (searchobj.currSearchCount - searchobj.successCount) * searchobj.ReplyMaxDelayTime;
                // Polls four times per reply window, for example every 750 ms for 3000 ms.
                TimerGetData.Interval = searchobj.ReplyMaxDelayTime / 2 / 2;
            }
            else
            {
                // Serial deadline is one second per missing device plus 14 seconds, for example 8
                // missing give 22 s.
                Timer30s.Interval = (searchobj.currSearchCount - searchobj.successCount + 10 + 4) * 1000;
                TimerGetData.Interval = searchobj.ReplyMaxDelayTime / 2 / 2;
            }
            // Both timers run from here. TimerGetData keeps running after Timer30s stops, because
            // it detects the timeout by seeing Timer30s disabled.
            Timer30s.Enabled = true;
            TimerGetData.Enabled = true;

            if (!tSmartProgressBar1.Visible)
            {
                tSmartProgressBar1.Visible = true;
                lblusedtime.Visible = true;
                gvs.mainfrm.lblCancel.Visible = true;
            }
            // Only the search button for the active channel type is disabled.
            if (LanType.channeltype == 0)
                btn_net.Enabled = false;
            else
                btn_com.Enabled = false;
            // Delete and submit stay off until searchFinish, so rows are not removed or written
            // mid-search.
            btnDelAll.Enabled = false;
            btnDelete.Enabled = false;
            submit.Enabled = false;
        }
        /// <summary>
        /// Restores the UI and stops the deadline timer. It leaves TimerGetData alone, so the next
        /// poll can see Timer30s disabled and run the timeout path.
        /// </summary>
        public void searchFinish()
        {
            // Disabling Timer30s is the signal that TimerGetData_Tick reads as a timeout.
            Timer30s.Enabled = false;
            tSmartProgressBar1.Visible = false;
            lblusedtime.Visible = false;
            gvs.mainfrm.lblCancel.Visible = false;
            if (LanType.channeltype == 0)
                btn_net.Enabled = true;
            else
                btn_com.Enabled = true;
            btnDelAll.Enabled = true;
            btnDelete.Enabled = true;
            submit.Enabled = true;
        }
        #endregion
        #region 定时器
        /// <summary>
        /// The deadline fires once, because searchFinish disables Timer30s.
        /// </summary>
        private void Timer30s_Tick(object sender, EventArgs e)
        {
            searchFinish();
        }
        #region  Get Data
        /// <summary>
        /// Periodic poll. On timeout it ends the search and asks whether to continue; otherwise it
        /// reads replies, and once every expected device has answered it ends the search and offers
        /// address assignment.
        /// </summary>
        private void TimerGetData_Tick(object sender, EventArgs e)
        {
            Console.WriteLine("******************************************************************************************TimerGetData icount:" + GetData_Tick_iCounter);
            // Guard against re-entry: the modal dialogs opened below pump messages, so without it
            // a tick could start while an earlier one is still running.
            if (GetData_Tick_blnBusy)
            {
                return;
            }
            try
            {
                // Set inside try so the finally block always clears it, even when a dialog or the
                // channel throws.
                GetData_Tick_blnBusy = true;
                // Timer30s has stopped, either because its deadline fired or because searchFinish
                // ran.
                if (!Timer30s.Enabled)//超时退出
                {
                    GetData_Tick_iCounter = 0;
                    searchFinish();
                    TimerGetData.Enabled = false;
                    Console.WriteLine("超时退出............................................................................................");
                    //提示
                    timerContinueSearch.Enabled = true;
                    // Modal question. Yes starts searchRest, which re-arms both timers; No goes to
                    // address assignment, but only if some device rows exist.
                    frmask_continueSearch = new frmAsk(LanType.getText("title_ask") , LanType.getText("search_continue"));
                    dlgresult_continueSearch = frmask_continueSearch.ShowDialog();
                    if (dlgresult_continueSearch == DialogResult.Yes)
                    {
                        //继续搜索
                        searchRest();
                    }
                    else
                    {
                        //分配地址
                        if (dgv.Rows.Count > 0)
                        {
                            autoAssignAddress();
                        }
                    }
                    // Stops this tick after the timeout handling, so the stale channel is not read
                    // again.
                    return;
                }
                //非超时
                GetData_Tick_iCounter++;
                //取得已用的搜索时间
                lblusedtime.Text = DateDiff(searchobj.beginTime, DateTime.Now);
                //从缓冲区中取出搜索到的设备
                getDataFromChannel();
                // All expected devices have answered before the deadline.
                if (searchobj.currSearchCount == searchobj.successCount)//找到全部设备
                {
                    GetData_Tick_iCounter = 0;
                    searchFinish();
                    TimerGetData.Enabled = false;
                    if (searchobj.currSearchCount == searchobj.successCount)
                    {
                        autoAssignAddress();
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure in reading, parsing or the dialogs is logged and the tick ends;
                // polling continues on the next tick.
                LogOut.Error("SetInverterAddress, exception:"  + ex.ToString());
            }
            finally
            {
                // Cleared on every path so later ticks are not blocked.
                GetData_Tick_blnBusy = false;
            }
           
        }
        #endregion
        #endregion

        /// <summary>
        /// Asks whether to assign addresses. Yes opens the address settings dialog, then the
        /// default settings dialog if frmSettingAddr.flagNo is set. No opens the default settings
        /// dialog and rebuilds the tree for the current channel type.
        /// </summary>
        private void autoAssignAddress()
        {
            frmAsk frmask_setAddress = new frmAsk(LanType.getText("title_ask"), LanType.getText("autoAssign_addr"));
            DialogResult dlgresult_setAddress = frmask_setAddress.ShowDialog();
            // Yes means assign addresses now.
            if (dlgresult_setAddress == DialogResult.Yes) //分配地址
            {
                frmSettingAddr frmsetting = new frmSettingAddr();
                frmsetting.ShowDialog();
                // Static flag read after the settings dialog closes; it decides whether the
                // default settings dialog follows.
                if (frmSettingAddr.flagNo)
                {
                    frmDefaultSet frmdefaultset = new frmDefaultSet();
                    frmdefaultset.ShowDialog();
                }
            }
            else //不分配
            {
                // On No the default settings dialog is still shown, and then the tree is
                // refreshed.
                frmDefaultSet frmdefaultset = new frmDefaultSet();
                frmdefaultset.ShowDialog();
                //add device to treeview only display the same type(NET or COM)
                if (LanType.channeltype == 0)
                    addTree_NET();
                else
                    addTree_COM();
            }
        }
        #region 继续搜索剩余的设备
        /// <summary>
        /// Continues a timed-out search. It first confirms each found device so those devices stay
        /// silent, then broadcasts for the devices that have not answered yet.
        /// </summary>
        public void searchRest()
        {
            //给找到的设备发送确认包
            Thread t = new Thread(new ThreadStart(SendConfirmPackages));
            // Confirmations run on a worker thread; that worker closes sendwait when it is done.
            t.Start();
            // The dialog must be assigned before the worker finishes, because the worker closes
            // whatever sendwait refers to.
            sendwait = new FormWaiting(LanType.getText("msgSendConfirm", "Sending confirmation,please waiting......"));
            Console.WriteLine("确认包 1");
            // Modal, so the code below waits until every confirmation has been attempted.
            sendwait.ShowDialog();
            Console.WriteLine("确认包 2");
            //发送广播继续搜索剩下的设备
            Channel.ChannelAdapter.ChannelMode cmode = LanType.channeltype == 1 ? Channel.ChannelAdapter.ChannelMode.SerialPort : Channel.ChannelAdapter.ChannelMode.Udp;
            // Reuses the adapter from the first search when there is one.
            if (chWork == null)
            {
                chWork = new Channel.ChannelAdapter(cmode);
            }
            if (cmode == Channel.ChannelAdapter.ChannelMode.SerialPort)
            {
                if (chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits) && chWork.openChannel())
                {
                    int iDelay_sec = searchobj.ReplyMaxDelayTime / 1000;
                    // Sizes the delay factor by the devices still missing, for example 10 expected
                    // and 6 rows give 14.
                    byte bytDelayFactor = (byte)(searchobj.currSearchCount - dgv.Rows.Count + 10);
                    byte[] byt1 = ModbusAutoSearch.getCmdSetTimeout(ModbusAutoSearch.ProtocolMode.ModbusRtu, bytDelayFactor);
                    chWork.writeData(byt1);
                    Console.WriteLine("设置超时时间：");
                    string sByt1 = BitConverter.ToString(byt1).Replace('-', ' ');
                    Console.WriteLine(sByt1);
                    // Same gap between the timeout frame and the broadcast as in searchFirst.
                    Thread.Sleep(searchobj.BroadcastInterval);
                    byte[] byt3 = ModbusAutoSearch.getCmdSearchRest(ModbusAutoSearch.ProtocolMode.ModbusRtu);
                    Debug.WriteLine("搜索剩余发送:"+ BitConverter.ToString(byt3));
                    chWork.writeData(byt3);
                    searchStarted();
                }
            }
            else if (cmode == Channel.ChannelAdapter.ChannelMode.Udp)
            {
                // On UDP no new timeout frame is sent; only the search-rest broadcast goes out.
                if (chWork.InitalUDP(502))
                {
                    // Broadcast for the devices that have not yet been confirmed.
                    byte[] byt3 = ModbusAutoSearch.getCmdSearchRest(ModbusAutoSearch.ProtocolMode.ModbusUdp);
                    Debug.WriteLine("UDP搜索剩余发送:" + BitConverter.ToString(byt3));
                    chWork.writeData(byt3);
                    searchStarted();
                }
            }
            else
            {
               
            }
        }
        /// <summary>
        /// Runs on a worker thread. It sends one confirmation per device in devCommon.hashdev that
        /// is not yet confirmed, one second apart, and then closes the wait dialog on the UI
        /// thread.
        /// </summary>
        private void SendConfirmPackages()
        {
            // Every device in the common registry is visited, so devices found in earlier rounds
            // are included.
            foreach (DictionaryEntry de in devCommon.hashdev)//遍历HashTable
            {
                Device onedevice = (Device)de.Value;
                string sCh, sSn;
                sCh = onedevice.Channelname;
                sSn = onedevice.Sn;
                // Already confirmed devices are skipped, and so is the one-second wait after them.
                if (!onedevice.ConfirmSearchFlag)
                {
                    if (searchConfirmDevice(sCh, sSn))
                    {
                        Debug.WriteLine("发送确认成功！sn=" + sSn);
                        // Marking the device stops later rounds from confirming it again.
                        onedevice.ConfirmSearchFlag = true;
                    }
                    else
                    {
                        LogOut.Info(string.Format("Confirm inverter fail, channel={0}; sn={1}", sCh, sSn));
                    }
                    // Spaces the frames one second apart so replies or processing on the shared
                    // line do not overlap.
                    Thread.Sleep(1000);
                }
            }
            // The dialog belongs to the UI thread, so it is closed through Invoke and not from
            // this worker.
            this.Invoke((MethodInvoker)delegate
            {
                sendwait.Close();
            });
        }
        /// <summary>
        /// Sends the confirm frame for one serial number. It returns true as soon as the frame is
        /// written, with no reply checked, and false when the channel cannot be set up or an
        /// exception is thrown. chWork must already exist from an earlier search.
        /// </summary>
        public bool searchConfirmDevice(string sCh, string sSn)
        {
            // Stays false when neither branch manages to open its channel.
            bool blnResult = false;
            try
            {
                byte[] byt_sn = ModbusAutoSearch.snToBytes(sSn, 16);
                Channel.ChannelAdapter.ChannelMode cmode = LanType.channeltype == 1 ? Channel.ChannelAdapter.ChannelMode.SerialPort : Channel.ChannelAdapter.ChannelMode.Udp;

                if (cmode == Channel.ChannelAdapter.ChannelMode.SerialPort)
                {
                    // Re-applies the port settings before every confirmation.
                    if (chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits) && chWork.openChannel())
                    {
                        byte[] byt = ModbusAutoSearch.getCmdConfirm(ModbusAutoSearch.ProtocolMode.ModbusRtu, sSn);
                        chWork.writeData(byt);
                        Console.WriteLine("搜索确认：" + BitConverter.ToString(byt));
                        // True means the frame was written, not that the device acknowledged it.
                        return true;
                    }
                }
                else if (cmode == Channel.ChannelAdapter.ChannelMode.Udp)
                {
                    // The UDP socket is initialised again for each confirmation.
                    if (chWork.InitalUDP(502))
                    {
                        byte[] byt = ModbusAutoSearch.getCmdConfirm(ModbusAutoSearch.ProtocolMode.ModbusUdp, sSn);
                        chWork.writeData(byt);
                        Console.WriteLine("UDP搜索确认：" + BitConverter.ToString(byt));
                        return true;  
                    }
                }
                else
                {

                }
                
                
            }
            catch (Exception ex)
            {
                // Logged and reported as false, so SendConfirmPackages keeps the device
                // unconfirmed for the next round.
                LogOut.Error("SEND search confirm cmd error, detail:" + ex.ToString());
                return false;
            } 
            return blnResult;
        }

        #endregion
        #region 缓冲区有无搜索到设备
        /// <summary>
        /// Reads whatever is buffered on chWork and passes it to the frame splitter for the current
        /// channel type. Nothing happens if no adapter exists or nothing is buffered.
        /// </summary>
        public void getDataFromChannel()
        {
            // Polling can start before any search has created the adapter.
            if (chWork == null)
                return;
            int iRecLen = 0;
            
            if (LanType.channeltype == 1)
            {
                // On serial, no read is attempted while the port is not ready or its buffer is
                // empty.
                if (!chWork.isReady())
                    return;
                iRecLen = chWork.bytesToRead();
                if (iRecLen < 1)
                    return;
                // Fewer bytes than one 25-byte reply frame: wait 100 ms so the rest of the frame
                // can arrive before reading.
                if (iRecLen < 25)
                {
                    //可能数据还在接收
                    Thread.Sleep(100);
                }
                Console.WriteLine(iRecLen);
            }
            
            byte[] bytData = null;
            // A failed read drops this poll; the next tick tries again.
            if (!chWork.readData(ref bytData))
            {
                return;
            }
            //parse bytData and save device info
            if (LanType.channeltype == 1)
            {
                comProcessRecv(bytData);
            }
            else
            {
                netProcessRecv(bytData);
            }
        }
        /// <summary>
        /// Splits a UDP buffer into 33-byte packets and parses the 27-byte body of each one. For
        /// example, 66 bytes give packets at offsets 0 and 33; with 40 bytes only offset 0 is
        /// parsed and the trailing 7 bytes are ignored.
        /// </summary>
        private void netProcessRecv(byte[] bytDataA)
        {
            int iStart = 0;
            // There is no checksum on this path, so a packet is taken at any offset that still has
            // 33 bytes left.
            for (iStart = 0; iStart <= bytDataA.Length - 1; iStart++)
            {
                if (iStart > bytDataA.Length - 1)
                    return;
                byte[] bytSubA = new byte[0];
                // getSubBytesNET drops the 6-byte prefix and returns bytes 6 to 32 of the packet.
                if (getSubBytesNET(bytDataA, iStart, 33, ref bytSubA))
                {
                    if (bytSubA.Length == 27)//33字节为包体数据27字节
                    {
                        parseDeviceData(bytSubA);
                        // Together with the loop's increment this moves 33 bytes on, to the start
                        // of the next packet.
                        iStart += 32;
                    }
                }
            }
        }
        /// <summary>
        /// Scans a serial buffer for 25-byte reply frames, one byte at a time, so leading noise is
        /// skipped. For example, 3 stray bytes followed by a frame fail at offsets 0 to 2, parse at
        /// 3, and the next attempt is at 28.
        /// </summary>
        private void comProcessRecv(byte[] bytDataA)
        {
            int iStart = 0;
            
            // Offsets with fewer than 25 bytes left fail in getSubBytes, so a partial trailing
            // frame is never parsed.
            for(iStart = 0; iStart <= bytDataA.Length - 1; iStart++)
            {
                if (iStart > bytDataA.Length - 1)
                    return;
                byte[] bytSubA = new byte[0];
                if (getSubBytes(bytDataA, iStart, 25, ref bytSubA))
                {
                    // The whole 25 bytes, trailing checksum included, must give a CRC of 0 to
                    // count as a valid frame.
                    if (proMgr.CRC16(bytSubA) == 0)
                    {
                        parseDeviceData(bytSubA);
                        // With the loop's increment this jumps past the 25-byte frame just parsed.
                        iStart += 24;
                    }
                }
            }            
        }
        #endregion
        #region 数据处理
        /// <summary>
        /// 把搜索到的并且合法报文中取出数据，放在DataGridView中
        /// </summary>
        /// <param name="bytDevDataA">一台设备的返回报文</param>
        public void parseDeviceData(byte[] bytDevDataA)
        {
            /*
             * byte       附加您 同UDP附加域
             * byte[15]	  序列号
             * byte[1]	  ModbusRTU地址
             * byte[2]	  波特率
             * byte[2]	  设备类型（ 0xA0 XX: 逆变器  0xA1 xx:单充 0xA2xx:双充  0xa3xx:太阳能BMS )
             * byte[2]	  软件版本号
             * byte[4]	  IP
             */
            string sIp = "";
            // Only network bodies carry the IP, in bytes 23 to 26; 25-byte serial frames do not
            // have byte 26.
            if (LanType.channeltype == 0)
            {
                sIp = Convert.ToString(bytDevDataA[23]) + "." + Convert.ToString(bytDevDataA[24]) + "." + Convert.ToString(bytDevDataA[25]) + "." + Convert.ToString(bytDevDataA[26]);
                Console.WriteLine("searched ip:" + sIp);
            }
            else
            {
                Console.WriteLine("channel:" + searchobj.comPort);
            }
            Console.WriteLine("recv: " + BitConverter.ToString(bytDevDataA).Replace('-', ' '));

            // Shorter bodies are ignored and change no counts.
            if (bytDevDataA.Length < 23)
            {
                
            }
            else
            {
                byte[] bytSn = new byte[16];
                // Byte 22 holds the Modbus address.
                int iaddr = bytDevDataA[22];
                // Device type is big-endian in bytes 19 and 20, for example 0x12 and 0x34 give
                // 0x1234; it is used as the key for the DeviceType lookup.
                int idevtype = bytDevDataA[20] + bytDevDataA[19] * 256;
                //方案一：统一为net， serial, udp
                int Counter = 0;
                // Copies 16 serial-number bytes, body bytes 3 to 18.
                for (Counter = 0; Counter <= 15; Counter++)
                {
                    bytSn[Counter] = bytDevDataA[Counter + 3];
                }
                // NUL padding becomes spaces and is trimmed. This text is the key for
                // SearchDevHash and for findTableIndex.
                string sSn = System.Text.Encoding.UTF8.GetString(bytSn).Replace('\0', ' ').Trim();
                Console.WriteLine("Addr:" + iaddr + "  sn:" + sSn);
                // The hex form is only logged.
                string sSnHex = ModbusAutoSearch.bytesToSn(bytSn);
                Console.WriteLine("######sSnHex:" + sSnHex);

                Device sd = new Device();
                if (LanType.channeltype == 0)
                    sd.Channelname = LanType.getText("column_text_net");
                else
                    sd.Channelname = searchobj.comPort;
                sd.Sn = sSn;
                sd.Addr = iaddr;
                sd.Devtype = Convert.ToString(searchObj.DeviceType[idevtype]);
                sd.Ipaddr = sIp;
                // Counted once per parsed reply, not per distinct serial number; the poller and
                // searchSecond compare this count with currSearchCount.
                searchobj.successCount++;
                ShowProgress(searchobj.currSearchCount, searchobj.successCount);
                
                // A serial number seen before updates the existing row and device; a new one gets
                // a fresh Did and a new row.
                if (searchObj.SearchDevHash.Contains(sSn))
                {
                    // Relies on the table holding a row with this serial number whenever
                    // SearchDevHash holds it, because -1 would fail as a row index.
                    int rwIndex = findTableIndex(sSn);
                    // Column 1 holds the Did that links the row to the common device registry.
                    int did = Convert.ToInt32(table.Rows[rwIndex][1]);
                    // Network rows use columns 2 to 6 for channel, serial, address, IP and type;
                    // serial rows use columns 2 to 5 with no IP column.
                    if (LanType.channeltype == 0)
                    {
                        table.Rows[rwIndex][2] = LanType.getText("column_text_net");
                        table.Rows[rwIndex][3] = sSn;
                        table.Rows[rwIndex][4] = iaddr;
                        table.Rows[rwIndex][5] = sd.Ipaddr;
                        table.Rows[rwIndex][6] = Convert.ToString(searchObj.DeviceType[idevtype]);
                    }
                    else
                    {
                        table.Rows[rwIndex][2] = searchobj.comPort;
                        table.Rows[rwIndex][3] = sSn;
                        table.Rows[rwIndex][4] = iaddr;
                        table.Rows[rwIndex][5] = Convert.ToString(searchObj.DeviceType[idevtype]);
                    }
                    //由于存在, 用新获得的数据更新原有信息
                    //得到set devs hash里原有Sn对应的device, 把新搜索得到的设备信息赋给Sn相同的Device
                    Device comdeviceold = devCommon.getDeviceFrmComm(did);
                    // The registry object is updated in place, so every other holder of that
                    // Device sees the new values.
                    comdeviceold.Did = did;
                    comdeviceold.Sn = sd.Sn;
                    comdeviceold.Addr = sd.Addr;
                    comdeviceold.Devtype = sd.Devtype;
                    comdeviceold.Ipaddr = sd.Ipaddr;
                    comdeviceold.Channelname = sd.Channelname;
                    // From here on sd is the registry object, so the tree update below stores that
                    // same instance.
                    sd = comdeviceold;
                    // Replaces the entry under the same serial-number key.
                    searchObj.SearchDevHash[sd.Sn] = sd;
                }
                else
                {
                    //没搜索到这个设备就添加，并显示在列表中，搜索到了则不添加
                    sd.Did = devCommon.freeDid();
                    // Adds the grid row before the registry and hash entries, using the Did
                    // assigned just above.
                    addNewComRow(sd);//当非配地址的时候，搜到一个，通知界面增加，实际上已经没有搜索这一说，这个无关紧要，只是状态提示可能出错
                    // The device enters the common registry, so SendConfirmPackages will confirm
                    // it in a later round.
                    devCommon.addDeviceToCommon(sd);
                    searchObj.SearchDevHash.Add(sd.Sn, sd);
                }

                //add device to tree
                if (isHaveType(sd.Devtype))//tree has the type, add to 
                {
                    // Tree groups are keyed by the device type name, and each group takes the
                    // channel name of the latest device added to it.
                    TreeTypeObj comTreeObj = devCommon.getTreeHash(sd.Devtype);
                    comTreeObj.channelViewName = sd.Channelname;
                    // Devices inside a group are keyed by Did, so a repeated reply replaces the
                    // entry and adds no duplicate node.
                    if (comTreeObj.devicesHash.Contains(sd.Did))
                    {
                        comTreeObj.devicesHash[sd.Did] = sd;
                    }
                    else
                    {
                        comTreeObj.addDeviceToTree(sd);
                    }
                }
                else//tree not has the type
                {
                    // First device of a new type: a group is created for it and registered under
                    // the type name.
                    TreeTypeObj comTreeObj1 = new TreeTypeObj();
                    comTreeObj1.typeViewName = sd.Devtype;
                    comTreeObj1.channelViewName = sd.Channelname;
                    comTreeObj1.addDeviceToTree(sd);
                    devCommon.addTreeHash(comTreeObj1);
                }
            }
        }
        /// <summary>
        /// True when a tree group already exists for this device type name.
        /// </summary>
        public bool isHaveType(string typename)
        {
            if (devCommon.treeHash.Contains(typename))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Builds a grid row from a Device and adds it with rowsadd. The column layout depends on
        /// the channel type, matching the update code in parseDeviceData.
        /// </summary>
        public void addNewComRow(Device sdevice)
        {
            // row is a form field, so it holds the last row built here.
            row = table.NewRow();
            row[0] = false;
            row[1] = sdevice.Did;
            row[2] = sdevice.Channelname;
            row[3] = sdevice.Sn;
            row[4] = sdevice.Addr;
            // Network rows carry the IP in column 5 and the type in column 6; serial rows put the
            // type in column 5.
            if (LanType.channeltype == 0)
            {
                row[5] = sdevice.Ipaddr;
                row[6] = sdevice.Devtype;
            }
            else
            {
                row[5] = sdevice.Devtype;
            }
            // rowsadd receives the row after every column has been filled.
            rowsadd(row);
        }
        /// <summary>
        /// find a table row index by sn, if not found, return -1
        /// </summary>
        /// <param name="sn">sn char array</param>
        /// <returns>if not found, return -1</returns>
        public int findTableIndex(string sn)
        {
            int iRet = -1;
            // Linear scan over column 3; the first match wins, so duplicate serial numbers resolve
            // to the lowest index.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (table.Rows[i][3].ToString() == sn)
                {
                    iRet = i;
                    break;
                }                    
            }
            return iRet;
        }
        /// <summary>
        /// return -1 when not found, else return the index of the rows by did
        /// </summary>
        /// <param name="did">the did of the inverters</param>
        /// <returns>if not found: -1</returns>
        private int findTableIndex(int did)
        {
            // Same scan as the string overload, but it compares the Did in column 1.
            int iRet = -1;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // Convert.ToInt32 is applied to every row visited, so each row needs a numeric
                // Did.
                if (Convert.ToInt32(table.Rows[i][1]) == did)
                {
                    iRet = i;
                    break;
                }
            }
            return iRet;
        }
        #endregion
        #region 从传输过来的包中提取包数据
        /// <summary>
        /// Takes the iLen-byte packet at iStart and returns it without its first 6 bytes. For
        /// example, iStart 33 and iLen 33 copy buffer bytes 39 to 65 into a 27-byte array, which
        /// needs a buffer of at least 66 bytes.
        /// </summary>
        public bool getSubBytesNET(byte[] bytBufA, int iStart, int iLen, ref byte[] bytDataA)
        {
            // Not enough bytes left: false, and bytDataA is left unchanged.
            if (bytBufA.Length - iStart < iLen)
                return false;
            // The output holds iLen-6 bytes, which is why netProcessRecv checks for a length of
            // 27.
            bytDataA = new byte[iLen - 6];
            Array.Copy(bytBufA, iStart + 6, bytDataA, 0, bytDataA.Length);
            return true;
        }
        /// <summary>
        /// Copies iLen bytes starting at iStart as they are, prefix included. For example, iStart 3
        /// and iLen 25 copy bytes 3 to 27, which needs a buffer of at least 28 bytes.
        /// </summary>
        public bool getSubBytes(byte[] bytBufA, int iStart, int iLen, ref byte[] bytDataA)
        {
            // Returns false without touching bytDataA when fewer than iLen bytes remain.
            if (bytBufA.Length - iStart < iLen)
                return false;
            int iCounter = 0;
            // A new array is allocated for each successful call, so the caller owns the copy.
            bytDataA = new byte[iLen];
            for (iCounter = iStart; iCounter <= iStart + iLen - 1; iCounter++)
                bytDataA[iCounter - iStart] = bytBufA[iCounter];
            return true;
        }
        #endregion
        #endregion
    }
}
