/*
 * Runs firmware upgrades for the device groups in listUpDev, showing progress and results in
 * dgvResult. Iapshow matches each node to file rows in dataGridViewUP, loads the file through
 * updateManager or UdpManager, starts thUpgrade or thUpgradeUDP, and polls the shared classupdate
 * counters to drive fillUpProgress and then fillUPresult. A lone serial device at level 0 is first
 * moved to a faster rate by StartAdjustBaud; the result writers return it to 9600 while
 * bAdjustBaund is set. WriteVar and ReadVar build Modbus requests, transData frames them for TCP
 * or serial, and the SendBytes methods exchange them on the shared chWork adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Security.Permissions;
using IapAtributeAnaly;
using Common;
using iConfig;
using iConfig.Models;
using Device_Manager;
using iConfig.LOG;
using iConfig.Language;
using iConfig.BLL;
using iConfig.Channel;
using iConfig.Protocol;
using log4net;
namespace iConfig
{
    public partial class mainForm : Form
    {
        #region 执行升级线程
        /// <summary>
        /// 执行升级过程
        /// </summary>
        private void Iapshow()
        {
            // Any exception thrown during the run lands in the catch at the end. This includes a
            // non-numeric SN passed to Convert.ToInt32 below. That catch stops the whole run, not
            // just the current group.
            try
            {
                // Each node carries one device type in snodeName. Its nodeOther groups are the
                // sets of devices upgraded together with one file.
                foreach (nodeup upNode in listUpDev)
                {

                    string upSnSys = upNode.snodeName;

                    //获取升级节点设备类型下标
                    List<int> sgdevIndex = new List<int>();
                    // Collects the file rows usable for this node. A row whose type cell (column
                    // 1) is strUnknow is taken for every node. Otherwise the model in column 3
                    // must map through sGetVersionMid to the node's snodeName.
                    for (int j = 0; j < dataGridViewUP.Rows.Count; j++)
                    {
                        //若类型为未知
                        if (dataGridViewUP.Rows[j].Cells[1].Value.ToString() == strUnknow)
                        {
                            sgdevIndex.Add(j);
                        }
                        else
                        {
                            //获取型号及对应类型
                            string currDevType = classAnaly.sGetVersionMid(dataGridViewUP.Rows[j].Cells[3].Value.ToString());
                            if (currDevType == upSnSys) sgdevIndex.Add(j);
                        }

                    }

                    // With no usable file row, every group of the node is marked with the
                    // no-matching-file text and the node is left.
                    if (sgdevIndex.Count == 0)
                    {
                        foreach (nodeupinfo x in upNode.nodeOther)
                        {
                            fillUPresult(x, Language.LanType.getText("msgUpFailNoMatFile"), "");
                        }
                        memoEditAppend(upSnSys + ": " + Language.LanType.getText("msgUpExit8"), 2);
                    }
                    else
                    {
                        foreach (int fileRow in sgdevIndex)
                        {
                            int isAccessTime = 1;
                            //获取升级设备具体型号
                            string uptoversion = dataGridViewUP.Rows[fileRow].Cells[3].Value.ToString();
                            // A known model is checked by listVersion against the group's current
                            // versions. On refusal the row is skipped and the buttons are
                            // re-enabled. An unknown model goes straight to upgrading.
                            if (uptoversion != strUnknow)
                            {
                                if (!listVersion(upSnSys, uptoversion, upNode.nodeOther))
                                {
                                    memoEditAppend(Language.LanType.getText("msgUpExit7"), 2);

                                    iapBtnEnable(true);
                                    continue;
                                }
                            }

                            memoEditAppend(Language.LanType.getText("msgUpStart0") + " " + uptoversion + ", " + Language.LanType.getText("msgUpStartUp"), 2);

                            // Every group with at least one SN is upgraded in turn with this file.
                            // The empty result written first resets each matching row through the
                            // string overload of fillUPresult, without touching the grid layout or
                            // baud rate.
                            foreach (nodeupinfo classforupsn in upNode.nodeOther)
                            {
                                if (classforupsn.arySnList.Count == 0) continue;

                                fillUPresult(classforupsn, "", uptoversion);

                                //当设备类型个数为1且通讯为COM口时（需要调成115200后方可进行升级）
                                if (classforupsn.arySnList.Count == 1)
                                {
                                    // Only a lone device at level 0 on channel type 1 gets the
                                    // speed raise. transData likewise sends every channeltype
                                    // other than 0 over serial.
                                    if (iConfig.Language.LanType.channeltype == 1)
                                    {
                                        if (classforupsn.ilevel == 0)
                                        {
                                            
                                            // btnStop belongs to the UI thread, so it is changed
                                            // through Invoke. It stays disabled during the baud
                                            // negotiation and is re-enabled right after it.
                                            this.Invoke(new MethodInvoker(delegate()
                                            {
                                                //开始波特率调整时禁用断开按钮
                                                btnStop.Enabled = false;
                                            }));

                                            // StartAdjustBaud returns true only when both the
                                            // device and the local port were moved to
                                            // objIapCfgInfo.iBaudRate. That result becomes the
                                            // flag the result writers use to restore 9600.
                                            bAdjustBaund = StartAdjustBaud(classforupsn.aryNameList[0]);
                                        }
                                    }
                                }

                                // bAdjustBaund is assigned here only in the lone serial case. For
                                // other groups it keeps the value left by earlier steps or by
                                // AdjustBaud.
                                if (bAdjustBaund)
                                    memoEditAppend(Language.LanType.getText("msgBaundAdjust") + "  " + Language.LanType.getText("msgChCfg8") + " = " + objDevSearchList.objIapCfgInfo.iBaudRate.ToString(), 1);

                                this.Invoke(new MethodInvoker(delegate()
                                {
                                    btnStop.Enabled = true;
                                }));

                                // tm1, tm2 and tm3 split the progress range into phases: the file
                                // transfer, then stages tracked by levelonepagno and/or
                                // DspPackageNum. proSupPackLen is left over for the final step.
                                // With proMaximum 300 and proSupPackLen 30, a plain level-0
                                // upgrade gets tm1 270. Level-0 DSP/PVD or plain level 1 gets 150
                                // and 120. Level-1 DSP/PVD gets 100, 100 and 70.
                                int tm1 = 0, tm2 = 0, tm3 = 0;

                                //LEVEL0中有DSP且不是特殊情况
                                if (classforupsn.ilevel == 0 && (!uptoversion.Contains("DSP") && !uptoversion.Contains("PVD")))
                                {
                                    tm1 = proMaximum - proSupPackLen;
                                }//LEVEL0全有或者LEVEL1无DSP
                                else if (classforupsn.ilevel == 1 && (!uptoversion.Contains("DSP") && !uptoversion.Contains("PVD")) ||
                                  classforupsn.ilevel == 0 && (uptoversion.Contains("DSP") || uptoversion.Contains("PVD")))
                                {
                                    tm1 = proMaximum / 2;
                                    tm2 = tm1 - proSupPackLen;
                                }//LEVEL1有DG
                                else if (classforupsn.ilevel == 1 && (uptoversion.Contains("DSP") || uptoversion.Contains("PVD")))
                                {
                                    tm1 = proMaximum / 3;
                                    tm2 = tm1;
                                    tm3 = tm1 - proSupPackLen;
                                }

                                // part holds one descriptor per SN for updateManager, in the form
                                // "0,<sn>,<code>". The code is 42405 when the model is strUnknow
                                // and 170 otherwise.
                                string[] part = new string[classforupsn.arySnList.Count];
                                int j = 0;

                                memoEditAppend(Language.LanType.getText("msgUpNumber") + classforupsn.arySnList.Count.ToString(), 2);
                                
                                int filelen = 0;

                                //提前获取升级文件的长度用于判断数据包编号
                                if (classforupsn.iUpType == 0)
                                {
                                    foreach (string str in classforupsn.arySnList)
                                    {
                                        int x = 0;
                                        // Convert.ToInt32 requires a numeric SN. A FormatException
                                        // here ends the whole run through the outer catch.
                                        int y = Convert.ToInt32(str);
                                        string z = "";

                                        if (uptoversion == strUnknow)
                                            z = x.ToString() + "," + y.ToString() + ",42405";
                                        else
                                            z = x.ToString() + "," + y.ToString() + ",170";

                                         part[j] = z;
                                        j++;
                                    }
                                    
                                    // updateManager gets the level, the descriptors and the model,
                                    // and thismf hands it the form. It then loads the file named
                                    // in column 4 of the file row. The loaded Aescodebyte length
                                    // is the file size used for all packet counting below.
                                    classupdateManager = new Device_Manager.updateManager(classforupsn.ilevel, 0, 0, part, uptoversion);
                                    classupdateManager.thismf = this;
                                    classupdateManager.GetUpdateFile(dataGridViewUP.Rows[fileRow].Cells[4].Value.ToString());
                                    filelen = classupdateManager.Aescodebyte.Length;
                                }
                                else
                                {
                                    Models.Device[] thName = classforupsn.aryNameList.ToArray();
                                    string[] thsn = classforupsn.arySnList.ToArray();
                                    int ilevelx = classforupsn.ilevel;

                                    // Any iUpType other than 0 uses UdpManager. It gets the form,
                                    // the group's psn, device objects, SNs, level and model, and
                                    // loads the same column-4 file. Its Aescodebyte length drives
                                    // packet counting the same way.
                                    classUDPmanager = new Device_Manager.UdpManager(this, classforupsn.psn, thName, thsn, ilevelx, uptoversion);
                                    classUDPmanager.GetUpdateFile(dataGridViewUP.Rows[fileRow].Cells[4].Value.ToString());
                                    filelen = classUDPmanager.Aescodebyte.Length;
                                }

                                // The same 208 later divides classupdate.upgradedfilelen to give
                                // the current packet index, so both counts use one packet size.
                                int supportpackagelen = 208;

                                // Packets are counted as the ceiling of filelen / 208. For
                                // example, 20800 bytes give 100 packets and 20900 bytes give 101.
                                int allpackagenum = filelen % supportpackagelen == 0 ? filelen / supportpackagelen : (filelen / supportpackagelen + 1);
                                memoEditAppend(Language.LanType.getText("msgUpFilePackNum") + allpackagenum, 2);

                                int totalPackNum = 0;
                                int extraTime = 10000;

                                // The estimate is 300 ms per packet, with packets counted twice at
                                // level 1, plus 10000 ms of slack. At level 1, 100 packets give
                                // 60000 + 10000 = 70000 ms, shown as 00:01:10.
                                int totalTime = 0;
                                if (classforupsn.ilevel == 1)
                                {
                                    totalTime = 300 * allpackagenum * 2;
                                    totalPackNum = allpackagenum * 2;
                                }
                                else
                                {
                                    totalTime = 300 * allpackagenum;
                                    totalPackNum = allpackagenum;
                                }
                                // remainTime starts as the whole estimate and is recomputed on
                                // each poll from the current packet index dnum.
                                int remainTime = totalTime + extraTime;

                                #region 每次都要创建对象，确保下次升级能正常
                                // dTimeStart is the start point for the elapsed time written by
                                // the state-array fillUPresult. bIsUpdate is raised here and
                                // cleared only at the normal end of Iapshow or in its catch.
                                dTimeStart = DateTime.Now;

                                bIsUpdate = true;
                                // A fresh updata or UdpIapUp object goes into the shared
                                // classupdate field before the matching worker, thUpgrade or
                                // thUpgradeUDP, is started. The polling loops below read their
                                // counters from that object.
                                if (classforupsn.iUpType == 0)
                                {
                                    Device_Manager.updata tdUpdata = new Device_Manager.updata(uptoversion);
                                    classupdate = tdUpdata;
                                    thIapFun = new Thread(thUpgrade);
                                    thIapFun.Start();
                                }
                                else
                                {
                                    Device_Manager.UdpIapUp tdUpdata = new Device_Manager.UdpIapUp(uptoversion);
                                    classupdate = tdUpdata;
                                    thIapFun = new Thread(thUpgradeUDP);
                                    thIapFun.Start();
                                }
                                #endregion

                                //当前包为第几包
                                int dnum;

                                // Phase 1 polls once a second until the worker dies or
                                // upgradedfilelen reaches filelen exactly. Progress is evaluated
                                // left to right in integers. With 100 packets, tm1 270 and 10400
                                // bytes sent, 10400/208 = 50 and 50*270/100 = 135.
                                while (true)
                                {
                                    //若线程已经死亡，则结束等待
                                    if (!thIapFun.IsAlive)
                                    {
                                        break;
                                    }
                                    //若文件数据包已发送完毕，则结束等待
                                    if (classupdate.upgradedfilelen == filelen)
                                    {
                                        break;
                                    }

                                    //计算当前包
                                    dnum = classupdate.upgradedfilelen / supportpackagelen;
                                    
                                    //计算百分比
                                    int progress = classupdate.upgradedfilelen / supportpackagelen * tm1 / allpackagenum;

                                    //计算剩余时间
                                    remainTime = 300 * (totalPackNum - dnum) + extraTime;

                                    //更新进度条与剩余时间
                                    fillUpProgress(classforupsn, progress, remainTime);

                                    //休息1秒
                                    System.Threading.Thread.Sleep(1000);

                                }//循环升级文件数据包

                                // A dead worker means the group did not finish. If the stop thread
                                // thstop is running, the group is marked stopped and Iapshow
                                // returns at once. That skips any remaining groups and nodes and
                                // the end-of-run steps below.
                                if (!thIapFun.IsAlive)
                                {
                                    //如果是stop升级
                                    if (thstop != null && thstop.IsAlive)
                                    {
                                        fillUPresult(classforupsn, Language.LanType.getText("msgUpFailStopUp"), uptoversion);
                                        return;
                                    }
                                    else
                                    {
                                        fillUPresult(classforupsn, Language.LanType.getText("msgUpFail"), uptoversion);
                                    }
                                }
                                else
                                {
                                    //若为level0中的DSP或者PVD
                                    if (classforupsn.ilevel == 0 && (uptoversion.Contains("DSP") || uptoversion.Contains("PVD")))
                                    {
                                        // The level-0 DSP/PVD phase follows DspPackageNum[0] every
                                        // 300 ms until it reaches allpackagenum, mapped into the
                                        // tm2 band after tm1. Packet 50 of 100 with tm1 150 and
                                        // tm2 120 shows 150 + 50*120/100 = 210.
                                        while (true)
                                        {
                                            //若线程已经死亡，则结束等待
                                            if (!thIapFun.IsAlive)
                                            {
                                                break;
                                            }
                                            if (classupdate.DspPackageNum[0] == allpackagenum)
                                            {
                                                break;
                                            }

                                            dnum = classupdate.DspPackageNum[0];

                                            int progress = tm1 + classupdate.DspPackageNum[0] * tm2 / allpackagenum;
                                            remainTime = 300 * (allpackagenum - dnum) + extraTime;

                                            //更新进度条与剩余时间
                                            fillUpProgress(classforupsn, progress, remainTime);


                                            System.Threading.Thread.Sleep(300);
                                        }

                                        // When the worker dies here without a stop, the group is
                                        // marked failed and continue moves to the next group. A
                                        // running stop thread instead returns from Iapshow.
                                        if (!thIapFun.IsAlive)
                                        {
                                            //如果是stop升级
                                            if (thstop != null && thstop.IsAlive)
                                            {
                                                fillUPresult(classforupsn, Language.LanType.getText("msgUpFailStopUp"), uptoversion);
                                                return;
                                            }
                                            else
                                            {
                                                fillUPresult(classforupsn, Language.LanType.getText("msgUpFail"), uptoversion);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // On success the bar is pinned at the end of this
                                            // band, with only the 10000 ms slack left as remaining
                                            // time.
                                            fillUpProgress(classforupsn, tm1 + tm2, extraTime);
                                        }
                                    }
                                    else if (classforupsn.ilevel == 1)
                                    {
                                        // Every level-1 group, with or without DSP/PVD, has a
                                        // phase tracked by levelonepagno, checked every 300 ms.
                                        while (true)
                                        {
                                            //若线程已经死亡，则结束等待
                                            if (!thIapFun.IsAlive)
                                            {
                                                break;
                                            }
                                            // The phase ends when levelonepagno reaches
                                            // allpackagenum or the worker dies. Packet 30 of 100
                                            // with tm1 150 and tm2 120 shows 150 + 30*120/100 =
                                            // 186.
                                            if (classupdate.levelonepagno == allpackagenum)
                                            {
                                                break;
                                            }

                                            dnum = classupdate.levelonepagno;

                                            int progress = tm1 + classupdate.levelonepagno * tm2 / allpackagenum;
                                            remainTime = 300 * (allpackagenum - dnum) + extraTime;

                                            //更新进度条与剩余时间
                                            fillUpProgress(classforupsn, progress, remainTime);

                                            System.Threading.Thread.Sleep(300);
                                        }
                                        if (!thIapFun.IsAlive)
                                        {
                                            //如果是stop升级
                                            if (thstop != null && thstop.IsAlive)
                                            {
                                                fillUPresult(classforupsn, Language.LanType.getText("msgUpFailStopUp"), uptoversion);
                                                return;
                                            }
                                            else
                                            {
                                                fillUPresult(classforupsn, Language.LanType.getText("msgUpFail"), uptoversion);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            fillUpProgress(classforupsn, tm1 + tm2, extraTime);
                                        }
                                    }
                                    //若为level1中的DSP
                                    if (classforupsn.ilevel == 1 && (uptoversion.Contains("DSP") || uptoversion.Contains("PVD")))
                                    {
                                        // Level-1 DSP/PVD adds a third phase after the
                                        // levelonepagno one, mapped into the tm3 band that starts
                                        // at 2*tm1. With tm1 100, tm3 70 and packet 40 of 100,
                                        // progress is 200 + 40*70/100 = 228.
                                        while (true)
                                        {
                                            //若线程已经死亡，则结束等待
                                            if (!thIapFun.IsAlive)
                                            {
                                                break;
                                            }
                                            if (classupdate.DspPackageNum[0] == allpackagenum)
                                            {
                                                break;
                                            }

                                            dnum = classupdate.DspPackageNum[0];

                                            int progress = tm1 * 2 + classupdate.DspPackageNum[0] * tm3 / allpackagenum;
                                            remainTime = 300 * (allpackagenum - dnum) + extraTime;

                                            //更新进度条与剩余时间
                                            fillUpProgress(classforupsn, progress, remainTime);

                                            System.Threading.Thread.Sleep(300);
                                        }
                                        if (!thIapFun.IsAlive)
                                        {
                                            //如果是stop升级
                                            if (thstop != null && thstop.IsAlive)
                                            {
                                                fillUPresult(classforupsn, Language.LanType.getText("msgUpFailStopUp"), uptoversion);
                                                return;
                                            }
                                            else
                                            {
                                                fillUPresult(classforupsn, Language.LanType.getText("msgUpFail"), uptoversion);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            fillUpProgress(classforupsn, tm1 * 2 + tm3, extraTime);
                                        }
                                    }
                                    //等待升级线程结束
                                    for (int i = 0; i < classforupsn.aryNameList.Count; i++)
                                    {
                                        // Waits in 200 ms steps until the worker thread has ended,
                                        // so it has finished before the full bar and the final
                                        // per-device states from formupstate are written.
                                        while (true)
                                        {
                                            //若线程已经死亡，则结束等待
                                            if (!thIapFun.IsAlive)
                                            {
                                                break;
                                            }
                                            System.Threading.Thread.Sleep(200);
                                        }
                                    }

                                    //显示进度新值
                                    fillUpProgress(classforupsn, proMaximum, 0);
                                    //显示升级节点列表新值
                                    fillUPresult(classforupsn, formupstate, uptoversion);

                                    isAccessTime++;
                                }
                            }
                        }
                    }
                }

                // This point is reached only when every node was processed without a stop or
                // exception. The result grid then shows columns 5 and 4 and hides 7 and 3.
                memoEditAppend(Language.LanType.getText("msgUpEnd3"), 2);
                bIsUpdate = false;
                iapBtnEnable(true);
                this.Invoke(new MethodInvoker(delegate()
                               {
                                   dgvResult.Columns[5].Visible = true;
                                   dgvResult.Columns[4].Visible = true;
                                   dgvResult.Columns[7].Visible = false;
                                   dgvResult.Columns[3].Visible = false;
                               }));
                startNetIoUpgrade = false;
                return;
            }
            catch (Exception)
            {
                // Any exception abandons the remaining nodes, clears the update flag and
                // re-enables the buttons. The grid column layout is left as it was.
                bIsUpdate = false;
                iapBtnEnable(true);
                memoEditAppend(Language.LanType.getText("msgUpExit5"), 2);
                startNetIoUpgrade = false;
                return;
            }
        }

        #region 更新进度条与剩余时间
        /// <summary>
        /// 进度条与剩余时间
        /// </summary>
        /// <param name="nodeupinfox">设备</param>
        /// <param name="iProgress">百分比进度</param>
        /// <param name="iRemainTime">剩余时间</param>
        private void fillUpProgress(nodeupinfo nodeupinfox, int iProgress, int iRemainTime)
        {
            // Every result row whose SN in column 6 matches a device of the group gets the
            // in-progress text, the progress value in the Time cell and the remaining time in the
            // Step cell. Invoke runs each update on the UI thread and waits for it, so the
            // captured loop index i still names the matching row when the delegate runs.
            for (int i = 0; i < dgvResult.Rows.Count; i++)
            {
                for (int j = 0; j < nodeupinfox.aryNameList.Count; j++)
                {
                    if (nodeupinfox.aryNameList[j].Sn ==
                        dgvResult.Rows[i].Cells[6].Value.ToString())
                    {
                        this.Invoke(new MethodInvoker(delegate()
                        {
                            //升级中
                            dgvResult.Rows[i].Cells["upgrade_info"].Value = Language.LanType.getText("msgDevStateUping");
                            dgvResult.Rows[i].Cells["Time"].Value = iProgress.ToString();
                        }));
                        //剩余时间
                        string strTimeShow = TimeSpan.FromMilliseconds(iRemainTime).ToString();
                        if (strTimeShow.Contains("."))
                            this.Invoke(new MethodInvoker(delegate()
                            {
                                dgvResult.Rows[i].Cells["Step"].Value = strTimeShow.Substring(
                                    0, strTimeShow.IndexOf("."));
                            }));
                        else
                            this.Invoke(new MethodInvoker(delegate()
                            {
                                dgvResult.Rows[i].Cells["Step"].Value = strTimeShow;
                            }));

                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// 更新完成后的信息
        /// </summary>
        /// <param name="ssn"></param>
        private void fillUPresult(string ssn, string sResult, string safterUPver)
        {
            // Updates only the first row whose SN equals ssn. It writes the result text, a
            // before-version derived from safterUPver by sGetVersionPre, and safterUPver itself as
            // the after-version. An SN with no row changes nothing.
            for (int i = 0; i < dgvResult.Rows.Count; i++)
            {

                string strSn = dgvResult.Rows[i].Cells[6].Value.ToString();
                if (strSn == ssn)
                {
                    string sbeforeUPver = classAnaly.sGetVersionPre(safterUPver);

                    this.Invoke(new MethodInvoker(delegate()
                    {
                        //升级结果是成功或失败
                        dgvResult.Rows[i].Cells["upgrade_info"].Value = sResult;
                        //升级前版本
                        dgvResult.Rows[i].Cells["before_UPver"].Value = 
                            sbeforeUPver;
                        //实测版本
                        dgvResult.Rows[i].Cells["after_UPver"].Value =
                            safterUPver;
                    }));
                    return;
                }
            }
        }


        /// <summary>
        /// Writes final results from a per-device state array. istate[j] is read by the device's
        /// position j in aryNameList, so the array needs an entry for every device of the group.
        /// Codes 4, 1, 2, 3 and 0 map to success, failure, stopped, no matching file and the
        /// msgUpFailRevNewVers text. Any other code leaves the status cell as it was, and each code
        /// is also echoed to the memo.
        /// </summary>
        private void fillUPresult(nodeupinfo nodeupinfox, int[] istate, string safterUPver)
        {
            int snNumber=0;
            for (int i = 0; i < dgvResult.RowCount; i++)
            {
                //确定我的sn跟配置信息中的sn一致
                for (int j = 0; j < nodeupinfox.aryNameList.Count; j++)
                {
                    if (nodeupinfox.aryNameList[j].Sn ==
                        dgvResult.Rows[i].Cells[6].Value.ToString())
                    {
                        //计算升级了多长时间
                        TimeSpan tspan = DateTime.Now.Subtract(dTimeStart);
                        string stotalTime =
                            tspan.Hours.ToString() + ":" +
                            tspan.Minutes.ToString() + ":" +
                            tspan.Seconds.ToString();
                        memoEditAppend(istate[j].ToString(), 1);
                        this.Invoke(new MethodInvoker(delegate()
                            {   
                                dgvResult.Rows[i].Cells["upgrade_interval"].Value = stotalTime;
                                //检查升级结果
                                switch (istate[j])
                                {
                                    case 4:
                                        dgvResult.Rows[i].Cells["upgrade_info"].Value =
                                            Language.LanType.getText("msgUpSucc");
                                        break;
                                    case 1:
                                        dgvResult.Rows[i].Cells["upgrade_info"].Value =
                                            Language.LanType.getText("msgUpFail");
                                        break;
                                    case 2:
                                        dgvResult.Rows[i].Cells["upgrade_info"].Value =
                                            Language.LanType.getText("msgUpFailStopUp");
                                        break;
                                    case 3:
                                        dgvResult.Rows[i].Cells["upgrade_info"].Value =
                                            Language.LanType.getText("msgUpFailNoMatFile");
                                        break;
                                    case 0:
                                        dgvResult.Rows[i].Cells["upgrade_info"].Value =
                                            Language.LanType.getText("msgUpFailRevNewVers");
                                        break;
                                    default:
                                        break;
                                }
                            }));
                        break;
                    }
                }
                

            }//循环进度条

            // A raised serial speed is dropped back to 9600 once results are written. This also
            // clears bAdjustBaund through AdjustBaud.
            if (bAdjustBaund) AdjustBaud(snNumber, 9600);
        }


        /// <summary>
        /// 升级完成后在界面显示成功或者失败
        /// </summary>
        /// <param name="nodeupinfox">升级节点信息</param>
        /// <param name="sResult">表示成功或失败信息</param>
        /// <param name="safterUPver">获取文件并升级后的版本号</param>
        private void fillUPresult(nodeupinfo nodeupinfox, string sResult, string safterUPver)
        {
            // The failure text is routed to the state-array overload with the shared formupstate.
            // That way each device's own code decides its row, rather than one text for all.
            if (sResult == Language.LanType.getText("msgUpFail"))
            {
                memoEditAppend(Language.LanType.getText("msgUpAbnormalPro"), 2);
                fillUPresult(nodeupinfox, formupstate, safterUPver);
            }
            else
            {
                int snNumber=0;
                // Any other text, including the empty one used to reset rows at group start, goes
                // to every matching row. The row also gets the pre-upgrade version taken by
                // sGetVersionPre from the device's sVersion.
                for (int i = 0; i < dgvResult.RowCount; i++)
                {
                    int j=0;
                    //确定SN是匹配上的
                    foreach (Models.Device snx in nodeupinfox.aryNameList)
                    {
                        // The break stops at the first device of the group whose SN matches the
                        // row, so each row is written at most once per call.
                        if (snx.Sn == dgvResult.Rows[i].Cells[6].Value.ToString())
                        {
                            this.Invoke(new MethodInvoker(delegate()
                                {
                                    if (sResult != Language.LanType.getText("msgUpFail"))
                                    {
                                        dgvResult.Rows[i].Cells["upgrade_info"].Value = sResult;
                                        dgvResult.Rows[i].Cells["before_UPver"].Value =
                                            classAnaly.sGetVersionPre(snx.sVersion);
                                    }
                                    else
                                    {
                                        dgvResult.Rows[i].Cells["upgrade_info"].Value = sResult;
                                    }
                                }));
                            break;
                        }
                        j++;
                    }
                }


                // Only a non-empty result switches the grid to the result layout: column 5 shown,
                // and 4, 7 and 3 hidden. It then waits a second and drops a raised speed back to
                // 9600.
                if (sResult != "")
                {
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        dgvResult.Columns[5].Visible = true;
                        dgvResult.Columns[4].Visible = false;
                        dgvResult.Columns[7].Visible = false;
                        dgvResult.Columns[3].Visible = false;
                    }));
                    Thread.Sleep(1000);
                    if (bAdjustBaund) AdjustBaud(snNumber, 9600);
                }
            }
        }
        #endregion

        #region 调整波特率
        /// <summary>
        /// 调整波特率前为了方便
        /// </summary>
        private bool StartAdjustBaud(Models.Device devOneCom)
        {
            // Raises the serial speed for one device in a fixed order. It reads register 20003 and
            // checks element 3 of its bits and the isAllowAdjustBaud setting. It then sets the
            // device rate with BaundWoShou while the local port is still at the old rate, switches
            // the local port, sends 20 writes of 10 to register 21007, and writes 0x55 to 21017.
            int maddr = devOneCom.Addr;
            int AttInCom_BareUp = 21007;
            int PointFile_SetOk = 21017;
            int nTime = 20;
            // nToBaud is the same rate Iapshow later reports in the memo when bAdjustBaund is set.
            int nToBaud = objDevSearchList.objIapCfgInfo.iBaudRate;       //获取升级波特率

            //读设置位，要调整
            memoEditAppend(Language.LanType.getText("msgUpReadAttInDef"), 1);
            byte[] cResultData = new byte[256];
            // ReadVar with function 0x03 reads one register at 20003 into cResultData. Failing all
            // 10 of its tries returns false before any rate has changed.
            if (!ReadVar(0, maddr, 0x03, 20003, 1, cResultData))
            {
                memoEditAppend(Language.LanType.getText("msgUpReadAttInDefFail"), 1);
                return false;
            }

            // The register arrives high byte first. For example, bytes 0x12 and 0x34 give 0x1234 =
            // 4660.
            int setBits = cResultData[0] * 256 + cResultData[1];
            string[] sd = ClassINI.Int16ToBinary(setBits);

            memoEditAppend(sd[3], 1);
            int iSetBind = Convert.ToInt32(sd[3]);
            if (!objDevSearchList.objIapCfgInfo.isAllowAdjustBaud || iSetBind != 1)
            {
                memoEditAppend(Language.LanType.getText("msgUpAdjustCondWro"), 1);
                return false;
            }
            else
            {
                //手操器先调成9600
                if (bAdjustBaund)
                {
                    // A port still at a raised speed from an earlier group is first put back to
                    // 9600, so the negotiation below starts from the default rate.
                    AdjustBaud(0, 9600);
                }

                //不能一下子调到19200波特，需要重匹配
                memoEditAppend(Language.LanType.getText("msgUpAdjustingBaund"), 1);
                // BaundWoShou sends the new rate to the device over the current link. The local
                // port can therefore follow only afterwards, through AdjustBaud.
                if (!BaundWoShou(0, maddr, nToBaud))
                {
                    memoEditAppend(Language.LanType.getText("msgUpAdBaudWsFail"), 1);
                    return false;
                }
                AdjustBaud(0, nToBaud);             //手操器调为升级波特率

                //求取连续写入失败次数
                int iSearchFailTime = 0;

                //尝试遥控CPU进行20次波特率调整
                for (int c = 0; c < nTime; c++)
                {
                    //向COM1位置写入数据进行升级波特率，失败再写两次
                    if (!WriteVar(0, maddr, AttInCom_BareUp, 1, 10))
                    {
                        // Failures are counted over all 20 writes, not only consecutive ones. The
                        // third failure drops the local port to 9600 and tries to put the device
                        // back to 9600. It then returns false whether or not that recovery works.
                        iSearchFailTime++;
                        if (iSearchFailTime > 2)
                        {
                            AdjustBaud(0, 9600);

                            if (!BaundWoShou(0, maddr, 9600))
                            {
                                memoEditAppend(Language.LanType.getText("msgUpComFailWsFail"), 1);
                                return false;
                            }
                            else
                            {
                                memoEditAppend(Language.LanType.getText("msgUpComFailWsSucc"), 1);
                                return false;
                            }
                        }
                        continue;
                    }
                }//循环次数，因为波特率是20次存储一次

                // Reaching here means at most two writes failed. The closing 0x55 write to 21017
                // must also succeed for true to be returned.
                if (iSearchFailTime <= 2)
                {
                    //20次后向写COM0，发送0x55，让CPU确认波特率调整OK并存储进FLASH提示可进行升级
                    if (!WriteVar(0, maddr, PointFile_SetOk, 1, 0x55))
                    {
                        memoEditAppend(Language.LanType.getText("msgUpSendExitTeFail"), 1);
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 调整HMI的波特率，手操器的波特率
        /// </summary>
        /// <returns></returns>
        public bool AdjustBaud(int ichanneid, int iBaundRate)
        {
            try
            {
                // Reopens the local serial channel with the stored port settings at the new rate.
                // bAdjustBaund follows the rate: false for 9600 and true for any other value,
                // which tells the result writers whether to restore. An exception returns false
                // and leaves the flag unchanged.
                searchobj.baudRate = iBaundRate;
                chWork.closeChannel();
                chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits);
                chWork.openChannel();
                
                Console.WriteLine("当前波特率：" + searchobj.baudRate);
                if (iBaundRate == 9600)
                    bAdjustBaund = false;
                else bAdjustBaund = true;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 恢复默认波特波
        /// </summary>
        /// <returns></returns>
        public bool RecovertBaud()
        {
            try
            {
                memoEditAppend(Language.LanType.getText("msgUpResDefBaud"), 1);

                // Uses the address of the first device of the first group of the first node. An
                // empty list throws, which is logged, and false is returned.
                int maddr = listUpDev[0].nodeOther[0].aryNameList[0].Addr;
                // The device is told 9600 while the local port is still fast, then the local port
                // follows. A second BaundWoShou at 9600 confirms both ends agree before success is
                // reported.
                if (!BaundWoShou(0, maddr, 9600))
                {
                    memoEditAppend(Language.LanType.getText("msgUpBeforeReFail"), 1);
                    return false;
                }
                searchobj.baudRate = 9600;
                chWork.closeChannel();
                chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits);
                chWork.openChannel();
                Console .WriteLine("恢复默认波特率：" + searchobj.baudRate );
                bAdjustBaund = false;
                if (BaundWoShou(0, maddr, 9600))
                {
                    memoEditAppend(Language.LanType.getText("msgUpResDefBaudSucc"), 1);
                    return true;
                }
                else
                {
                    memoEditAppend(Language.LanType.getText("msgUpAfterReFail"), 1);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogOut.Error(ex.ToString());
                return false;
            }
        }

        #region 波特率搜索
        private bool BaundWoShou(int ichanneid, int idevAddr, int iBaundRate)
        {
            // Makes up to 8 attempts. Each writes the rate as two registers to 21003 and then
            // 21005, and succeeds only when both writes of the same attempt are accepted. A failed
            // first write skips the second and starts the next attempt.
            int MaxTime = 8;
            for (int i = 0; i < MaxTime; i++)
            {
                if (!WriteVar(ichanneid, idevAddr, 21003, 2, iBaundRate))
                {
                    continue;
                }
                if (WriteVar(ichanneid, idevAddr, 21005, 2, iBaundRate))
                {
                    return true;
                }
            }
            return false;
        }
        private bool WriteVar(int ichid, int idevAddr, int PointAddr, int len, int ivar)
        {
            // Builds a Modbus function-16 request: address, 16, start register high and low,
            // register count high and low, byte count, then data. len 1 sends ivar as one
            // big-endian word. len 2 sends the low word first, each word high byte first, so
            // 115200 (0x0001C200) becomes C2 00 00 01. Other lengths leave the data bytes zero.
            byte[] cSendData = new byte[7 + len * 2];
            String str = String.Empty;

            long num = PointAddr;
            cSendData[0] = Convert.ToByte(idevAddr);
            cSendData[1] = 16;                                       //16写
            cSendData[2] = (byte)(num / 256);     //0修改监控参数
            cSendData[3] = (byte)(num % 256);

            #region 写长度
            //写长度
            cSendData[4] = (byte)(len / 256);//0
            cSendData[5] = (byte)(len % 256);//1
            cSendData[6] = (byte)(len * 2);//2
            if (len == 1)
            {
                cSendData[7] = (byte)(ivar / 256);
                cSendData[8] = (byte)(ivar % 256);
            }
            else if (len == 2)
            {
                cSendData[7] = (byte)((ivar % 0x00010000) / 256);
                cSendData[8] = (byte)((ivar % 0x00010000) % 256);

                cSendData[9] = (byte)((ivar / 0x00010000) / 256);
                cSendData[10] = (byte)((ivar / 0x00010000) % 256);
            }

            #endregion

            // transData adds the TCP header or the CRC and replaces cSendData with the reply.
            int iResult = transData(ref cSendData);

            // Success needs a reply whose first two bytes echo the device address and function 16.
            // Every other outcome returns false.
            if (iResult == 0 && cSendData[0] == Convert.ToByte(idevAddr) && cSendData[1] == 16)
            {
                return true;
            }

            //如果是写报警记录被锁住信息改变时
            else if (cSendData[0] == 0x90)
                return false;

            //保存参数返回错误，CPU死锁
            else
                return false;
        }
        
        private bool ReadVar(int ichid, int addr, int iCommond, int beginaddr, int len, byte[] data)
        {
            // Tries up to 10 times with a fresh request each time, because transData overwrites
            // the buffer with the reply. The reply must echo the function code and carry a byte
            // count of twice the low byte of len. Then len*2 bytes from offset 3 are copied into
            // data, which must be large enough. For example, reading 1 register expects a byte
            // count of 2.
            byte[] cSendData = new byte[6];
            for (int c = 0; c < 10; c++)
            {
                cSendData = new byte[6];
                cSendData[0] = (byte)addr;
                cSendData[1] = (byte)iCommond;
                cSendData[2] = (byte)(beginaddr / 256);
                cSendData[3] = (byte)(beginaddr % 256);
                cSendData[4] = (byte)(len / 256);
                cSendData[5] = (byte)(len % 256);

                int bytelen = cSendData[5] * 2;
                int iResult = transData(ref cSendData);
                if (iResult == 0 && cSendData[1] == iCommond && bytelen == cSendData[2])
                {
                    Array.Copy(cSendData, 3, data, 0, len * 2);
                    return true;
                }
               
            }
            return false;
        }

        #endregion
        #endregion

        #region 通讯适配
        /// <summary>
        /// 串口长连接(传输数据)
        /// </summary>
        /// <param name="sendbytes">发送的数组</param>
        /// <returns>倒数据数组</returns>
        public byte[] SendBytes_longConnect_COM1(byte[] sendbytes, string ip = "")
        {
            byte[] recbytes = null;
            try
            {
                #region Com通讯

                // Creates a serial adapter on chWork when there is none, and opens it with the
                // searchobj settings when it has no port yet. If the port is not open, nothing is
                // sent and null is returned.
                if (chWork == null)
                {
                    chWork = new ChannelAdapter(ChannelAdapter.ChannelMode.SerialPort);
                }

                if (chWork.m_ComPropties.SerialPort == null)
                {
                    chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits);
                    chWork.openChannel();
                }

                if (chWork.m_ComPropties.SerialPort.IsOpen)
                {
                    chWork.writeData(sendbytes);
                    Thread.Sleep(50);

                    // Polls up to retrytimes + 10 times. For reads, 0x03 or 0x04, it waits until
                    // the buffer holds quantity*2 + 5 bytes: address, function, byte count, data
                    // and a 2-byte CRC. Reading 1 register therefore waits for 7 bytes. For
                    // writes, 0x10, any byte is enough. A failed readData waits 1 s before the
                    // next poll.
                    for (int i = 0; i < searchobj.retrytimes + 10; i++)
                    {
                        if (!chWork.isReady())
                        {
                            Thread.Sleep(10);
                            continue;
                        }

                        // sendbytes[1] is the function code and sendbytes[5] the low byte of the
                        // requested register count.
                        if (sendbytes[1] == 0x03 || sendbytes[1] == 0x04)
                        {
                            int bytelen = chWork.bytesToRead();
                            if (bytelen < sendbytes[5] * 2 + 5)
                            {
                                Thread.Sleep(100);
                                continue;
                            }
                        }
                        if (sendbytes[1] == 0x10)
                        {
                            int bytelen = chWork.bytesToRead();
                            if (bytelen < 1)
                            {
                                Thread.Sleep(50);
                                continue;
                            }
                        }

                        if (!chWork.readData(ref recbytes))
                        {
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            break;
                        }
                    }

                }
                #endregion
            }
            catch (System.Exception)
            {
                // On any exception the channel is closed and reopened. Whatever reply was read so
                // far, often null, is returned.
                chWork.closeChannel();
                chWork.openChannel();
            }
            return recbytes;
        }
        public byte[] SendBytes_longConnect_NET1(byte[] sendbytes, string ip = "")
        {
            byte[] recbytes = null;
            try
            {
                #region NET通讯
                // Creates a TCP adapter on chWork when there is none. It connects to ip on port
                // 502, the Modbus/TCP port, when no socket exists yet.
                if (chWork == null)
                {
                    chWork = new ChannelAdapter(ChannelAdapter.ChannelMode.TcpClient);
                }

                if (chWork.m_NetProperties.socWork == null)
                {
                    chWork.initNetProperties(ip, true, 502);
                    chWork.openChannel();
                }

                //连接CPU尝试searchobj.retrytimes次
                for (int i = 0; i < searchobj.retrytimes; i++)
                {
                    // Each attempt sends the frame, waits 200 ms and polls up to retrytimes + 3
                    // times. With no reply it waits 7 s and sends again, for at most retrytimes
                    // attempts.
                    chWork.writeData(sendbytes);
                    Thread.Sleep(200);

                    int Ichecktimes = 0;

                    while (Ichecktimes < searchobj.retrytimes + 3)
                    {
                        int bytelen = chWork.bytesToRead();
                        if (bytelen < 1)
                        {
                            Thread.Sleep(10);
                        }
                        else
                        {
                            Application.DoEvents();

                            //修改为主机模式使用ReceiveData
                            if (!chWork.readData(ref recbytes))
                            {
                                System.Threading.Thread.Sleep(50);
                            }
                            else
                            {
                                break;
                            }
                        }
                        Ichecktimes++;
                    }

                    if (recbytes != null)
                        break;

                    recbytes = null;
                    Thread.Sleep(7000);
                    Console.WriteLine("7000---------------------------------------------------------------" + i);
                }
                #endregion
            }
            catch (System.Exception ex)
            {

                chWork.closeChannel();
                chWork.openChannel();
                Console.WriteLine("SendBytes_longConnect_NET1" +ex.ToString());
            }
            // The first 6 bytes of the reply, the transaction, protocol and length fields, are
            // stripped. The caller then sees unit address, function code and data at the same
            // offsets as in a serial reply. Replies of 6 bytes or fewer are returned unchanged.
            if (recbytes != null && recbytes.Length > 6)
            {
                byte[] pdu = new byte[recbytes.Length - 6];
                Array.Copy(recbytes, 6, pdu, 0, pdu.Length);
                return pdu;
            }
            else
                return recbytes;
        }

        #endregion

        #region 封装报文接口
        /// <summary>
        /// 数据通讯传输
        /// </summary>
        /// <param name="rbuf"></param>
        /// <returns></returns>
        public int transData(ref byte[] rbuf)
        {
            try
            {
                // channeltype 0 uses TCP and any other value uses serial. Either way, on success
                // rbuf is replaced by the reply and 0 is returned. -1 means no reply or a one-byte
                // reply, and -20 means an exception.
                if (iConfig.Language.LanType.channeltype == 0)
                {
                    // Prepends a 6-byte header with transaction and protocol IDs of 0. The length
                    // field holds rbuf.Length, the unit address plus PDU, in its low byte, so the
                    // cast limits a frame to 255 bytes.
                    byte[] sendbytes = new byte[rbuf.Length + 6];
                    sendbytes[0] = 0x00;
                    sendbytes[1] = 0x00;
                    sendbytes[2] = 0x00;
                    sendbytes[3] = 0x00;
                    sendbytes[4] = 0x00;

                    sendbytes[5] = (byte)rbuf.Length;
                    Array.Copy(rbuf, 0, sendbytes, 6, rbuf.Length);

                    // oneCurrentIp chooses which device the TCP exchange reaches.
                    byte[] recbytes = SendBytes_longConnect_NET1(sendbytes, oneCurrentIp);
                    if (recbytes != null && recbytes.Length > 1)
                    {
                        rbuf = new byte[recbytes.Length];
                        rbuf = recbytes;
                    }
                    //当recbytes为空时，重新进行初始化，可以防止再次升级时被卡死
                    else if (recbytes == null)
                    {
                        chWork.closeChannel();
                        // With chWork set to null, the next SendBytes call builds a new adapter
                        // and connects again.
                        chWork = null;
                    }
                    return recbytes != null && recbytes.Length > 1 ? 0 : -1;
                }
                else
                {
                    // Appends the CRC16 low byte first, the byte order Modbus RTU uses. A serial
                    // reply keeps its own CRC bytes at the end of rbuf.
                    byte[] sendbytes = new byte[rbuf.Length + 2];
                    int iUshort = (int)proMgr.CRC16(rbuf);
                    Array.Copy(rbuf, 0, sendbytes, 0, rbuf.Length);
                    sendbytes[sendbytes.Length - 2] = (byte)(iUshort & 0xff);
                    sendbytes[sendbytes.Length - 1] = Convert.ToByte((iUshort / 256) & 0xff);

                    byte[] recbytes = SendBytes_longConnect_COM1(sendbytes);
                    if (recbytes != null && recbytes.Length > 1)
                    {
                        rbuf = new byte[recbytes.Length];
                        rbuf = recbytes;
                    }
                    return recbytes != null && recbytes.Length > 1 ? 0 : -1;
                }

            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LogOut.Error(ex.ToString());
                return -20;
            }
        }
        public int OnlySendData(byte[] rbuf)
        {
            try
            {
                // Sends a CRC-framed request on the serial channel without waiting for a reply.
                // The channel is set up and opened with the current searchobj settings on every
                // call. 0 is returned even when setup or opening fails; only an exception returns
                // -11.
                byte[] sendbytes = new byte[rbuf.Length + 2];
                int iUshort = (int)proMgr.CRC16(rbuf);
                Array.Copy(rbuf, 0, sendbytes, 0, rbuf.Length);
                sendbytes[sendbytes.Length - 2] = (byte)(iUshort & 0xff);
                sendbytes[sendbytes.Length - 1] = Convert.ToByte((iUshort / 256) & 0xff);

                if (chWork == null)
                {
                    chWork = new ChannelAdapter(ChannelAdapter.ChannelMode.SerialPort);
                }

                if (chWork.initComProperties(searchobj.comPort, searchobj.baudRate, searchobj.parity, searchobj.dataBits, searchobj.stopBits))
                {
                    if (chWork.openChannel())
                    {
                        chWork.writeData(sendbytes);
                    }
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LogOut.Error(ex.ToString());
                return -11;
            }
        }
        #endregion
    }

}
