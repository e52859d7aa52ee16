/*
 * Probes one IP address over Modbus TCP for a responding device and merges what it finds into the
 * main form's table, the shared device store and the type tree. Constructing with isOverSearch
 * false queues the probe on the thread pool; oneIpSearchProcess logs any exception and then sets
 * isOverSearch to true, so callers can poll that flag. secondNetSearch sends one request per unit
 * address and hands the buffered reply to getSecondFromChannel_NET, which passes each matching
 * frame to parseSecondData_NET. The address range, cancel flag and success counters are shared
 * through gvs.mainfrm and its searchobj.
 */
using iConfig.Channel;
using iConfig.Common;
using iConfig.Language;
using iConfig.LOG;
using iConfig.Models;
using iConfig.Protocol;
using System;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace iConfig.Controls
{
    public class oneIpSearchCls
    {
        public string ip = "";
        /// <summary>
        /// Becomes true when the queued probe ends, even after an exception; passing true to the
        /// constructor starts no background run.
        /// </summary>
        public bool isOverSearch = false;

        /// <summary>
        /// Created as a TCP client on the first secondNetSearch call and reused by later calls on
        /// this instance.
        /// </summary>
        ChannelAdapter chWork = null;
        public oneIpSearchCls(string ipAddr, bool isOverSearch = false)
        {
            this.ip = ipAddr;
            this.isOverSearch = isOverSearch;
            if (!isOverSearch)//手动扫描的文本框有值，就也异步开扫描
            {
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(oneIpSearchProcess));
            }
        }
        private void oneIpSearchProcess(object state)
        {
            try
            {
                secondNetSearch();
            }
            catch (Exception innerEx)
            {
                Console.WriteLine("ProcessName:{0}", innerEx.ToString());
                LogOut.Error(innerEx.ToString());
            }
            finally
            {
                isOverSearch = true;
            }
        }

        public void secondNetSearch()
        {
            if (chWork == null)
            {
                chWork = new iConfig.Channel.ChannelAdapter(iConfig.Channel.ChannelAdapter.ChannelMode.TcpClient);
            }

            // Port 502 is the standard Modbus TCP port; if setup or opening fails, nothing is
            // sent, and closeChannel runs only on the path where the channel was opened.
            if (chWork.initNetProperties(ip, true, 502))
            {

                if (chWork.openChannel() == true)
                {

                    // Both ends are inclusive, e.g. begin 1 and end 3 tries units 1, 2 and 3, with
                    // about 1.05 s of waits per unit.
                    for (int devaddr = gvs.mainfrm.searchobj.beginaddr; devaddr <= gvs.mainfrm.searchobj.endaddr; devaddr++)
                    {
                        // The scan continues only while CancelManualSearch is true; setting it
                        // false stops before the next request.
                        if (gvs.mainfrm.CancelManualSearch == false)
                            break;
                        byte[] bytes = ModbusAutoSearch.searchDevFromAddr(ModbusAutoSearch.ProtocolMode.ModbusTcp, devaddr);
                        chWork.writeData(bytes);

                        Console.WriteLine("net Thread 手动搜索报文：" + BitConverter.ToString(bytes).Replace('-', ' '));
                        Thread.Sleep(50);

                        int returnlenth = 0;
                        getSecondFromChannel_NET(devaddr, chWork, ref returnlenth);

                        // Any bytes read end the scan, even if none of them matched a device
                        // frame.
                        if (returnlenth > 0)
                        {
                            break;


                        }
                        Thread.Sleep(1000);

                        // successCount is raised by parseSecondData_NET; the scan stops once it
                        // reaches the expected device count.
                        if (gvs.mainfrm.searchobj.successCount == gvs.mainfrm.searchobj.currSearchCount)
                        {
                            break;
                        }

                    }
                    isOverSearch = true;
                    chWork.closeChannel();

                }

            }


        }

        /// <summary>
        /// Reports the number of bytes read through returnLength, which is set to 0 when the
        /// channel is not ready or has nothing buffered, and is left as the caller set it when
        /// readData fails.
        /// </summary>
        public void getSecondFromChannel_NET(int iaddr, ChannelAdapter chWork, ref int returnLength)
        {
            if (chWork.isReady() == false)
            {
                returnLength = 0;
                return;
            }
            int countbuff = chWork.bytesToRead();
            if (countbuff < 1)
            {
                returnLength = 0;
                return;
            }
            Application.DoEvents();
            Console.WriteLine(countbuff);
            byte[] buff = null;
            if (chWork.readData(ref buff) == false)
                return;


            returnLength = buff.Length;
            // Tries every start offset for a 31-byte frame whose second byte is 0x04, the Modbus
            // read-input-registers function code.
            for (int nStart = 0; nStart <= buff.Length - 1; nStart++)
            {
                byte[] mydata = new byte[0];
                if (gvs.mainfrm.getSubBytesNET(buff, nStart, 31, ref mydata))
                {
                    if (mydata[1] == 0x04)
                    {
                        parseSecondData_NET(mydata, iaddr);
                        // With the loop's own increment, scanning resumes 32 bytes on: a match at
                        // offset 0 is next checked from offset 32.
                        nStart += 31;

                    }
                }
            }
        }
        private void parseSecondData_NET(byte[] bytDevDataA, int addr)
        {
            if (bytDevDataA.Length < 25)
            {
                return;
            }
            byte[] bytesn;
            bytesn = new byte[20];
            int codeid = bytDevDataA[0];   // the unit the reply answers: a reply later than 50 ms is read after the next address is asked
            // Device type is big-endian in bytes 23 and 24, e.g. 0x00 0x05 gives 5; bytes 3 to 22
            // hold the 20-byte serial number.
            int idevtype = bytDevDataA[24] + bytDevDataA[23] * 256;
            for (int i = 0; i <= 19; i++)
            {
                bytesn[i] = bytDevDataA[i + 3];
            }
            string sSnHex = ModbusAutoSearch.bytesToSn(bytesn);
            string strsn = Encoding.UTF8.GetString(bytesn).Replace('\0', ' ').Trim();
            Console.WriteLine("channel:" + (gvs.mainfrm.searchobj.comPort) + "  addr:" + codeid + "  sn:" + strsn);
            Console.WriteLine("######sSnHex:" + sSnHex);
            gvs.mainfrm.searchobj.successCount++;

            Device dev = new Device();
            dev.Channelname = LanType.getText("column_text_net");
            dev.Ipaddr = ip;
            dev.Sn = strsn;
            dev.Addr = codeid;
            dev.Devtype = Convert.ToString(searchObj.DeviceType[idevtype]);


            #region 添加store
            // A serial already seen keeps its row and stored Device: columns 2 to 6 of the row are
            // rewritten, and the Device found by the id in column 1 gets the new fields, so its
            // Did is kept.
            if (searchObj.SearchDevHash.Contains(strsn))
            {
                int row = gvs.mainfrm.findTableIndex(strsn);
                Device devinfo = devCommon.getDeviceFrmComm(Convert.ToInt32(gvs.mainfrm.table.Rows[row][1]));

                gvs.mainfrm.table.Rows[row][2] = LanType.getText("column_text_net");
                gvs.mainfrm.table.Rows[row][3] = strsn;
                gvs.mainfrm.table.Rows[row][4] = codeid;
                gvs.mainfrm.table.Rows[row][5] = ip;
                gvs.mainfrm.table.Rows[row][6] = Convert.ToString(searchObj.DeviceType[idevtype]);

                devinfo.Sn = dev.Sn;
                devinfo.Addr = dev.Addr;
                devinfo.Devtype = dev.Devtype;
                devinfo.Channelname = dev.Channelname;
                devinfo.Ipaddr = dev.Ipaddr;

                dev = devinfo;
                searchObj.SearchDevHash[dev.Sn] = dev;
            }
            else
            {
                //此更改是为了添加新设备时序号可以自动增加
                dev.Did = devCommon.freeDid();

                gvs.mainfrm.addNewComRow(dev);
                devCommon.addDeviceToCommon(dev);
                searchObj.SearchDevHash.Add(dev.Sn, dev);
            }
            #endregion

            if (gvs.mainfrm.isHaveType(dev.Devtype))//11.一级分类(例如smu)是否已经存在
            {
                TreeTypeObj oldTypeInfo = devCommon.getTreeHash(dev.Devtype);
                oldTypeInfo.channelViewName = dev.Channelname;
                if (oldTypeInfo.devicesHash.Contains(dev.Did))//12.Device是否已经加入到所属分类下的树
                {
                    oldTypeInfo.devicesHash[dev.Did] = dev;//13.如存在则替换掉原来的 
                }
                else
                {
                    oldTypeInfo.addDeviceToTree(dev);//13.如没存在则直接插入到分类树中
                }

            }
            else
            {
                TreeTypeObj newTypeObj = new TreeTypeObj(); //14.不存在，则新建分类Obj
                newTypeObj.typeViewName = dev.Devtype;
                newTypeObj.channelViewName = dev.Channelname;
                newTypeObj.addDeviceToTree(dev);
                devCommon.addTreeHash(newTypeObj);  //15.并且将此分类obj添加到树中
            }

        }


    }
}
