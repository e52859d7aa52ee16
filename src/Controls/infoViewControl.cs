/*
 * Polls one device over Modbus on a background thread and turns its register replies into display
 * values. The constructor picks one of two polling passes. Each pass builds a read request per
 * register block, sends it through the main form's ReadBytes with the device's Ipaddr, and hands
 * any reply to a matching parser. Each parser checks the CRC and length, decodes big-endian
 * registers into device.devpoint.HsInfoView, and copies values into the main form's info or debug
 * table only while that tab is selected. A pass stops once timerReadView is disabled, and resets
 * timerReadFlag after a full pass or in its outer exception handler.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using iConfig.Protocol;
using iConfig.Common;
using iConfig.Models;
using iConfig.Language;
using System.Threading;

using System.Data;

namespace iConfig.Controls
{
    /// <summary>
    /// Holds one device and its Modbus address for a single polling pass. Each instance starts its
    /// own worker thread in the constructor, so creating one is what triggers a read of the device.
    /// </summary>
    public class infoViewControl
    {
        /// <summary>
        /// Target of the poll. Its Ipaddr goes with every request, and its devpoint.HsInfoView
        /// receives every decoded value, keyed by register number or, for the clock, by the string
        /// devTime.
        /// </summary>
        Models.Device device;
        /// <summary>
        /// Worker thread running the chosen pass. It is public, so code outside this class can
        /// reach the running thread.
        /// </summary>
        public System.Threading.Thread threadInfoView;
        /// <summary>
        /// Device address put into every request. The request builders take a byte, so the int is
        /// cast at each call and values above 255 wrap; for example, 257 is sent as 1.
        /// </summary>
        int modbusaddr = 0;
        /// <summary>
        /// Stores the address and the device before creating the thread, because both passes read
        /// these fields as soon as they start. When isnew is true, LoadinfoView_new runs and fills
        /// newInfo_tabledgv and newDebug_tabledgv. Otherwise LoadinfoView runs and fills
        /// Info_tabledgv and Debug_tabledgv.
        /// </summary>
        public infoViewControl(string type, int addr, Models.Device mdev, bool isnew)
        {
            modbusaddr = addr;
            device = mdev;
            if (isnew)
            {
                // The thread is started inside the constructor, so the pass may already be sending
                // requests before the caller has stored the new object; the constructor does not
                // wait for it.
                threadInfoView = new Thread(LoadinfoView_new);
                threadInfoView.Start();
            }
            else
            {
                threadInfoView = new Thread(LoadinfoView);
                threadInfoView.Start();
            }
        }

        #region 03_04--三代的读取函数

        /// <summary>
        /// cmd is the Modbus function code (0x03 or 0x04 at the call sites), rg is the register
        /// number as used in the parsers, and num is the register count. LanType.channeltype picks
        /// the frame builder: types 1 and 2 use getCmdReadData2 and type 0 uses
        /// getCmdReadData2_net.
        /// </summary>
        private byte[] Read_03_04(byte cmd, byte addr,long rg, int num)
        {
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    // The start offset sent is rg-1, so a read of register 5113 is requested from
                    // offset 5112. num is cast to byte, so a count above 255 would wrap; for
                    // example, 300 becomes 44.
                    return Protocol.proMgr.getCmdReadData2(addr, cmd, rg-1, 0, (byte)num);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, cmd, rg - 1, 0, (byte)num);
                // Any other channel type yields an empty request array, which is still logged and
                // handed to ReadBytes by the caller.
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// Decodes the 35-register block 5113–5147 read by LoadinfoView_new. The parsers take
        /// register data from byte 3 on, after address, function code and byte count, so register k
        /// sits at bytes 3+2(k−5113) and the next one, high byte first. Only 5113–5118, 5128, 5146
        /// and 5147 are stored.
        /// </summary>
        private void parseData_5113_5147(byte[] parabyte)
        {
            //0x205=5113电池电压
            //0x230=5128;电池温度
            //0x241=5146;电池电阻系数00
            //0x242=5147;电池温度补偿
            if (proMgr.CRC16(parabyte) == 0)
            {
                // The reply is used only if proMgr.CRC16 over the whole frame, CRC bytes included,
                // gives 0. Otherwise nothing changes and the previous values stay in HsInfoView. A
                // full 35-register reply is 3+70+2 = 75 bytes.
                if (parabyte.Length < 11) return;

                // 5113 and 5114 are stored as raw unsigned counts in the range 0–65535, with no
                // scaling.
                device.devpoint.HsInfoView[5113] = Convert.ToInt32(parabyte[3] * 256 + parabyte[4]);
                device.devpoint.HsInfoView[5114] = Convert.ToInt32(parabyte[5] * 256 + parabyte[6]);
                // 5115–5118 are unsigned tenths: bytes 0x01 0xF4 give 500, stored as 50.0.
                device.devpoint.HsInfoView[5115] = (parabyte[7] * 256 + parabyte[8]) * 0.1;
                device.devpoint.HsInfoView[5116] = (parabyte[9] * 256 + parabyte[10]) * 0.1;
                device.devpoint.HsInfoView[5117] = (parabyte[11] * 256 + parabyte[12]) * 0.1;
                device.devpoint.HsInfoView[5118] = (parabyte[13] * 256 + parabyte[14]) * 0.1;
                // 5128 is taken from bytes 33–34 because (5128−5113)×2+3 = 33. The registers
                // between 5119 and 5127 are skipped.
                device.devpoint.HsInfoView[5128] = (parabyte[33] * 256 + parabyte[34]) * 0.1;
                // Sign-extends a 16-bit register into an int. The buffer starts as all 0xFF, the
                // two low bytes receive the register low byte first, and the upper two bytes are
                // cleared only when the value is below 32768.
                byte[] i32b = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };
                i32b[0] = (parabyte[70]);
                i32b[1] = (parabyte[69]);
                // Example: bytes 0xFF 0x38 give 65336, which is at least 32768, so the buffer
                // stays 38 FF FF FF. That reads as −200 and is stored as −20.0; bytes 0x00 0xC8
                // instead give 200 and 20.0.
                if (parabyte[69] * 256 + parabyte[70] < 32768)
                {
                    i32b[2] = 0x00;
                    i32b[3] = 0x00;
                }
                // BitConverter.ToInt32 follows the machine byte order. On a little-endian machine
                // i32b[0] is the lowest byte, which is why the register's low byte is placed
                // first.
                int idata = BitConverter.ToInt32(i32b, 0);
                device.devpoint.HsInfoView[5146] = idata * 0.1;
                // 5147 is unsigned tenths from bytes 71–72, the last register of the 35-register
                // block.
                device.devpoint.HsInfoView[5147] = (parabyte[71] * 256 + parabyte[72]) * 0.1;
                // HsInfoView is always updated, but grid cells are written only while the selected
                // tab's name contains tpRunInfo. A value read while another tab is open reaches
                // the grid only on a later pass made with this tab open.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
                {
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[10][2] = device.devpoint.HsInfoView[5113];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[7][6] = device.devpoint.HsInfoView[5114];
                    // A raw 0xFFFF gives 65535 × 0.1 = 6553.5, which is shown as N/A instead of a
                    // number. The comparison is exact, so only that value is replaced.
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[19][2] = device.devpoint.HsInfoView[5115].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5115];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[20][2] = device.devpoint.HsInfoView[5116].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5116];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[21][2] = device.devpoint.HsInfoView[5117].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5117];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[22][2] = device.devpoint.HsInfoView[5118].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5118];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[8][6] = device.devpoint.HsInfoView[5128];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[9][6] = device.devpoint.HsInfoView[5146];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[10][6] = device.devpoint.HsInfoView[5147];
                }
                
            }

        }

        //设备型号，负荷电流，负荷有功，负荷无功，负荷
        private void parseData_7013_new(byte[] parabyte)
        {

            //0x1B9D=7013   功率因数
            //0x1B9E=7014   负荷频率
            //0x1B9F=7015   负荷A相-电流
            //0x1BA0=7016   负荷A相-电压
            //0x1BA1=7017   负荷A-相-有功
            //0x1BA2=7018   负荷A相-无功
            //0x1BA3=7019   负荷A相-PF
            //0x1BA4=7020   负荷B相-电流
            //0x1BA5=7021   负荷B相-电压
            //0x1BA6=7022   负荷B相-有功
            //0x1BA7=7023   负荷B相-无功
            //0x1BA8=7024   负荷B相-PF
            //0x1BA9=7025   负荷C相-电流
            //0x1BAA=7026   负荷C相-电压
            //0x1BAB=7027   负荷C相-有功
            //0x1BAC=7028   负荷C相-无功
            //0x1BAD=7029   负荷0相-PF
            //0x1BAE=7030   负荷-有功
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Decodes registers 7013–7030: 18 unsigned values, each scaled by 0.01, with
                // register k at bytes 3+2(k−7013). For example, 0x1388 = 5000 becomes 50.0. A full
                // reply is 3+36+2 = 41 bytes.
                if (parabyte.Length < 23) return;
                
                device.devpoint.HsInfoView[7013] = Convert.ToInt32(parabyte[3] * 256 + parabyte[4])*0.01;

                device.devpoint.HsInfoView[7014] = Convert.ToInt32(parabyte[5] * 256 + parabyte[6]) * 0.01;
                device.devpoint.HsInfoView[7015] = Convert.ToInt32(parabyte[7] * 256 + parabyte[8]) * 0.01;
                device.devpoint.HsInfoView[7016] = Convert.ToInt32(parabyte[9] * 256 + parabyte[10]) * 0.01;
                device.devpoint.HsInfoView[7017] = Convert.ToInt32(parabyte[11] * 256 + parabyte[12]) * 0.01;
                device.devpoint.HsInfoView[7018] = Convert.ToInt32(parabyte[13] * 256 + parabyte[14]) * 0.01;
                device.devpoint.HsInfoView[7019] = Convert.ToInt32(parabyte[15] * 256 + parabyte[16]) * 0.01;
                device.devpoint.HsInfoView[7020] = Convert.ToInt32(parabyte[17] * 256 + parabyte[18]) * 0.01;
                device.devpoint.HsInfoView[7021] = Convert.ToInt32(parabyte[19] * 256 + parabyte[20]) * 0.01;
                device.devpoint.HsInfoView[7022] = Convert.ToInt32(parabyte[21] * 256 + parabyte[22]) * 0.01;
                device.devpoint.HsInfoView[7023] = Convert.ToInt32(parabyte[23] * 256 + parabyte[24]) * 0.01;
                device.devpoint.HsInfoView[7024] = Convert.ToInt32(parabyte[25] * 256 + parabyte[26]) * 0.01;
                device.devpoint.HsInfoView[7025] = Convert.ToInt32(parabyte[27] * 256 + parabyte[28]) * 0.01;
                device.devpoint.HsInfoView[7026] = Convert.ToInt32(parabyte[29] * 256 + parabyte[30]) * 0.01;
                device.devpoint.HsInfoView[7027] = Convert.ToInt32(parabyte[31] * 256 + parabyte[32]) * 0.01;
                device.devpoint.HsInfoView[7028] = Convert.ToInt32(parabyte[33] * 256 + parabyte[34]) * 0.01;
                device.devpoint.HsInfoView[7029] = Convert.ToInt32(parabyte[35] * 256 + parabyte[36]) * 0.01;
                device.devpoint.HsInfoView[7030] = Convert.ToInt32(parabyte[37] * 256 + parabyte[38]) * 0.01;
               // Cells go to column 6, rows 11–28, one row per register in order, and only while
               // the tpRunInfo tab is selected.
               if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
               {
                    // N/A is chosen by comparing the value's ToString text with 655.35, the result
                    // of a raw 0xFFFF scaled by 0.01. The test is on the formatted text, not on
                    // the number.
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[11][6] = device.devpoint.HsInfoView[7013].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7013];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[12][6] = device.devpoint.HsInfoView[7014].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7014];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[13][6] = device.devpoint.HsInfoView[7015].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7015];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[14][6] = device.devpoint.HsInfoView[7016].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7016];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[15][6] = device.devpoint.HsInfoView[7017].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7017];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[16][6] = device.devpoint.HsInfoView[7018].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7018];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[17][6] = device.devpoint.HsInfoView[7019].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7019];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[18][6] = device.devpoint.HsInfoView[7020].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7020];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[19][6] = device.devpoint.HsInfoView[7021].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7021];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[20][6] = device.devpoint.HsInfoView[7022].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7022];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[21][6] = device.devpoint.HsInfoView[7023].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7023];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[22][6] = device.devpoint.HsInfoView[7024].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7024];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[23][6] = device.devpoint.HsInfoView[7025].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7025];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[24][6] = device.devpoint.HsInfoView[7026].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7026];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[25][6] = device.devpoint.HsInfoView[7027].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7027];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[26][6] = device.devpoint.HsInfoView[7028].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7028];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[27][6] = device.devpoint.HsInfoView[7029].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7029];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[28][6] = device.devpoint.HsInfoView[7030].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7030];
                }
            }
        }
        #endregion 03_04--三代的读取函数

        #region ccgt--共用读取函数
        ///空间的多页面的 使用线程读取数据
        private void LoadinfoView_new()
        {
            // Pass for the new tables. Blocks are read in a fixed order: 4990, 5071, 5113, 7013,
            // the clock, 32200, 32263 (debug tab only) and 30020. Each block follows the same
            // steps: build the request, log it, check the timer, send, then parse. An exception
            // outside the clock block ends the pass in the outer handler.
            try
            {
                #region 读取基本信息--五代
                Console.WriteLine("动态刷新数据4990：");
                // Function 0x04 with 60 registers from 4990 covers 4990–5049, matching the 5049
                // read at bytes 121–122 in parseData_4990_5045_5049_new.
                byte[] b4990 = Read_03_04(0x04, (byte)modbusaddr, 4990, 60);
                Console.WriteLine(BitConverter.ToString(b4990).Replace('-', ' '));
                // The timer is checked after the request is built but before it is sent. Once
                // timerReadView is disabled, the pass returns here and no later block is
                // requested.
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                // ReadBytes sends the frame to the device's Ipaddr and returns the reply. A null
                // reply skips parsing, leaving the previous values in HsInfoView and in the table.
                byte[] result4990 = gvs.mainfrm.ReadBytes(b4990, device.Ipaddr);//读取数据
                if (result4990 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result4990).Replace('-', ' '));
                    parseData_4990_5045_5049_new(result4990);
                }

                Console.WriteLine("动态刷新数据5071：");
                // A single register, 5071, is read with function 0x04 and decoded inline rather
                // than by a parser method.
                byte[] b5071 = Read_03_04(0x04, (byte)modbusaddr, 5071, 1);
                Console.WriteLine(BitConverter.ToString(b5071).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result5071 = gvs.mainfrm.ReadBytes(b5071, device.Ipaddr);
                // The reply must pass the CRC check, hold at least 5 bytes (address, function,
                // count and two data bytes) and echo function 0x04. A Modbus exception reply
                // carries the function with its high bit set, for example 0x84, and fails this
                // test.
                if (result5071 != null && proMgr.CRC16(result5071) == 0 && result5071.Length >= 5 && result5071[1] == 0x04)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result5071).Replace('-', ' '));
                    device.devpoint.HsInfoView[5071] = Convert.ToInt32(result5071[3] * 256 + result5071[4]);
                    // Written to row 6, column 6 of newInfo_tabledgv without the tab check the
                    // parsers use, so this cell is refreshed whichever tab is open.
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[6][6] = device.devpoint.HsInfoView[5071];
                }

                

                #endregion 读取基本信息--五代

                #region 读取电气信息

                Console.WriteLine("动态刷新数据5113：");
                // 35 registers from 5113 cover 5113–5147, the span that parseData_5113_5147
                // indexes.
                byte[] b5113 = Read_03_04(0x04, (byte)modbusaddr, 5113, 35);
                Console.WriteLine(BitConverter.ToString(b5113).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result5113 = gvs.mainfrm.ReadBytes(b5113, device.Ipaddr);//读取数据
                if (result5113 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result5113).Replace('-', ' '));
                    parseData_5113_5147(result5113);
                }

                Console.WriteLine("动态刷新数据7013：");
                // Uses Read_7013 rather than Read_03_04. It builds the same kind of request:
                // function 4, 18 registers from offset 7012.
                byte[] b7013 =  Read_7013((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b7013).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result7013 = gvs.mainfrm.ReadBytes(b7013, device.Ipaddr);//读取数据
                if (result7013 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result7013).Replace('-', ' '));
                    parseData_7013_new(result7013);
                }
                #endregion 读取电池信息

                #region 读取时钟信息
                // The clock read has its own handler, so a failure here is logged and the pass
                // continues with the 32200 block. Two known ways to land here are a null reply
                // passed to BitConverter.ToString and a DateTime built from out-of-range fields in
                // parseData_dtime_5000.
                try
                {
                    Console.WriteLine("动态刷新数据5000：");
                    // Read with function 3, six registers from 5000. The result is stored under
                    // devTime, so it does not overwrite the device type that the 4990 block keeps
                    // under key 5000.
                    byte[] b5000 =  Read_dtime_5000((byte)modbusaddr);//新函数
                    Console.WriteLine(BitConverter.ToString(b5000).Replace('-', ' '));
                    if (gvs.mainfrm.timerReadView.Enabled == false) return;
                    byte[] result5000 = gvs.mainfrm.ReadBytes(b5000, device.Ipaddr);
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result5000).Replace('-', ' '));
                    parseData_dtime_5000(result5000);
                }
                catch (Exception ex)
                {
                    LOG.LogOut.Error(ex.ToString());

                }
                #endregion 读取时钟信息

                #region 光伏-可编程
                Console.WriteLine("动态刷新数据32200：");
                // Holding registers (function 0x03), 44 of them: 32200–32243, the span
                // parseData_32200_0x3 decodes. A full reply is 3+88+2 = 93 bytes.
                byte[] b32200 =  Read_03_04(0x03, (byte)modbusaddr, 32200, 44);
                Console.WriteLine(BitConverter.ToString(b32200).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result32200 = gvs.mainfrm.ReadBytes(b32200, device.Ipaddr);
                if (result32200 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result32200).Replace('-', ' '));
                    parseData_32200_0x3(result32200);
                }


                // Register 32263 is requested only while the debug tab is open. It goes to row 15,
                // column 6 of newDebug_tabledgv after the same CRC, length and function-code
                // checks as the 5071 read, here expecting 0x03.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {
                    Console.WriteLine("动态刷新数据32263：");
                    byte[] b32263 = Read_03_04(0x03, (byte)modbusaddr, 32263, 1);
                    Console.WriteLine(BitConverter.ToString(b32263).Replace('-', ' '));
                    if (gvs.mainfrm.timerReadView.Enabled == false) return;
                    byte[] result32263 = gvs.mainfrm.ReadBytes(b32263, device.Ipaddr);
                    if (result32263 != null && proMgr.CRC16(result32263) == 0 && result32263.Length >= 5 && result32263[1] == 0x03)
                    {
                        Console.WriteLine("回读报文：" + BitConverter.ToString(result32263).Replace('-', ' '));
                        device.devpoint.HsInfoView[32263] = Convert.ToInt32(result32263[3] * 256 + result32263[4]);
                        iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[15][6] = device.devpoint.HsInfoView[32263];
                    }

                }
                #endregion 光伏-可编程

                #region 并网-可编程

                Console.WriteLine("动态刷新数据30020：");
                 // Input registers (function 0x04) 30020–30030. The block is always read, but its
                 // cells are written only while the debug tab is open.
                 byte[] b30020 =  Read_03_04(0x04, (byte)modbusaddr, 30020, 11);
                 Console.WriteLine(BitConverter.ToString(b30020).Replace('-', ' '));
                 if (gvs.mainfrm.timerReadView.Enabled == false) return;
                 byte[] result30020 = gvs.mainfrm.ReadBytes(b30020, device.Ipaddr);
                 if (result30020 != null)
                 {
                     Console.WriteLine("回读报文：" + BitConverter.ToString(result30020).Replace('-', ' '));
                     parseData_30020_0x4(result30020);
                 }

                #endregion 并网-可编程
                // Reset here after every block has run, or in the outer catch when an exception
                // ends the pass.
                gvs.mainfrm.timerReadFlag = false;
            }
            catch (Exception ex)
            {
                // Any exception outside the clock block ends the pass. It is written to the
                // console and the log, and timerReadFlag is still reset afterwards.
                Console.WriteLine(ex.ToString());
                LOG.LogOut.Error(ex.ToString());
                gvs.mainfrm.timerReadFlag = false;
            }
        }

        /// <summary>
        /// Maps the output-mode register to localized text through LanType.getText. Values 0–5 use
        /// keys msgGnetMode0 to msgGnetMode5 with an empty default. Any other value yields the
        /// msgNodefine text with the number appended; for example, 9 gives that text followed by 9,
        /// so unknown codes stay visible.
        /// </summary>
        private string convert_30020(int value)
        {
            string convert30020 = "";
            switch (value)
            {
                default:
                    convert30020 = LanType.getText("msgNodefine", "服务器没响应:是否是多策略读取时序错误？") + value;
                    break;
                case 0:
                    convert30020 = LanType.getText("msgGnetMode0", "");/*转换电网状态模式0定义--并网电源*/
                    break;
                case 1:
                    convert30020 = LanType.getText("msgGnetMode1", "");/*转换电网状态模式0定义--电池充电*/
                    break;
                case 2:
                    convert30020 = LanType.getText("msgGnetMode2", "");/*转换电网状态模式0定义--电池放电*/
                    break;
                case 3:
                    convert30020 = LanType.getText("msgGnetMode3", "");/*转换电网状态模式0定义--支持电网*/
                    break;
                case 4:
                    convert30020 = LanType.getText("msgGnetMode4", "");/*转换电网状态模式0定义--电池充电（死区）*/
                    break;
                case 5:
                    convert30020 = LanType.getText("msgGnetMode5", "");/*转换电网状态模式0定义--电池放电（死区）*/
                    break;
            }
            return convert30020;

        }


        /// <summary>
        /// Maps the power-limit register to localized text. Values 0–8 use keys msgPowerlimit0 to
        /// msgPowerlimit8 with an empty default. Any other value, such as 12, yields the
        /// msgNodefine text followed by the number.
        /// </summary>
        private string convert_30021(int value)
        {
            string convert30021 = "";
            switch (value)
            {
                default:
                    convert30021 = LanType.getText("msgNodefine", "服务器没响应:是否是多策略读取时序错误？") + value;
                    break;
                case 0:
                    convert30021 = LanType.getText("msgPowerlimit0", "");/*转换功率限制状态模式39002定义--无限制信号*/
                    break;
                case 1:
                    convert30021 = LanType.getText("msgPowerlimit1", "");/*转换功率限制状态模式39002定义--光伏发电限制*/
                    break;
                case 2:
                    convert30021 = LanType.getText("msgPowerlimit2", "");/*转换功率限制状态模式39002定义--电池充电限制*/
                    break;
                case 3:
                    convert30021 = LanType.getText("msgPowerlimit3", "");/*转换功率限制状态模式39002定义--电池放电限制*/
                    break;
                case 4:
                    convert30021 = LanType.getText("msgPowerlimit4", "");/*转换功率限制状态模式39002定义--负载限制*/
                    break;
                case 5:
                    convert30021 = LanType.getText("msgPowerlimit5", "");/*转换功率限制状态模式39002定义--逆变限制*/
                    break;
                case 6:
                    convert30021 = LanType.getText("msgPowerlimit6", "");/*转换功率限制状态模式39002定义--输出限制*/
                    break;
                case 7:
                    convert30021 = LanType.getText("msgPowerlimit7", "");/*转换功率限制状态模式39002定义--发电机组限制*/
                    break;
                case 8:
                    convert30021 = LanType.getText("msgPowerlimit8", "");/*转换功率限制状态模式39002定义--其他功率限制*/
                    break;
            }
            return convert30021;

        }


        /// <summary>
        /// Decodes holding registers 32200–32243, with register k at bytes 3+2(k−32200). The values
        /// come as mode text, unsigned 16-bit counts with or without scaling, sign-extended 16-bit
        /// values, or 32-bit register pairs. Keys match register numbers, so the second half of
        /// each 32-bit pair has no key of its own.
        /// </summary>
        private void parseData_32200_0x3(byte[] parabyte)
        {
            
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Runs only on a reply that passes the CRC check and is at least 11 bytes long. A
                // full 44-register reply is 93 bytes.
                if (parabyte.Length < 11) return;
                //输出模式
                device.devpoint.HsInfoView[32200] = convert_30020(parabyte[3] * 256 + parabyte[4]);

                //有功功率限制模式状态
                device.devpoint.HsInfoView[32201] = convert_30021(parabyte[5] * 256 + parabyte[6]);

                //发电机状态
                device.devpoint.HsInfoView[32202] = parabyte[7] * 256 + parabyte[8];

                //光伏状态
                device.devpoint.HsInfoView[32203] = parabyte[9] * 256 + parabyte[10];

                //逆变器状态
                device.devpoint.HsInfoView[32204] = parabyte[11] * 256 + parabyte[12];

                //电网电压L1
                device.devpoint.HsInfoView[32205] = (parabyte[13] * 256 + parabyte[14]) * 0.01;

                //电网电压L2
                device.devpoint.HsInfoView[32206] = (parabyte[15] * 256 + parabyte[16]) * 0.01;

                //电网电压L3
                device.devpoint.HsInfoView[32207] = (parabyte[17] * 256 + parabyte[18]) * 0.01;
                // b32 is reused for four 32-bit values. In each pair the first register is the low
                // word: b32[0..1] take its low and high byte, and b32[2..3] take the second
                // register. For example, registers 32208 = 0x0001 and 32209 = 0x0002 give bytes 01
                // 00 02 00, read as 0x00020001 = 131073 on a little-endian machine.
                byte[] b32 = new byte[4];

                //电网有功功率L1
                b32[0] = parabyte[20];
                b32[1] = parabyte[19];
                b32[2] = parabyte[22];
                b32[3] = parabyte[21];
                device.devpoint.HsInfoView[32208] = BitConverter.ToInt32(b32, 0);



                //电网有功功率L2
                b32[0] = parabyte[24];
                b32[1] = parabyte[23];
                b32[2] = parabyte[26];
                b32[3] = parabyte[25];
                device.devpoint.HsInfoView[32210] = BitConverter.ToInt32(b32, 0);
                //电网有功功率L3
                b32[0] = parabyte[28];
                b32[1] = parabyte[27];
                b32[2] = parabyte[30];
                b32[3] = parabyte[29];
                device.devpoint.HsInfoView[32212] = BitConverter.ToInt32(b32, 0);
                //电网有功功率
                b32[0] = parabyte[32];
                b32[1] = parabyte[31];
                b32[2] = parabyte[34];
                b32[3] = parabyte[33];
                // 32214 is the pair at bytes 31–34. Bytes 35–36, register 32216, are skipped, and
                // 32217 starts at byte 37.
                device.devpoint.HsInfoView[32214] = BitConverter.ToInt32(b32, 0);
                //发电机组频率
                device.devpoint.HsInfoView[32217] = (parabyte[37] * 256 + parabyte[38]) * 0.1;
                //电网频率
                device.devpoint.HsInfoView[32218] = (parabyte[39] * 256 + parabyte[40]) * 0.1;
                //逆变器输出电压L1
                device.devpoint.HsInfoView[32219] = (parabyte[41] * 256 + parabyte[42]) * 0.1;
                //逆变器输出电压L2
                device.devpoint.HsInfoView[32220] = (parabyte[43] * 256 + parabyte[44]) * 0.1;
                //逆变器输出电压L3
                device.devpoint.HsInfoView[32221] = (parabyte[45] * 256 + parabyte[46]) * 0.1;
                //系统活动失败代码
                device.devpoint.HsInfoView[32222] = parabyte[47] * 256 + parabyte[48];
                //系统警告代码
                device.devpoint.HsInfoView[32223] = parabyte[49] * 256 + parabyte[50];
                //系统自定义报警代码
                device.devpoint.HsInfoView[32224] = parabyte[51] * 256 + parabyte[52];

                //机器锁定状态代码
                device.devpoint.HsInfoView[32225] = parabyte[53] * 256 + parabyte[54];

                //直流母线电压
                b32[0] = parabyte[56];
                b32[1] = parabyte[55];
                b32[2] = parabyte[58];
                b32[3] = parabyte[57];
                // ToUInt16 reads only b32[0] and b32[1], so 32226 is the unsigned 16-bit value at
                // bytes 55–56; the bytes copied from 57–58 do not change it. 32228 works the same
                // way with bytes 59–60.
                device.devpoint.HsInfoView[32226] = BitConverter.ToUInt16(b32, 0);
                //直流母线振幅值
                b32[0] = parabyte[60];
                b32[1] = parabyte[59];
                b32[2] = parabyte[62];
                b32[3] = parabyte[61];
                device.devpoint.HsInfoView[32228] = BitConverter.ToUInt16(b32, 0);
                //逆变器输出电流L1
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                // From 32230 on, each 16-bit register is sign-extended, and b32 is refilled with
                // 0xFF first because negative values need the upper bytes set. For example, bytes
                // 0xFF 0x9C give 65436, at least 32768, so b32 is 9C FF FF FF = −100, stored as
                // −10.0.
                b32[0] = (parabyte[64]);
                b32[1] = (parabyte[63]);
                if (parabyte[63] * 256 + parabyte[64] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32230] = BitConverter.ToInt32(b32, 0) * 0.1;
                //逆变器输出电流L2
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[66]);
                b32[1] = (parabyte[65]);
                if (parabyte[65] * 256 + parabyte[66] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32231] = BitConverter.ToInt32(b32, 0) * 0.1;
                //逆变器输出电流L3
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[68]);
                b32[1] = (parabyte[67]);
                if (parabyte[67] * 256 + parabyte[68] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32232] = BitConverter.ToInt32(b32, 0) * 0.1;
                //逆变器输出有功功率L1
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[70]);
                b32[1] = (parabyte[69]);
                if (parabyte[69] * 256 + parabyte[70] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                // 32233–32235 and 32236–32238 are sign-extended the same way but stored without
                // the 0.1 scaling applied to 32230–32232.
                device.devpoint.HsInfoView[32233] = BitConverter.ToInt32(b32, 0) ;
                //逆变器输出有功功率L2
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[72]);
                b32[1] = (parabyte[71]);
                if (parabyte[71] * 256 + parabyte[72] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32234] = BitConverter.ToInt32(b32, 0);
                //逆变器输出有功功率L3
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[74]);
                b32[1] = (parabyte[73]);
                if (parabyte[73] * 256 + parabyte[74] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32235] = BitConverter.ToInt32(b32, 0) ;
                //电网电流L1
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[76]);
                b32[1] = (parabyte[75]);
                if (parabyte[75] * 256 + parabyte[76] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32236] = BitConverter.ToInt32(b32, 0) ;
                //电网电流L2
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[78]);
                b32[1] = (parabyte[77]);
                if (parabyte[77] * 256 + parabyte[78] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32237] = BitConverter.ToInt32(b32, 0) ;
                //电网电流L3
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[80]);
                b32[1] = (parabyte[79]);
                if (parabyte[79] * 256 + parabyte[80] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[32238] = BitConverter.ToInt32(b32, 0) ;

                //逆变器输出无功功率L1
                device.devpoint.HsInfoView[32239] = parabyte[81] * 256 + parabyte[82];
                //逆变器输出无功功率L2
                device.devpoint.HsInfoView[32240] = parabyte[83] * 256 + parabyte[84];
                //逆变器输出无功功率L3
                device.devpoint.HsInfoView[32241] = parabyte[85] * 256 + parabyte[86];

                //发电机组A相电流
                device.devpoint.HsInfoView[32242] = parabyte[87] * 256 + parabyte[88];
                //发电机组B相电流
                device.devpoint.HsInfoView[32243] = parabyte[89] * 256 + parabyte[90];







                // Debug table layout: keys 32200–32226 go to column 2, rows 0–21, and 32228–32243
                // go to column 6, rows 0–14. Row 15 of column 6 is then filled by the 32263 read,
                // and rows 16–21 by parseData_30020_0x4.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {

                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[0][2] = device.devpoint.HsInfoView[32200];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[1][2] = device.devpoint.HsInfoView[32201];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[2][2] = device.devpoint.HsInfoView[32202];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[3][2] = device.devpoint.HsInfoView[32203];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[4][2] = device.devpoint.HsInfoView[32204];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[5][2] = device.devpoint.HsInfoView[32205];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[6][2] = device.devpoint.HsInfoView[32206];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[7][2] = device.devpoint.HsInfoView[32207];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[8][2] = device.devpoint.HsInfoView[32208];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[9][2] = device.devpoint.HsInfoView[32210];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[10][2] = device.devpoint.HsInfoView[32212];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[11][2] = device.devpoint.HsInfoView[32214];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[12][2] = device.devpoint.HsInfoView[32217];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[13][2] = device.devpoint.HsInfoView[32218];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[14][2] = device.devpoint.HsInfoView[32219];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[15][2] = device.devpoint.HsInfoView[32220];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[16][2] = device.devpoint.HsInfoView[32221];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[17][2] = device.devpoint.HsInfoView[32222];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[18][2] = device.devpoint.HsInfoView[32223];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[19][2] = device.devpoint.HsInfoView[32224];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[20][2] = device.devpoint.HsInfoView[32225];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[21][2] = device.devpoint.HsInfoView[32226];

                   
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[0][6] = device.devpoint.HsInfoView[32228];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[1][6] = device.devpoint.HsInfoView[32230];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[2][6] = device.devpoint.HsInfoView[32231];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[3][6] = device.devpoint.HsInfoView[32232];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[4][6] = device.devpoint.HsInfoView[32233];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[5][6] = device.devpoint.HsInfoView[32234];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[6][6] = device.devpoint.HsInfoView[32235];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[7][6] = device.devpoint.HsInfoView[32236];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[8][6] = device.devpoint.HsInfoView[32237];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[9][6] = device.devpoint.HsInfoView[32238];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[10][6] = device.devpoint.HsInfoView[32239];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[11][6] = device.devpoint.HsInfoView[32240];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[12][6] = device.devpoint.HsInfoView[32241];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[13][6] = device.devpoint.HsInfoView[32242];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[14][6] = device.devpoint.HsInfoView[32243];

                }
                // The 32-bit value under 32214 also goes to row 6, column 2 of the run-info table
                // when that tab is open.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
                {
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[6][2] = device.devpoint.HsInfoView[32214];
                }
            }
        }


        /// <summary>
        /// Decodes input registers 30020–30030 but stores them under keys 70020–70024 and 70030
        /// rather than their register numbers. Registers 30025–30029 at bytes 13–22 are not stored.
        /// A full 11-register reply is 3+22+2 = 27 bytes.
        /// </summary>
        private void parseData_30020_0x4(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Same guard as the other parsers: a valid CRC and at least 11 bytes. 70020–70022
                // and 70024 are unsigned tenths, while 70023 and 70030 are raw counts.
                if (parabyte.Length < 11) return;
                //逆变器有功工作点
                device.devpoint.HsInfoView[70020] = (Convert.ToInt32(parabyte[3] * 256 + parabyte[4])) * 0.1;
                //功率因数
                device.devpoint.HsInfoView[70021] = Convert.ToInt32(parabyte[5] * 256 + parabyte[6]) * 0.1;
                //频率工作点
                device.devpoint.HsInfoView[70022] = (parabyte[7] * 256 + parabyte[8]) * 0.1;

                //基础负载功率
                device.devpoint.HsInfoView[70023] = (parabyte[9] * 256 + parabyte[10]);

                //逆变器-PF
                device.devpoint.HsInfoView[70024] = (parabyte[11] * 256 + parabyte[12]) * 0.1;

               //输出频率工作点2.5kHz、3.6kHz、5.0kHz的频率工作点分别 为2500 、 3600和5000
                device.devpoint.HsInfoView[70030] = (parabyte[23] * 256 + parabyte[24]);
                // Cells go to rows 16–21 of column 6 in newDebug_tabledgv. Scaled values equal to
                // 6553.5, and unscaled values whose text is 65535, both a raw 0xFFFF, are shown as
                // N/A.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {

                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[16][6] = device.devpoint.HsInfoView[70020].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[70020];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[17][6] = device.devpoint.HsInfoView[70021].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[70021];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[18][6] = device.devpoint.HsInfoView[70022].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[70022];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[19][6] = device.devpoint.HsInfoView[70023].ToString().Equals(("65535")) ? "N/A" : device.devpoint.HsInfoView[70023];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[20][6] = device.devpoint.HsInfoView[70024].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[70024];
                    iConfig.Common.gvs.mainfrm.newDebug_tabledgv.Rows[21][6] = device.devpoint.HsInfoView[70030].ToString().Equals(("65535")) ? "N/A" : device.devpoint.HsInfoView[70030];
                }
            }
        }


        /// <summary>
        /// Decodes the 60-register block 4990–5049 read by LoadinfoView_new. Register k sits at
        /// bytes 3+2(k−4990), so a full reply is 3+120+2 = 125 bytes. Compared with
        /// parseData_4990_5045, it also stores 5001, 5036 and 5049, and it writes to
        /// newInfo_tabledgv with a different row layout.
        /// </summary>
        private void parseData_4990_5045_5049_new(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Needs a CRC-valid reply of at least 115 bytes. Shorter replies are ignored and
                // the previous values stay.
                if (parabyte.Length < 115) return;

                //8*10
                byte[] psn = new byte[20];
                // Registers 4990–4999 hold the serial number as 20 bytes, copied from bytes 3–22.
                for (int i = 0; i <= 19; i++)
                    psn[i] = parabyte[3 + i];

                // hexsn, built by bytesToSn, is used only in the console log; the serial that gets
                // stored is the UTF-8 text below.
                string hexsn = Convert.ToString(iConfig.Protocol.ModbusAutoSearch.bytesToSn(psn));
                // Decoded as UTF-8, with NUL padding turned into spaces and then trimmed, so
                // trailing zero bytes do not reach the display.
                string sn = System.Text.Encoding.UTF8.GetString(psn).Replace('\0', ' ').Trim();
                Console.WriteLine("设置后回读的SN:" + hexsn);//设置设备号及回读后的处理。

                device.devpoint.HsInfoView[4990] = sn;

                int iDeviceType = Convert.ToInt32(parabyte[23] * 256 + parabyte[24]);
                // The raw type code from register 5000, at bytes 23–24, selects an entry of
                // searchObj.DeviceType, and that entry's text is stored under key 5000.
                device.devpoint.HsInfoView[5000] = Convert.ToString(searchObj.DeviceType[iDeviceType]); //通过匹配找到设备类型
                // The (short) cast reads the register as signed before scaling: 0xFF9C becomes
                // −100 and is stored as −10.0, while 0x03E8 stays 1000 and becomes 100.0.
                device.devpoint.HsInfoView[5001] = ((short)(parabyte[25] * 256 + parabyte[26])) * 0.1;//初始电压
                device.devpoint.HsInfoView[5002] = parabyte[27] * 256 + parabyte[28];//寄存器首地址
                device.devpoint.HsInfoView[5003] = (parabyte[29] * 256 + parabyte[30]) * 0.1;
                // 5004 and 5006 are 32-bit values built from register pairs, first register as the
                // low word. For example, 5004 = 0x0010 and 5005 = 0x0000 give 16.
                byte[] i32b = new byte[4];
                i32b[0] = parabyte[32];
                i32b[1] = parabyte[31];
                i32b[2] = parabyte[34];
                i32b[3] = parabyte[33];
                int istime = BitConverter.ToInt32(i32b, 0);
                device.devpoint.HsInfoView[5004] = istime;

                byte[] i32t = new byte[4];
                i32t[0] = parabyte[36];
                i32t[1] = parabyte[35];
                i32t[2] = parabyte[38];
                i32t[3] = parabyte[37];
                int ittime = BitConverter.ToInt32(i32t, 0);
                device.devpoint.HsInfoView[5006] = ittime;

                // 5008 is a sign-extended 16-bit value in tenths, built as in parseData_5113_5147.
                // Registers 5009–5010 at bytes 41–44 are skipped.
                i32t = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                i32t[0] = (parabyte[40]);
                i32t[1] = (parabyte[39]);
                if (parabyte[39] * 256 + parabyte[40] < 32768)
                {
                    i32t[2] = 0x00;
                    i32t[3] = 0x00;
                }
                int idata = BitConverter.ToInt32(i32t, 0);
                device.devpoint.HsInfoView[5008] = idata * 0.1;

                device.devpoint.HsInfoView[5011] = (parabyte[45] * 256 + parabyte[46]) * 0.1;
                device.devpoint.HsInfoView[5012] = (parabyte[47] * 256 + parabyte[48]) * 0.1;
                device.devpoint.HsInfoView[5013] = (parabyte[49] * 256 + parabyte[50]) * 0.1;
                device.devpoint.HsInfoView[5014] = (parabyte[51] * 256 + parabyte[52]) * 0.1;
                device.devpoint.HsInfoView[5015] = (parabyte[53] * 256 + parabyte[54]) * 0.1;
                device.devpoint.HsInfoView[5016] = (parabyte[55] * 256 + parabyte[56]) * 0.1;
                // 5017 is the 32-bit pair at bytes 57–60 (registers 5017–5018), low word first.
                // Registers 5019–5024 follow as unsigned tenths.
                byte[] b32 = new byte[4];
                b32[0] = parabyte[58];
                b32[1] = parabyte[57];
                b32[2] = parabyte[60];
                b32[3] = parabyte[59];
                int th = BitConverter.ToInt32(b32, 0);
                device.devpoint.HsInfoView[5017] = th;
                device.devpoint.HsInfoView[5019] = (parabyte[61] * 256 + parabyte[62]) * 0.1;
                device.devpoint.HsInfoView[5020] = (parabyte[63] * 256 + parabyte[64]) * 0.1;
                device.devpoint.HsInfoView[5021] = (parabyte[65] * 256 + parabyte[66]) * 0.1;
                device.devpoint.HsInfoView[5022] = (parabyte[67] * 256 + parabyte[68]) * 0.1;
                device.devpoint.HsInfoView[5023] = (parabyte[69] * 256 + parabyte[70]) * 0.1;
                device.devpoint.HsInfoView[5024] = (parabyte[71] * 256 + parabyte[72]) * 0.1;



                // Bytes 73–84, registers 5025–5030, are not decoded. 5031 and 5033 are 32-bit
                // pairs at bytes 85–88 and 89–92.
                b32 = new byte[4];
                b32[0] = parabyte[86];
                b32[1] = parabyte[85];
                b32[2] = parabyte[88];
                b32[3] = parabyte[87];
                int td = BitConverter.ToInt32(b32, 0);
                device.devpoint.HsInfoView[5031] = td;                             
                b32 = new byte[4];
                b32[0] = parabyte[90];
                b32[1] = parabyte[89];
                b32[2] = parabyte[92];
                b32[3] = parabyte[91];
                device.devpoint.HsInfoView[5033] = BitConverter.ToInt32(b32, 0);
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[94]);
                b32[1] = (parabyte[93]);
                if (parabyte[93] * 256 + parabyte[94] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                // 5035 is sign-extended and scaled by 0.001: 0xFC18 = 64536 becomes −1000 and is
                // stored as −1.0.
                device.devpoint.HsInfoView[5035] = BitConverter.ToInt32(b32, 0) * 0.001;

                // 5036 is stored only by this parser, not by parseData_4990_5045.
                device.devpoint.HsInfoView[5036] = (parabyte[95] * 256 + parabyte[96]) * 0.1;



                //用数字表示定义
                int intStatus= Convert.ToInt32(parabyte[99] * 256 + parabyte[100]);
                // Register 5038 at bytes 99–100 is passed as a number to LanType.getErrorText, and
                // the returned text is stored, so the table shows text rather than the code.
                device.devpoint.HsInfoView[5038] = LanType.getErrorText(intStatus);
                
                
                // Register 5045 is shown as hex with an 0X prefix, uppercase and unpadded: 0x01A2
                // gives 0X1A2, and 0x000F gives 0XF.
                device.devpoint.HsInfoView[5045] = "0X" + Convert.ToString(parabyte[113] * 256 + parabyte[114], 16).ToUpper();
                // Register 5049 sits at bytes 121–122, the last data bytes of a full 125-byte
                // reply.
                device.devpoint.HsInfoView[5049] = (parabyte[121] * 256 + parabyte[122]) * 0.1;
                // Run-info layout for the new table. Column 6 rows 0–5 take 5024, 5031, 5033,
                // 5035, 5036 and 5049. That leaves row 6 for the 5071 read, rows 7–10 for the 5113
                // block and rows 11–28 for 7013–7030.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
                {
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[1][2] = device.devpoint.HsInfoView[4990];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[0][2] = device.devpoint.HsInfoView[5000];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[7][2] = device.devpoint.HsInfoView[5001];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[23][2] = device.devpoint.HsInfoView[5002];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[9][2] = device.devpoint.HsInfoView[5003];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[8][2] = device.devpoint.HsInfoView[5004];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[11][2] = device.devpoint.HsInfoView[5006];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[12][2] = device.devpoint.HsInfoView[5008];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[13][2] = device.devpoint.HsInfoView[5011];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[14][2] = device.devpoint.HsInfoView[5012];
                    // 5013–5016 show N/A for a raw 0xFFFF (6553.5); the other values in this block
                    // are shown as decoded.
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[15][2] = device.devpoint.HsInfoView[5013].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5013];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[16][2] = device.devpoint.HsInfoView[5014].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5014];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[17][2] = device.devpoint.HsInfoView[5015].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5015];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[18][2] = device.devpoint.HsInfoView[5016].Equals(6553.5) ? "N/A" : device.devpoint.HsInfoView[5016];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[5][2] = device.devpoint.HsInfoView[5017];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[24][2] = device.devpoint.HsInfoView[5019];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[25][2] = device.devpoint.HsInfoView[5020];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[26][2] = device.devpoint.HsInfoView[5021];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[27][2] = device.devpoint.HsInfoView[5022];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[28][2] = device.devpoint.HsInfoView[5023];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[0][6] = device.devpoint.HsInfoView[5024];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[1][6] = device.devpoint.HsInfoView[5031];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[2][6] = device.devpoint.HsInfoView[5033];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[3][6] = device.devpoint.HsInfoView[5035];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[4][6] = device.devpoint.HsInfoView[5036];

                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[2][2] = device.devpoint.HsInfoView[5038];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[3][2] = device.devpoint.HsInfoView[5045];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[5][6] = device.devpoint.HsInfoView[5049];
                }
                
            }

        }
        #endregion ccgt--共用读取函数

        #region 非多页面的 使用线程读取数据

        /// <summary>
        /// Pass for the older tables. It reads 4990–5045, 5113–5116, 7013–7030, the clock and the
        /// 36000, 36125, 36191 and 36253 blocks, in that order, filling Info_tabledgv and
        /// Debug_tabledgv. Each block uses its own fixed request builder, with the same timer
        /// check, null-reply skip and clock handler as LoadinfoView_new.
        /// </summary>
        private void LoadinfoView()
        {
            try
            {
                

                #region 读取基本信息



                Console.WriteLine("动态刷新数据4990：");
                // 56 registers from 4990 end at 5045, so unlike the new pass there is no 5049
                // here.
                byte[] b4990 = Read_4990_5045((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b4990).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result4990 = gvs.mainfrm.ReadBytes(b4990, device.Ipaddr);//读取数据
                if (result4990 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result4990).Replace('-', ' '));
                    parseData_4990_5045(result4990);
                }

                #endregion 读取基本信息

                #region 读取电气信息

                Console.WriteLine("动态刷新数据5113：");
                // Only four registers, 5113–5116, are read in this pass, against 35 in the new
                // one.
                byte[] b5113 = Read_5113((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b5113).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result5113 = gvs.mainfrm.ReadBytes(b5113, device.Ipaddr);//读取数据
                if (result5113 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result5113).Replace('-', ' '));
                    parseData_5113(result5113);
                }

                Console.WriteLine("动态刷新数据7013：");
                byte[] b7013 = Read_7013((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b7013).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result7013 = gvs.mainfrm.ReadBytes(b7013, device.Ipaddr);//读取数据
                if (result7013 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result7013).Replace('-', ' '));
                    parseData_7013(result7013);
                }
                #endregion 读取电池信息

                #region 读取时钟信息
                // Same clock read and handler as in LoadinfoView_new. parseData_dtime_5000 writes
                // the time into both info tables.
                try
                {
                    Console.WriteLine("动态刷新数据5000：");
                    byte[] b5000 = Read_dtime_5000((byte)modbusaddr);//新函数
                    Console.WriteLine(BitConverter.ToString(b5000).Replace('-', ' '));
                    if (gvs.mainfrm.timerReadView.Enabled == false) return;
                    byte[] result5000 = gvs.mainfrm.ReadBytes(b5000, device.Ipaddr);
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result5000).Replace('-', ' '));
                    parseData_dtime_5000(result5000);
                }
                catch (Exception ex)
                {

                    LOG.LogOut.Error(ex.ToString());

                }
                #endregion 读取时钟信息

                #region 光伏-可编程
                Console.WriteLine("动态刷新数据36000：");
                // The four 360xx blocks are separate requests, each checked against the timer
                // before it is sent; a disabled timer stops the remaining ones.
                byte[] b36000 = Read_36000((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b36000).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result36000 = gvs.mainfrm.ReadBytes(b36000, device.Ipaddr);
                if (result36000 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result36000).Replace('-', ' '));
                    parseData_36000(result36000);
                }

                Console.WriteLine("动态刷新数据36125：");
                byte[] b36125 = Read_36125((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b36125).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result36125 = gvs.mainfrm.ReadBytes(b36125, device.Ipaddr);
                if (result36125 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result36125).Replace('-', ' '));
                    parseData_36125(result36125);
                }

                Console.WriteLine("动态刷新数据36191：");
                byte[] b36191 = Read_36191((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b36191).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result36191 = gvs.mainfrm.ReadBytes(b36191, device.Ipaddr);
                if (result36191 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result36191).Replace('-', ' '));
                    parseData_36191(result36191);
                }

                Console.WriteLine("动态刷新数据36253：");
                byte[] b36253 = Read_36253((byte)modbusaddr);
                Console.WriteLine(BitConverter.ToString(b36253).Replace('-', ' '));
                if (gvs.mainfrm.timerReadView.Enabled == false) return;
                byte[] result36253 = gvs.mainfrm.ReadBytes(b36253, device.Ipaddr);
                if (result36253 != null)
                {
                    Console.WriteLine("回读报文：" + BitConverter.ToString(result36253).Replace('-', ' '));
                    parseData_36253(result36253);
                }


                #endregion 光伏-可编程

                // Reset after every block has run, or in the outer catch below.
                gvs.mainfrm.timerReadFlag = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LOG.LogOut.Error(ex.ToString());
                gvs.mainfrm.timerReadFlag = false;
            }
        }

        #region 基本信息
        /// <summary>
        /// Function 4, offset 4989, 56 registers: 4990–5045, giving a full reply of 3+112+2 = 117
        /// bytes. Same channel-type switch as Read_03_04, with an empty array for unknown channel
        /// types.
        /// </summary>
        private byte[] Read_4990_5045(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 4, 4989, 0, 56);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 4, 4989, 0, 56);
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// Older-table decoder for 4990–5045. It uses the same offsets as
        /// parseData_4990_5045_5049_new, so register k is at bytes 3+2(k−4990), and its highest
        /// byte read is 114. It stores the same keys except 5001, 5036 and 5049, and sends 5033 and
        /// 5035 to Debug_tabledgv instead of the run-info table.
        /// </summary>
        private void parseData_4990_5045(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Needs a CRC-valid reply of at least 115 bytes, enough for bytes 113–114 of
                // register 5045.
                if (parabyte.Length < 115) return;//modbusV2版本
                //8*10
                byte[] psn = new byte[20];
                for (int i = 0; i <= 19; i++)
                    psn[i] = parabyte[3 + i];

                string hexsn = Convert.ToString(iConfig.Protocol.ModbusAutoSearch.bytesToSn(psn));
                string sn = System.Text.Encoding.UTF8.GetString(psn).Replace('\0', ' ').Trim();
                Console.WriteLine("设置后回读的SN:" + hexsn);//设置设备号及回读后的处理。

                device.devpoint.HsInfoView[4990] = sn;

                int iDeviceType = Convert.ToInt32(parabyte[23] * 256 + parabyte[24]);
                device.devpoint.HsInfoView[5000] = Convert.ToString(searchObj.DeviceType[iDeviceType]); //通过匹配找到设备类型
                device.devpoint.HsInfoView[5002] = parabyte[27] * 256 + parabyte[28];//寄存器首地址
                device.devpoint.HsInfoView[5003] = (parabyte[29] * 256 + parabyte[30]) * 0.1;
                byte[] i32b = new byte[4];
                i32b[0] = parabyte[32];
                i32b[1] = parabyte[31];
                i32b[2] = parabyte[34];
                i32b[3] = parabyte[33];
                int istime = BitConverter.ToInt32(i32b, 0);
                device.devpoint.HsInfoView[5004] = istime;

                byte[] i32t = new byte[4];
                i32t[0] = parabyte[36];
                i32t[1] = parabyte[35];
                i32t[2] = parabyte[38];
                i32t[3] = parabyte[37];
                int ittime = BitConverter.ToInt32(i32t, 0);
                device.devpoint.HsInfoView[5006] = ittime;

                i32t = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                i32t[0] = (parabyte[40]);
                i32t[1] = (parabyte[39]);
                if (parabyte[39] * 256 + parabyte[40] < 32768)
                {
                    i32t[2] = 0x00;
                    i32t[3] = 0x00;
                }
                int idata = BitConverter.ToInt32(i32t, 0);
                device.devpoint.HsInfoView[5008] = idata * 0.1;

                device.devpoint.HsInfoView[5011] = (parabyte[45] * 256 + parabyte[46]) * 0.1;
                device.devpoint.HsInfoView[5012] = (parabyte[47] * 256 + parabyte[48]) * 0.1;
                device.devpoint.HsInfoView[5013] = (parabyte[49] * 256 + parabyte[50]) * 0.1;
                device.devpoint.HsInfoView[5014] = (parabyte[51] * 256 + parabyte[52]) * 0.1;
                device.devpoint.HsInfoView[5015] = (parabyte[53] * 256 + parabyte[54]) * 0.1;
                device.devpoint.HsInfoView[5016] = (parabyte[55] * 256 + parabyte[56]) * 0.1;
                byte[] b32 = new byte[4];
                b32[0] = parabyte[58];
                b32[1] = parabyte[57];
                b32[2] = parabyte[60];
                b32[3] = parabyte[59];
                int th = BitConverter.ToInt32(b32, 0);
                device.devpoint.HsInfoView[5017] = th;
                device.devpoint.HsInfoView[5019] = (parabyte[61] * 256 + parabyte[62]) * 0.1;
                device.devpoint.HsInfoView[5020] = (parabyte[63] * 256 + parabyte[64]) * 0.1;
                device.devpoint.HsInfoView[5021] = (parabyte[65] * 256 + parabyte[66]) * 0.1;
                device.devpoint.HsInfoView[5022] = (parabyte[67] * 256 + parabyte[68]) * 0.1;
                device.devpoint.HsInfoView[5023] = (parabyte[69] * 256 + parabyte[70]) * 0.1;
                device.devpoint.HsInfoView[5024] = (parabyte[71] * 256 + parabyte[72]) * 0.1;



                b32 = new byte[4];
                b32[0] = parabyte[86];
                b32[1] = parabyte[85];
                b32[2] = parabyte[88];
                b32[3] = parabyte[87];
                int td = BitConverter.ToInt32(b32, 0);
                device.devpoint.HsInfoView[5031] = td;

                b32 = new byte[4]
                {
                    0xFF, 0xFF, 0xFF, 0xFF
                };
                b32[0] = parabyte[90];
                b32[1] = parabyte[89];
                b32[2] = parabyte[92];
                b32[3] = parabyte[91];
                int vf = BitConverter.ToInt32(b32, 0);
                device.devpoint.HsInfoView[5033] = vf;
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[94]);
                b32[1] = (parabyte[93]);
                if (parabyte[93] * 256 + parabyte[94] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[5035] = BitConverter.ToInt32(b32, 0) * 0.001;



                //用数字表示定义
                int intStatus = Convert.ToInt32(parabyte[99] * 256 + parabyte[100]);
                device.devpoint.HsInfoView[5038] = LanType.getErrorText(intStatus); ;

                device.devpoint.HsInfoView[5045] = "0X" + Convert.ToString(parabyte[113] * 256 + parabyte[114], 16).ToUpper();
                // The run-info layout here differs from the new table. For example, 5002 is in row
                // 0, column 6, and 5019–5024 are spread over column 6, rows 1, 4, 7, 2, 5 and 8.
                // No N/A substitution is made for this block.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
                {
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[1][2] = device.devpoint.HsInfoView[4990];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[0][2] =device.devpoint.HsInfoView[5000];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[0][6] = device.devpoint.HsInfoView[5002];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[9][2] = device.devpoint.HsInfoView[5003];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[8][2] = device.devpoint.HsInfoView[5004];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[11][2] = device.devpoint.HsInfoView[5006];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[12][2] = device.devpoint.HsInfoView[5008];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[13][2] = device.devpoint.HsInfoView[5011];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[14][2] = device.devpoint.HsInfoView[5012];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[15][2] = device.devpoint.HsInfoView[5013];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[16][2] = device.devpoint.HsInfoView[5014];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[17][2] = device.devpoint.HsInfoView[5015];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[18][2] = device.devpoint.HsInfoView[5016];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[5][2] = device.devpoint.HsInfoView[5017];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[1][6] = device.devpoint.HsInfoView[5019];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[4][6] = device.devpoint.HsInfoView[5020];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[7][6] = device.devpoint.HsInfoView[5021];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[2][6] = device.devpoint.HsInfoView[5022];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[5][6] = device.devpoint.HsInfoView[5023];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[8][6] = device.devpoint.HsInfoView[5024];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[6][2] = device.devpoint.HsInfoView[5031];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[2][2] = device.devpoint.HsInfoView[5038];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[3][2] = device.devpoint.HsInfoView[5045];
                }
                // 5033 and 5035 go only to rows 5 and 6, column 2 of the debug table, and only
                // while that tab is open.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[5][2] = device.devpoint.HsInfoView[5033];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[6][2] = device.devpoint.HsInfoView[5035];
                }
            }
        }
        #endregion 基本信息

        #region 非多页面的 读取电气信息

        /// <summary>
        /// Function 4, four registers from 5113 (offset 5112); a full reply is 3+8+2 = 13 bytes.
        /// </summary>
        private byte[] Read_5113(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 4, 5112, 0, 4);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 4, 5112, 0, 4);
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// Stores 5113 raw and 5115–5116 as tenths. 5114 at bytes 5–6 is part of the reply but not
        /// stored.
        /// </summary>
        private void parseData_5113(byte[] parabyte)
        {

            //0x203=5111电池容量
            //0x205=5113电池电压
            //0x208=5116均衡电压
            if (proMgr.CRC16(parabyte) == 0)
            {
                // The 11-byte guard covers byte 10, the last byte this parser reads.
                if (parabyte.Length < 11) return;

                device.devpoint.HsInfoView[5113] = Convert.ToInt32(parabyte[3] * 256 + parabyte[4]);
                device.devpoint.HsInfoView[5115] = (parabyte[7] * 256 + parabyte[8]) * 0.1;
                device.devpoint.HsInfoView[5116] = (parabyte[9] * 256 + parabyte[10]) * 0.1;
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
                {
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[10][2] = device.devpoint.HsInfoView[5113];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[19][2] = device.devpoint.HsInfoView[5115];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[20][2] = device.devpoint.HsInfoView[5116];
                }

                
            }

        }

        //设备型号，负荷电流，负荷有功，负荷无功，负荷
        private byte[] Read_7013(byte addr)
        {
            // Function 4, 18 registers 7013–7030 from offset 7012. Both passes use it, and a full
            // reply is 41 bytes.
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 4, 7012, 0, 18);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 4, 7012, 0, 18);
                default:
                    return new byte[0];
            }
        }

        ///老五代使用单个的读取数据
        private void parseData_7013(byte[] parabyte)
        {

            //0x1B9D=7013   功率因数
            //0x1B9E=7014   负荷频率
            //0x1B9F=7015   负荷A相-电流
            //0x1BA0=7016   负荷A相-电压
            //0x1BA1=7017   负荷A-相-有功
            //0x1BA2=7018   负荷A相-无功
            //0x1BA3=7019   负荷A相-PF
            //0x1BA4=7020   负荷B相-电流
            //0x1BA5=7021   负荷B相-电压
            //0x1BA6=7022   负荷B相-有功
            //0x1BA7=7023   负荷B相-无功
            //0x1BA8=7024   负荷B相-PF
            //0x1BA9=7025   负荷C相-电流
            //0x1BAA=7026   负荷C相-电压
            //0x1BAB=7027   负荷C相-有功
            //0x1BAC=7028   负荷C相-无功
            //0x1BAD=7029   负荷0相-PF
            //0x1BAE=7030   负荷-有功
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Same decoding and guard as parseData_7013_new. Only the target differs:
                // Info_tabledgv, where 7013–7028 are shown and 7029–7030 stay only in HsInfoView.
                if (parabyte.Length < 23) return;
                device.devpoint.HsInfoView[7013] = Convert.ToInt32(parabyte[3] * 256 + parabyte[4]) * 0.01;
                device.devpoint.HsInfoView[7014] = Convert.ToInt32(parabyte[5] * 256 + parabyte[6]) * 0.01;
                device.devpoint.HsInfoView[7015] = Convert.ToInt32(parabyte[7] * 256 + parabyte[8]) * 0.01;
                device.devpoint.HsInfoView[7016] = Convert.ToInt32(parabyte[9] * 256 + parabyte[10]) * 0.01;
                device.devpoint.HsInfoView[7017] = Convert.ToInt32(parabyte[11] * 256 + parabyte[12]) * 0.01;
                device.devpoint.HsInfoView[7018] = Convert.ToInt32(parabyte[13] * 256 + parabyte[14]) * 0.01;
                device.devpoint.HsInfoView[7019] = Convert.ToInt32(parabyte[15] * 256 + parabyte[16]) * 0.01;
                device.devpoint.HsInfoView[7020] = Convert.ToInt32(parabyte[17] * 256 + parabyte[18]) * 0.01;
                device.devpoint.HsInfoView[7021] = Convert.ToInt32(parabyte[19] * 256 + parabyte[20]) * 0.01;
                device.devpoint.HsInfoView[7022] = Convert.ToInt32(parabyte[21] * 256 + parabyte[22]) * 0.01;
                device.devpoint.HsInfoView[7023] = Convert.ToInt32(parabyte[23] * 256 + parabyte[24]) * 0.01;
                device.devpoint.HsInfoView[7024] = Convert.ToInt32(parabyte[25] * 256 + parabyte[26]) * 0.01;
                device.devpoint.HsInfoView[7025] = Convert.ToInt32(parabyte[27] * 256 + parabyte[28]) * 0.01;
                device.devpoint.HsInfoView[7026] = Convert.ToInt32(parabyte[29] * 256 + parabyte[30]) * 0.01;
                device.devpoint.HsInfoView[7027] = Convert.ToInt32(parabyte[31] * 256 + parabyte[32]) * 0.01;
                device.devpoint.HsInfoView[7028] = Convert.ToInt32(parabyte[33] * 256 + parabyte[34]) * 0.01;
                device.devpoint.HsInfoView[7029] = Convert.ToInt32(parabyte[35] * 256 + parabyte[36]) * 0.01;
                device.devpoint.HsInfoView[7030] = Convert.ToInt32(parabyte[37] * 256 + parabyte[38]) * 0.01;
               if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
               {
                   // 7013–7022 fill column 6, rows 11–20, with the same text test against 655.35
                   // for N/A.
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[11][6] = device.devpoint.HsInfoView[7013].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7013];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[12][6] = device.devpoint.HsInfoView[7014].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7014];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[13][6] = device.devpoint.HsInfoView[7015].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7015];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[14][6] = device.devpoint.HsInfoView[7016].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7016];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[15][6] = device.devpoint.HsInfoView[7017].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7017];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[16][6] = device.devpoint.HsInfoView[7018].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7018];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[17][6] = device.devpoint.HsInfoView[7019].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7019];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[18][6] = device.devpoint.HsInfoView[7020].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7020];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[19][6] = device.devpoint.HsInfoView[7021].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7021];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[20][6] = device.devpoint.HsInfoView[7022].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7022];
                   // From 7023 on, the cells alternate columns: 7023, 7025 and 7027 go to column
                   // 2, rows 21–23, and 7024, 7026 and 7028 go to column 6 of the same rows.
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[21][2] = device.devpoint.HsInfoView[7023].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7023];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[21][6] = device.devpoint.HsInfoView[7024].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7024];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[22][2] = device.devpoint.HsInfoView[7025].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7025];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[22][6] = device.devpoint.HsInfoView[7026].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7026];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[23][2] = device.devpoint.HsInfoView[7027].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7027];
                   iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[23][6] = device.devpoint.HsInfoView[7028].ToString().Equals("655.35") ? "N/A" : device.devpoint.HsInfoView[7028];

                }
            }
        }

        #endregion 读取电气信息

        #region 非多页面的--时钟

        /// <summary>
        /// Function 3, six registers from 5000 (offset 4999), giving a full reply of 3+12+2 = 17
        /// bytes.
        /// </summary>
        private byte[] Read_dtime_5000(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 3, 4999, 0, 6);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 3, 4999, 0, 6);
                default:
                    return new byte[0];
            }
        }

        private void parseData_dtime_5000(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Needs a CRC-valid reply of at least 15 bytes, enough for the six registers at
                // bytes 3–14.
                if (parabyte.Length < 15) return;

                // Each field is one register, read as a plain unsigned number in the order year,
                // month, day, hour, minute, second; for example, 0x000C gives 12.
                int year = parabyte[3] * 256 + parabyte[4];
                int month = parabyte[5] * 256 + parabyte[6];
                int date = parabyte[7] * 256 + parabyte[8];
                int hours = parabyte[9] * 256 + parabyte[10];
                int min = parabyte[11] * 256 + parabyte[12];
                int sec = parabyte[13] * 256 + parabyte[14];
                // The DateTime constructor throws ArgumentOutOfRangeException for out-of-range
                // fields, such as month 0 or hour 24. The clock block's handler catches it, so
                // nothing is stored for that pass.
                DateTime dt = new DateTime(year, month, date, hours, min, sec);
                device.devpoint.HsInfoView["devTime"] = dt.ToString("");
               // The time goes to row 4, column 2 of both the older and the new info table,
               // because both passes call this parser.
               if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
               {
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[4][2] = device.devpoint.HsInfoView["devTime"];
                    iConfig.Common.gvs.mainfrm.newInfo_tabledgv.Rows[4][2] = device.devpoint.HsInfoView["devTime"];
                }
            }

        }

        #endregion 非多页面的--时钟

        #region 光伏-可编程控制器
        /// <summary>
        /// Function 4, 60 registers 36000–36059 from offset 35999; a full reply is 125 bytes.
        /// </summary>
        private byte[] Read_36000(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 4, 35999, 0, 60);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 4, 35999, 0, 60);
                default:
                    return new byte[0];
            }
        }

        private void parseData_36000(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Needs a CRC-valid reply of at least 123 bytes, which covers the last text byte
                // at index 122.
                if (parabyte.Length < 123) return;

                // Four 15-register text fields of 30 bytes each, at bytes 3–32, 33–62, 63–92 and
                // 93–122. Each key is the first register of its field, 36000+(start−3)/2, so bytes
                // 33 on give key 36015. Each field is UTF-8 with NULs turned into spaces, then
                // trimmed.
                byte[] psn = new byte[30];
                for (int i = 0; i <= 29; i++)
                    psn[i] = parabyte[3 + i];
                device.devpoint.HsInfoView[36000] = System.Text.Encoding.UTF8.GetString(psn).Replace('\0', ' ').Trim();

                byte[] pid = new byte[30];
                for (int i = 0; i <= 29; i++)
                    pid[i] = parabyte[33 + i];
                device.devpoint.HsInfoView[36015] = System.Text.Encoding.UTF8.GetString(pid).Replace('\0', ' ').Trim();

                byte[] psn1 = new byte[30];
                for (int i = 0; i <= 29; i++)
                    psn1[i] = parabyte[63 + i];
                device.devpoint.HsInfoView[36030] = System.Text.Encoding.UTF8.GetString(psn1).Replace('\0', ' ').Trim();
               

                byte[] pid1 = new byte[30];
                for (int i = 0; i <= 29; i++)
                    pid1[i] = parabyte[93 + i];
                device.devpoint.HsInfoView[36045] = System.Text.Encoding.UTF8.GetString(pid1).Replace('\0', ' ').Trim();
				// Shown in rows 15–18, column 2 of Debug_tabledgv, only while the debug tab is
				// open.
				if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[15][2] = device.devpoint.HsInfoView[36000];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[16][2] = device.devpoint.HsInfoView[36015];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[17][2] = device.devpoint.HsInfoView[36030];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[18][2] = device.devpoint.HsInfoView[36045];
                }
            }
        }

        /// <summary>
        /// Function 4, 16 registers 36125–36140 from offset 36124; a full reply is 3+32+2 = 37
        /// bytes.
        /// </summary>
        private byte[] Read_36125(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 4, 36124, 0, 16);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 4, 36124, 0, 16);
                default:
                    return new byte[0];
            }
        }

        private void parseData_36125(byte[] parabyte)
        {

            if (proMgr.CRC16(parabyte) == 0)
            {
                // Register k is at bytes 3+2(k−36125). 36125–36129 are stored as raw counts, and
                // 36130–36132 are scaled by 0.01, so 0x2710 = 10000 becomes 100.0.
                if (parabyte.Length < 25) return;
                //逆变器功率工作点
                device.devpoint.HsInfoView[36125] = parabyte[3] * 256 + parabyte[4];
                //逆变器功率因数
                device.devpoint.HsInfoView[36126] = parabyte[5] * 256 + parabyte[6];
                //逆变器频率工作点
                device.devpoint.HsInfoView[36127] = parabyte[7] * 256 + parabyte[8];

                //基础负载功率工作点
                device.devpoint.HsInfoView[36128] = parabyte[9] * 256 + parabyte[10];

                //逆变器PF工作点
                device.devpoint.HsInfoView[36129] = parabyte[11] * 256 + parabyte[12];

                //有功被减小的功率阈值
                device.devpoint.HsInfoView[36130] = (parabyte[13] * 256 + parabyte[14]) * 0.01;

                //有功完全减小的功率阈值
                device.devpoint.HsInfoView[36131] = (parabyte[15] * 256 + parabyte[16]) * 0.01;

                //发电机组/负载限制临界功率
                device.devpoint.HsInfoView[36132] = (parabyte[17] * 256 + parabyte[18]) * 0.01;
               // 36139 is the 32-bit pair at bytes 31–34, low word first. Registers 36133–36138 at
               // bytes 19–30 are skipped.
               byte[] b32 = new byte[4];
                //连接到逆变器的总带载功率
                b32[0] = parabyte[32];
                b32[1] = parabyte[31];
                b32[2] = parabyte[34];
                b32[3] = parabyte[33];
                device.devpoint.HsInfoView[36139] = BitConverter.ToInt32(b32, 0);
                // 36130–36132 and 36139 appear on the run-info tab, and the working points on the
                // debug tab. On the debug tab, 36126 is placed in row 12 and 36125 in row 13.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
                {

                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[3][6] = device.devpoint.HsInfoView[36130];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[6][6] = device.devpoint.HsInfoView[36131];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[9][6] = device.devpoint.HsInfoView[36132];
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[7][2] = device.devpoint.HsInfoView[36139];
                }
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {

                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[12][2] = device.devpoint.HsInfoView[36126];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[13][2] = device.devpoint.HsInfoView[36125];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[19][2] = device.devpoint.HsInfoView[36127];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[20][2] = device.devpoint.HsInfoView[36128];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[21][2] = device.devpoint.HsInfoView[36129];
                }
            }
        }

        /// <summary>
        /// Function 4, 10 registers 36191–36200 from offset 36190; a full reply is 25 bytes.
        /// </summary>
        private byte[] Read_36191(byte addr)
        {

            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 4, 36190, 0, 10);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 4, 36190, 0, 10);
                default:
                    return new byte[0];
            }
        }

        private void parseData_36191(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Register k sits at bytes 3+2(k−36191). 36191 is stored as unsigned tenths.
                if (parabyte.Length < 23) return;

                //逆变器功率因数期望值 
                device.devpoint.HsInfoView[36191] = (parabyte[3] * 256 + parabyte[4]) * 0.1;
                //总的逆变器带负载的功率
                byte[] b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                // 36192 and 36193 are sign-extended 16-bit values in tenths, each starting from a
                // fresh all-0xFF buffer. 36194 at bytes 9–10 is skipped.
                b32[0] = (parabyte[6]);
                b32[1] = (parabyte[5]);
                if (parabyte[5] * 256 + parabyte[6] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[36192] = BitConverter.ToInt32(b32, 0) * 0.1;
                //逆变器总的输出功率
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[8]);
                b32[1] = (parabyte[7]);
                if (parabyte[7] * 256 + parabyte[8] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[36193] = BitConverter.ToInt32(b32, 0) * 0.1;
                //离网/电网控制器的存在
                device.devpoint.HsInfoView[36195] = parabyte[11] * 256 + parabyte[12];
                //可再生能源控制器的存在
                device.devpoint.HsInfoView[36196] = parabyte[13] * 256 + parabyte[14];
                //连接到热交换器的负载
                device.devpoint.HsInfoView[36197] = parabyte[15] * 256 + parabyte[16];
                //发电机组控制器的存在
                device.devpoint.HsInfoView[36198] = parabyte[17] * 256 + parabyte[18];
                //其他功率管理的存在
                device.devpoint.HsInfoView[36199] = parabyte[19] * 256 + parabyte[20];

                // 36195–36200 are raw values. 36195–36198 and 36200 are shown on the debug tab,
                // and 36199 only on the run-info tab.
                device.devpoint.HsInfoView[36200] = parabyte[21] * 256 + parabyte[22];
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {

                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[0][2] = device.devpoint.HsInfoView[36191];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[1][2] = device.devpoint.HsInfoView[36192];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[2][2] = device.devpoint.HsInfoView[36193];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[8][2] = device.devpoint.HsInfoView[36195];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[9][2] = device.devpoint.HsInfoView[36196];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[10][2] = device.devpoint.HsInfoView[36197];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[11][2] = device.devpoint.HsInfoView[36198];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[7][2] = device.devpoint.HsInfoView[36200];

                }
                // 36199 goes to row 10, column 6 of Info_tabledgv, checked independently of the
                // debug tab above.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpRunInfo"))
                    iConfig.Common.gvs.mainfrm.Info_tabledgv.Rows[10][6] = device.devpoint.HsInfoView[36199];
            }
        }



        /// <summary>
        /// Function 4, five registers 36253–36257 from offset 36252; a full reply is 15 bytes.
        /// </summary>
        private byte[] Read_36253(byte addr)
        {
            switch (LanType.channeltype)
            {
                case 1://新增RS485类型
                case 2://新增Modbus类型 
                    return Protocol.proMgr.getCmdReadData2(addr, 4, 36252, 0, 5);
                case 0: //Modbus总线类型
                    return Protocol.proMgr.getCmdReadData2_net(addr, 4, 36252, 0, 5);
                default:
                    return new byte[0];
            }
        }

        //输出频率工作点2.5kHz、3.6kHz、5.0kHz的频率工作点分别为2500、 3600和5000
        private void parseData_36253(byte[] parabyte)
        {
            if (proMgr.CRC16(parabyte) == 0)
            {
                // Needs a CRC-valid reply of 13 bytes or more, covering bytes 3–10.
                if (parabyte.Length < 13) return;
                // 36253 is the 32-bit pair at bytes 3–6, low word first: registers 0x09C4 and
                // 0x0000 give 2500.
                byte[] b32 = new byte[4];
                b32[0] = parabyte[4];
                b32[1] = parabyte[3];
                b32[2] = parabyte[6];
                b32[3] = parabyte[5];
                device.devpoint.HsInfoView[36253] = BitConverter.ToInt32(b32, 0);
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[8]);
                b32[1] = (parabyte[7]);
                if (parabyte[7] * 256 + parabyte[8] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                // 36255 and 36256 are sign-extended tenths. 36257 at bytes 11–12 is requested but
                // not decoded.
                device.devpoint.HsInfoView[36255] = BitConverter.ToInt32(b32, 0) * 0.1;
                b32 = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };

                b32[0] = (parabyte[10]);
                b32[1] = (parabyte[9]);
                if (parabyte[9] * 256 + parabyte[10] < 32768)
                {
                    b32[2] = 0x00;
                    b32[3] = 0x00;
                }
                device.devpoint.HsInfoView[36256] = BitConverter.ToInt32(b32, 0) * 0.1;
                // Shown in rows 14, 3 and 4 of column 2 in Debug_tabledgv, only while the debug
                // tab is open.
                if (iConfig.Common.gvs.mainfrm.tabControlInfo.SelectedTab.Name.Contains("tpDebug"))
                {

                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[14][2] = device.devpoint.HsInfoView[36253];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[3][2] = device.devpoint.HsInfoView[36255];
                    iConfig.Common.gvs.mainfrm.Debug_tabledgv.Rows[4][2] = device.devpoint.HsInfoView[36256];
                }

            }
        }

        #endregion 光伏-可编程控制器
        #endregion 非多页面的 使用线程读取数据
    }
}
